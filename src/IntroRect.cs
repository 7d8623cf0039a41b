/*
 * Drives the bag's item detail pane. SetData checks the bound bagItem, then either fills in the
 * description, price and two action buttons, or, when the bag tab TypeTag is 3, lists the items
 * tied to the heroes this item composes into. Button labels double as action keys: FuncCtrl stores
 * a localized string in each button's listener parameter, and OnFuncClick compares it with the
 * strings cached in Start. Start must therefore have run before clicks are dispatched. The static
 * result properties react when assigned, showing a message box, refreshing the compose pane or
 * starting the item effect through BagPanel's introRect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroRect : MonoBehaviour
{
  public BagItem bagItem;
  public Image IntroBg;
  public Text Introduction;
  public Text Introduction2;
  public Text PriceTit;
  public Text Price;
  public Button LeftBtn;
  public Text LeftLb;
  public Button RightBtn;
  public Text RightLb;
  public Text ChangeTIt;
  public ChangeItem ChangePrefab;
  public ScrollRect ChangeSv;
  public GameObject Bottom;
  public GameObject NormalPattern;
  public GameObject ChangePattern;
  public GameObject Content;
  private string StrSell;
  private string StrSyn;
  private string StrDetail;
  private string StrUse;
  private string StrOpenAll;
  private string StrUseAll;
  /// <summary>
  /// Button slots on the pane: left and right for a pair, center when only one button stays
  /// visible.
  /// </summary>
  private Vector3 VectLeft = new Vector3(-112f, -225f, 0.0f);
  private Vector3 VectRight = new Vector3(113f, -225f, 0.0f);
  private Vector3 VectCenter = new Vector3(0.0f, -225f, 0.0f);
  /// <summary>
  /// Cache of compose rows keyed by display index. Key 0 holds ChangePrefab itself and later keys
  /// hold clones; rows are hidden rather than destroyed between refreshes.
  /// </summary>
  private Dictionary<int, ChangeItem> ChangeItemGo = new Dictionary<int, ChangeItem>();
  /// <summary>
  /// Item ids already listed during the current ChangePatternCtrl pass, used to skip heroes that
  /// map to the same item.
  /// </summary>
  private List<int> Item4s = new List<int>();
  private static bool efUseRes = false;
  private static bool useRes = false;
  private static bool synResult = false;
  private static bool composeResult = false;
  /// <summary>
  /// Effect instance spawned by EffectPlay; while it is alive, OnFuncClick sends no further
  /// effect-use request.
  /// </summary>
  private GameObject effect;

  public static bool EfUseRes
  {
    get
    {
      return IntroRect.efUseRes;
    }
    set
    {
      // Assigning false shows the failure text; assigning true spawns the item's effect on the bag
      // panel's pane.
      IntroRect.efUseRes = value;
      if (!IntroRect.efUseRes)
        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40129"), (MsgBoxPanel.MsgCallback) null, 0, 100, (MsgBoxPanel.MsgCallback) null, string.Empty, string.Empty, true, "white", 30);
      else
        BagPanel.GetInst().introRect.EffectPlay();
    }
  }

  public static bool UseRes
  {
    get
    {
      return IntroRect.useRes;
    }
    set
    {
      IntroRect.useRes = value;
      if (value)
      {
        // Unity's null comparison, so a destroyed award panel is skipped as well.
        if ((Object) GameAwardPanel.GetInst() != (Object) null)
          GameAwardPanel.GetInst().ShowInfo(null);
      }
      else
        MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40129"), (MsgBoxPanel.MsgCallback) null, 0, 100, (MsgBoxPanel.MsgCallback) null, string.Empty, string.Empty, true, "white", 30);
    }
  }

  public static bool SynRes
  {
    get
    {
      return IntroRect.synResult;
    }
    set
    {
      IntroRect.synResult = value;
      // Success plays a sound. The compose pane closes when the clicked item has none left, is
      // refreshed in every case, and a success or failure message follows.
      if (value)
        AudioHelper.GetInst().PlayEffect(25, 0.0f, (AudioHelper.AudioCallBack) null);
      if (BagRect.clickInfo.iHaveNum == 0)
        BagPanel.GetInst().synRect.Close();
      BagPanel.GetInst().synRect.SetData();
      MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText(!value ? "40131" : "40130"), (MsgBoxPanel.MsgCallback) null, 2, 100, (MsgBoxPanel.MsgCallback) null, string.Empty, string.Empty, true, "white", 30);
    }
  }

  public static bool ComposeRes
  {
    get
    {
      return IntroRect.composeResult;
    }
    set
    {
      IntroRect.composeResult = value;
      // Only reports success or failure through a message box.
      MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText(!value ? "80333" : "80332"), (MsgBoxPanel.MsgCallback) null, 2, 100, (MsgBoxPanel.MsgCallback) null, string.Empty, string.Empty, true, "white", 30);
    }
  }

  public void SetData()
  {
    this.gameObject.SetActive(true);
    // Returns early when no item or item info is bound.
    if (!this.gameObject.activeSelf || (Object) this.bagItem == (Object) null || this.bagItem.Info == null)
      return;
    // An item with none left hides the pane instead of showing stale data.
    if (this.bagItem.Info.iHaveNum > 0)
    {
      this.PatternCtrl();
      // Tab 3 shows the compose list instead of the description and action buttons.
      if (BagRect.GetInst().TypeTag != 3)
      {
        this.BagItemCtrl();
        this.IntroductionCtrl();
        this.UICtrl();
        this.FuncCtrl();
      }
      else
      {
        this.BagItemCtrl();
        this.ChangePatternCtrl();
      }
    }
    else
      this.gameObject.SetActive(false);
  }

  private void PatternCtrl()
  {
    bool flag = BagRect.GetInst().TypeTag != 3;
    this.NormalPattern.gameObject.SetActive(flag);
    this.ChangePattern.gameObject.SetActive(!flag);
  }

  private void BagItemCtrl()
  {
    this.Price.text = BaseData.GetInst().SetNumStrFun(this.bagItem.Info.iPrice);
    // Names of up to three characters get a line spacing of 20 and longer ones get 0; a
    // four-letter name, for example, gets 0.
    this.bagItem.f_textNameLb.lineSpacing = (float) (this.bagItem.f_textNameLb.text.Length > 3 ? 0 : 20);
    this.bagItem.f_textNameLb.color = ItemData.LabelColor(this.bagItem.Info.iQuality);
    this.bagItem.num1.gameObject.SetActive(true);
    this.bagItem.num1.text = string.Format(ConfigData.GetStaticText("30017"), (object) this.bagItem.Info.iHaveNum);
  }

  private void IntroductionCtrl()
  {
    this.Introduction.text = this.bagItem.info.sDescription;
    // Turns each "#r" marker in the description into a newline.
    this.Introduction.text = this.Introduction.text.Replace("#r", "\n");
    this.Introduction2.text = this.bagItem.Info.sDescription2;
    this.StartCoroutine("RestContent");
  }

  private IEnumerator RestContent()
  {
    // Waits for the end of the frame so the layout has sized the description text before its
    // height is read.
    yield return new WaitForEndOfFrame();
    float textHeight = this.Introduction.GetComponent<RectTransform>().rect.height;
    Vector2 sizeDelta = this.Content.GetComponent<RectTransform>().sizeDelta;
    // Matches the scroll content height to the text and resets the content position.
    this.Content.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, textHeight);
    this.Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
  }

  private void UICtrl()
  {
  }

  private void Start()
  {
    this.PriceTit.text = ConfigData.GetStaticText("40008");
    this.StrSell = ConfigData.GetStaticText("40132");
    this.StrSyn = ConfigData.GetStaticText("40133");
    this.StrDetail = ConfigData.GetStaticText("40134");
    this.StrUse = ConfigData.GetStaticText("40135");
    this.StrOpenAll = ConfigData.GetStaticText("40190");
    this.StrUseAll = ConfigData.GetStaticText("40203");
    this.ChangeTIt.text = ConfigData.GetStaticText("40201");
    // Runs once the label strings exist, because the button labels and click keys come from them.
    this.FuncCtrl();
  }

  private void FuncCtrl()
  {
    ItemInfo info = this.bagItem.info;
    ItemData.ItemType iType = (ItemData.ItemType) info.iType;
    string leftName = string.Empty;
    string rightName = string.Empty;
    bool showLeft = true;
    // Pieces always offer sell and compose.
    if (iType == ItemData.ItemType.Piece)
    {
      leftName = this.StrSell;
      rightName = this.StrSyn;
    }
    else
    {
      // Ordinary items, and function items with iFunction 0, get sell and detail; sell is hidden
      // when the item has no price.
      if (iType != ItemData.ItemType.BoxAward && iType != ItemData.ItemType.Funtion || iType == ItemData.ItemType.Funtion && info.iFunction == 0)
      {
        leftName = this.StrSell;
        rightName = this.StrDetail;
        if (info.iPrice <= 0)
          showLeft = false;
      }
      // Boxes and function items with a nonzero iFunction get a use button, or use-all when
      // iIsUseAll is nonzero. When priced, the left button opens all for boxes and sells for
      // function items; unpriced, it shows detail.
      if (iType == ItemData.ItemType.BoxAward || iType == ItemData.ItemType.Funtion && info.iFunction != 0)
      {
        showLeft = true;
        if (info.iPrice > 0)
        {
          leftName = iType == ItemData.ItemType.BoxAward ? this.StrOpenAll : this.StrSell;
          rightName = info.iIsUseAll != 0 ? this.StrUseAll : this.StrUse;
        }
        else
        {
          leftName = this.StrDetail;
          rightName = info.iIsUseAll != 0 ? this.StrUseAll : this.StrUse;
        }
      }
      // Effect items have already been given sell and detail by the first branch. Here the right
      // button becomes use, and the left is shown as sell when the item is priced.
      if (iType == ItemData.ItemType.Effect)
      {
        if (info.iPrice > 0)
        {
          showLeft = true;
          leftName = this.StrSell;
        }
        rightName = this.StrUse;
      }
    }
    // The price row shows only when selling is offered and the price is positive.
    this.Bottom.gameObject.SetActive((leftName == this.StrSell || rightName == this.StrSell) && info.iPrice > 0);
    this.LeftLb.text = leftName;
    this.RightLb.text = rightName;
    this.LeftBtn.gameObject.SetActive(showLeft);
    this.RightBtn.gameObject.SetActive(true);
    this.RightBtn.transform.localPosition = showLeft ? this.VectRight : this.VectCenter;
    this.FuncClickCtrl(this.LeftBtn.gameObject, leftName);
    this.FuncClickCtrl(this.RightBtn.gameObject, rightName);
    // The final layout comes from isNotShowStrDetail, which can override the visibility and
    // positions set above. For example, a plain item priced 50 gets Sell and Detail; the detail
    // button is then hidden and Sell moves to the center.
    this.isNotShowStrDetail();
  }

  private void ChangePatternCtrl()
  {
    this.Item4s.Clear();
    // Hero ids this item composes into, looked up by the item's list id.
    List<int> composeHero = ItemData.ComposeHeros[this.bagItem.info.iListID];
    foreach (KeyValuePair<int, ChangeItem> pair in this.ChangeItemGo)
      pair.Value.gameObject.SetActive(false);
    int itemIndex = 0;
    for (int heroIndex = 0; heroIndex < composeHero.Count; ++heroIndex)
    {
      HeroInfo heroInfo = HeroData.GetHeroInfo(composeHero[heroIndex], false);
      ChangeItem changeItem = (ChangeItem) null;
      // Each hero contributes the item named by its fourth achieve id.
      ItemInfo localItemInfo = ItemData.GetLocalItemInfo(heroInfo.AchieveInfo.AchieveIds[3]);
      // Heroes sharing an item produce a single row: with heroes A, B and C, where B and C give
      // the same item, two rows are shown.
      if (!this.Item4s.Contains(localItemInfo.iListID))
      {
        if (!this.ChangeItemGo.ContainsKey(itemIndex))
        {
          // The first row reuses the prefab instance already in the scene; later rows are clones
          // stacked 100 units apart below it.
          if (heroIndex > 0)
          {
            changeItem = Object.Instantiate<ChangeItem>(this.ChangePrefab);
            changeItem.transform.SetParent(this.ChangeSv.transform);
            changeItem.transform.localPosition = new Vector3(-105f, this.ChangePrefab.transform.localPosition.y - (float) (itemIndex * 100), 0.0f);
            changeItem.transform.localScale = Vector3.one;
            this.ChangeItemGo.Add(itemIndex, changeItem);
          }
          else
          {
            changeItem = this.ChangePrefab;
            this.ChangeItemGo.Add(0, this.ChangePrefab);
          }
          ++itemIndex;
        }
        else
        {
          changeItem = this.ChangeItemGo[itemIndex];
          changeItem.gameObject.SetActive(true);
          ++itemIndex;
        }
        if ((Object) changeItem != (Object) null)
          changeItem.SetData(localItemInfo, heroInfo.iListID);
        this.Item4s.Add(localItemInfo.iListID);
      }
    }
    // Scrolling is enabled only when more than three distinct items are listed.
    this.ChangeSv.enabled = this.Item4s.Count > 3;
  }

  public void FuncClickCtrl(GameObject go, string FuncName)
  {
    // The label string is stored as the parameter and read back by OnFuncClick to choose the
    // action.
    EventTriggerListener.Get(go).parameter = (object) FuncName;
    EventTriggerListener.Get(go).onClick = new EventTriggerListener.VoidDelegate(this.OnFuncClick);
  }

  private void OnFuncClick(GameObject go)
  {
    if (this.bagItem.info == null)
      return;
    string str = EventTriggerListener.Get(go).parameter.ToString();
    if (str == this.StrSell)
    {
      AudioHelper.GetInst().PlayEffect(90, 0.0f, (AudioHelper.AudioCallBack) null);
      // Saves the current UI state so the sell dialog can return to it through ToLastUIState.
      Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
      BagPanel.GetInst().sellRect.Open();
    }
    else if (str == this.StrDetail)
    {
      AudioHelper.GetInst().PlayEffect(18, 0.0f, (AudioHelper.AudioCallBack) null);
      BagPanel.GetInst().detailRect.Open();
    }
    else if (str == this.StrUse || str == this.StrUseAll)
    {
      AudioHelper.GetInst().PlayEffect(14, 0.0f, (AudioHelper.AudioCallBack) null);
      // Item type 4 requests a box award and type 2 an item use, with a flag telling whether
      // use-all was pressed. Type 10 requests an effect use, but only when no effect from
      // EffectPlay is still alive.
      if (this.bagItem.info.iType == 4)
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_BOX_AWARD, new ArrayList()
        {
          (object) RoleData.m_iRoleId,
          (object) this.bagItem.info.iListID
        }, true, false);
      else if (this.bagItem.info.iType == 2)
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_USE, new ArrayList()
        {
          (object) RoleData.m_iRoleId,
          (object) this.bagItem.info.iListID,
          (object) (str == this.StrUseAll)
        }, false, false);
      else if (this.bagItem.info.iType == 10 && (Object) this.effect == (Object) null)
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_EFFECT_USE, new ArrayList()
        {
          (object) RoleData.m_iRoleId,
          (object) this.bagItem.info.iListID
        }, false, false);
    }
    else if (str == this.StrOpenAll)
    {
      AudioHelper.GetInst().PlayEffect(18, 0.0f, (AudioHelper.AudioCallBack) null);
      CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_BOX_AWARD_ALL, new ArrayList()
      {
        (object) RoleData.m_iRoleId,
        (object) this.bagItem.info.iListID
      }, true, false);
    }
    else
    {
      // A label that matches no known action is ignored.
      if (!(str == this.StrSyn))
        return;
      AudioHelper.GetInst().PlayEffect(90, 0.0f, (AudioHelper.AudioCallBack) null);
      BagPanel.GetInst().synRect.Open();
    }
  }

  public void EffectPlay()
  {
    // Loads the effect prefab from the item's Resources path and places it under the effect camera
    // on the UIEffect layer.
    this.effect = Object.Instantiate(Resources.Load(this.bagItem.info.sEffectPath)) as GameObject;
    this.effect.transform.SetParent(HeroEffectCtrl.GetInst().EffectCamera.transform);
    this.effect.transform.localPosition = Vector3.zero;
    this.effect.transform.localScale = Vector3.one;
    this.effect.layer = LayerMask.NameToLayer("UIEffect");
    HeroEffectCtrl.GetInst().EffectCamera.gameObject.SetActive(true);
    // Destroyed after the item's fTime seconds, which lets OnFuncClick send another effect use.
    Object.Destroy((Object) this.effect, this.bagItem.Info.fTime);
  }

  public void Show()
  {
    this.gameObject.SetActive(true);
  }

  /// <summary>
  /// Hides whichever button carries the detail label and centers the other. With no detail label,
  /// the left and right buttons go to their paired slots.
  /// </summary>
  public void isNotShowStrDetail()
  {
    if (this.LeftLb.text == this.StrDetail)
    {
      this.LeftBtn.gameObject.SetActive(false);
      this.RightBtn.transform.localPosition = this.VectCenter;
    }
    else if (this.RightLb.text == this.StrDetail)
    {
      this.RightBtn.gameObject.SetActive(false);
      this.LeftBtn.transform.localPosition = this.VectCenter;
    }
    else
    {
      this.LeftBtn.transform.localPosition = this.VectLeft;
      this.RightBtn.gameObject.SetActive(true);
      this.RightBtn.transform.localPosition = this.VectRight;
    }
  }
}
