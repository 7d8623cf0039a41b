/*
 * Runs the sell dialog for the item clicked in the bag. SetData takes BagRect.clickInfo and starts
 * the amount at 1; the count buttons keep the amount between 1 and the owned count, and
 * SetSellCount shows amount/owned and the total price. The sell button sends the role id, item id
 * and amount to the server. Assigning Result reports the outcome; on success it refreshes the
 * dialog, returns to the saved UI state once nothing is left, and refreshes the bag.
 */
using Assets.Code.UI.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SellRect : MonoBehaviour
{
  public GameObject Panel;
  public Text Count;
  public Text GetMoneyTit;
  public Text GetMoney;
  public Text MaxLb;
  public Text SellLb;
  public Button SubBtn;
  public Button PlusBtn;
  public Button MaxBtn;
  public Button SellBtn;
  public Text SellBtnTxt;
  public GameObject CloseBtn;
  public Text CloseBtnTxt;
  public Text TitTxt;
  private int SellCount;
  private int HaveCount;
  private bool clickState;
  private ItemInfo itemInfo;
  private static bool result = false;

  public static bool Result
  {
    get
    {
      return SellRect.result;
    }
    set
    {
      SellRect.result = value;
      SellRect Rect = BagPanel.GetInst().sellRect;
      // Success plays a sound and attaches a refresh callback to the message box; failure only
      // shows the message.
      if (SellRect.result)
        AudioHelper.GetInst().PlayEffect(24, 0.0f, (AudioHelper.AudioCallBack) null);
      MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText(!value ? "40019" : "40018"), !value ? (MsgBoxPanel.MsgCallback) null : (MsgBoxPanel.MsgCallback) (() =>
      {
        Rect.SetData();
        // Selling the last unit returns to the UI state saved before the dialog opened.
        if (Rect.HaveCount == 0)
          CSUISkipMgr.f_instance.ToLastUIState();
        BagPanel.ItemRefresh();
      }), 1, 100, (MsgBoxPanel.MsgCallback) null, string.Empty, string.Empty, true, "white", 30);
    }
  }

  public void SetData()
  {
    this.itemInfo = BagRect.clickInfo;
    this.SellCount = 1;
    this.HaveCount = this.itemInfo.iHaveNum;
    this.SetSellCount();
  }

  private void LabelCtrl()
  {
    this.MaxLb.text = ConfigData.GetStaticText("40016");
    this.GetMoneyTit.text = ConfigData.GetStaticText("40017");
    this.SellLb.text = ConfigData.GetStaticText("40020");
    this.SellBtnTxt.text = ConfigData.GetStaticText("30021");
    this.CloseBtnTxt.text = ConfigData.GetStaticText("30022");
    this.TitTxt.text = ConfigData.GetStaticText("80224");
  }

  private void Awake()
  {
  }

  private void Start()
  {
    this.LabelCtrl();
    EventTriggerListener subListener = EventTriggerListener.Get(this.SubBtn.gameObject);
    // Count buttons carry their step as the listener parameter: -1 for minus, 1 for plus.
    subListener.parameter = (object) -1;
    subListener.onClick = new EventTriggerListener.VoidDelegate(this.OnCountClick);
    EventTriggerListener plusListener = EventTriggerListener.Get(this.PlusBtn.gameObject);
    plusListener.parameter = (object) 1;
    plusListener.onClick = new EventTriggerListener.VoidDelegate(this.OnCountClick);
    EventTriggerListener maxListener = EventTriggerListener.Get(this.MaxBtn.gameObject);
    maxListener.onClick = new EventTriggerListener.VoidDelegate(this.OnMaxClick);
    EventTriggerListener closeListener = EventTriggerListener.Get(this.CloseBtn.gameObject);
    closeListener.onClick = new EventTriggerListener.VoidDelegate(this.OnCloseClick);
    EventTriggerListener sellListener = EventTriggerListener.Get(this.SellBtn.gameObject);
    sellListener.onClick = new EventTriggerListener.VoidDelegate(this.OnSellClick);
  }

  /// <summary>
  /// Steps once and waits 0.5 s. If still pressed, it repeats every 0.05 s until the amount equals
  /// the owned count or StopCoroutine ends it.
  /// </summary>
  private IEnumerator CountCtrl(GameObject go)
  {
    this.OnCountClick(go);
    yield return new WaitForSeconds(0.5f);
    if (!this.clickState)
      yield break;
    while (this.SellCount != this.HaveCount)
    {
      this.OnCountClick(go);
      yield return new WaitForSeconds(0.05f);
    }
  }

  private void OnCountClick(GameObject go)
  {
    AudioHelper.GetInst().PlayEffect(10, 0.0f, (AudioHelper.AudioCallBack) null);
    int step = (int) EventTriggerListener.Get(go).parameter;
    this.SellCount += step;
    // Clamps to 1..HaveCount, lower bound first: with 5 owned, 5 plus 1 gives 6 and is clamped to
    // 5. If nothing is owned, the amount stays 1.
    if (this.SellCount <= 1)
      this.SellCount = 1;
    else if (this.SellCount >= this.HaveCount)
      this.SellCount = this.HaveCount;
    this.SetSellCount();
  }

  private void OnCountPress(GameObject go, bool state)
  {
    this.clickState = state;
    if (this.clickState)
      this.StartCoroutine("CountCtrl", (object) go);
    else
      this.StopCoroutine("CountCtrl");
  }

  private void OnMaxClick(GameObject go)
  {
    AudioHelper.GetInst().PlayEffect(19, 0.0f, (AudioHelper.AudioCallBack) null);
    this.SellCount = this.HaveCount;
    this.SetSellCount();
  }

  private void OnCloseClick(GameObject go)
  {
    AudioHelper.GetInst().PlayEffect(9, 0.0f, (AudioHelper.AudioCallBack) null);
    CSUISkipMgr.f_instance.ToLastUIState();
  }

  private void OnSellClick(GameObject go)
  {
    AudioHelper.GetInst().PlayEffect(19, 0.0f, (AudioHelper.AudioCallBack) null);
    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_SELL, new ArrayList()
    {
      (object) RoleData.m_iRoleId,
      (object) this.itemInfo.iListID,
      (object) this.SellCount
    }, false, false);
  }

  public void Open()
  {
    // Data is loaded before activation, and the dialog is recorded so ToLastUIState can close it.
    this.SetData();
    CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
    this.gameObject.SetActive(true);
  }

  public void Close()
  {
    this.gameObject.SetActive(false);
  }

  private void SetSellCount()
  {
    this.Count.text = string.Format("{0}/{1}", (object) this.SellCount, (object) this.HaveCount);
    // The total is amount times unit price, for example 3 × 20 = 60, formatted by SetNumStrFun.
    this.GetMoney.text = BaseData.GetInst().SetNumStrFun(this.SellCount * this.itemInfo.iPrice);
  }
}
