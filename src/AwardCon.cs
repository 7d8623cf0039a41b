/*
 * Displays the results of a one- or ten-time draw held in ZoneData.m_RecruitArr, then reveals them
 * with a sound after a short delay. Awake builds a fixed pool of ten result slots. Open fills
 * either the single template slot or the first Count pool slots, and a result with neither hero
 * nor item is resolved through ZoneData.m_ReplaceItemArr. The delayed reveal clears
 * HolidayActivityPanel.IsDrawCard, and the redraw and confirm buttons ignore clicks while that
 * flag is set.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AwardCon : MonoBehaviour {

  public Text _TitleTxt1;
  public Text _TitleTxt2;

  public Transform _AwardCon1;
  public Transform _AwardCon2;
  public Button _FirstBtn;
  public Text _FirstBtnTxt;
  public Text _FirstPriceTxt;

  public Button _ScendBtn;
  public Text _ScendBtnTxt;
  public Text _ScendPriceTxt;

  public Button _ConfirmBtn;
  public Text _ConfirmBtnTxt;

  public RectTransform _BtnCon;
  public GameObject _OnceCon;
  public RecruitItem _RecruitItem;
  public GameObject _TenTimesCon;

  private bool IsBeing;

  /// <summary>
  /// Button-row positions: the higher one is used for a single draw, the lower one for every other
  /// count.
  /// </summary>
  private Vector2 m_vBtnPos1 = new Vector2(0f, -137f);
  private Vector2 m_vBtnPos2 = new Vector2(0f, -181f);

public  List<RecruitItem> _lstRecruitItem = new List<RecruitItem> ();
	// Use this for initialization
	void Awake () {
    gameObject.SetActive(false);
    _ConfirmBtn.onClick.AddListener (delegate()
    {
      OnConfirmBtnFun (); 
    });
    _FirstBtn.onClick.AddListener(OnFirstBtnFun);
    _ScendBtn.onClick.AddListener(OnScendBtnFun);

    _TitleTxt1.text = ConfigData.GetStaticText("82020");
    _TitleTxt2.text = ConfigData.GetStaticText("82020");
    _FirstBtnTxt.text = ConfigData.GetStaticText("82021");
    _ScendBtnTxt.text = ConfigData.GetStaticText("82022");
    _ConfirmBtnTxt.text = ConfigData.GetStaticText("30021");

    // Ten slots are made once and reused. The first five go under _AwardCon1 and the last five
    // under _AwardCon2, giving two rows for a ten-time draw.
    for (int i = 0; i < 10; i++) {
      var item = Instantiate(_RecruitItem).GetComponent<RecruitItem>();
      item.transform.SetParent(i < 5 ? _AwardCon1 : _AwardCon2);
      item.transform.localScale = Vector3.one;
      item.gameObject.SetActive(false);
      _lstRecruitItem.Add(item);
    }
	}

  public void Open() {

    // Every slot starts hidden so ShowAwardEffectFun can reveal them together after the delay.
    _RecruitItem.gameObject.SetActive(false);
    for (int i = 0; i < 10; i++)
    {
      _lstRecruitItem[i].gameObject.SetActive(false);

      _lstRecruitItem [i].m_Effect2.SetActive (false);
    }

    // Only an opening from the inactive state records the panel, so a redraw made from this panel
    // does not record it a second time.
    if (!gameObject.activeSelf) {
      gameObject.SetActive(true);
      CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
    }
    // Only counts of exactly 1 or 10 show a redraw button. Any other count shows neither button
    // and uses the lower button position.
    _FirstBtn.gameObject.SetActive(ZoneData.m_RecruitArr.Count == 1);
    _FirstPriceTxt.text = HolidayActivityPanel.f_instance._FirstPriceTxt.text;
    _ScendBtn.gameObject.SetActive(ZoneData.m_RecruitArr.Count == 10);
    _ScendPriceTxt.text = HolidayActivityPanel.f_instance._ScendPriceTxt.text;
    _BtnCon.anchoredPosition = ZoneData.m_RecruitArr.Count == 1 ? m_vBtnPos1 : m_vBtnPos2;

    _OnceCon.SetActive(ZoneData.m_RecruitArr.Count == 1);
    _TenTimesCon.SetActive(ZoneData.m_RecruitArr.Count == 10);
    for (int i = 0; i < ZoneData.m_RecruitArr.Count; i++) {

      ItemInfo itemInfo;
      // A single draw reuses the _RecruitItem template itself, while a ten draw fills pool slots
      // by index, so the count must not exceed the ten slots.
      var itemItem = ZoneData.m_RecruitArr.Count == 1 ? _RecruitItem : _lstRecruitItem[i];
      var item = ZoneData.m_RecruitArr[i];
      if (item.nHeroInfo != null) {
        itemItem.ShowInfo(2, item.iNum, null, item.nHeroInfo, 0, false);
      } else if (item.nItemInfo != null) {
        itemItem.ShowInfo(1, item.iNum, item.nItemInfo, null, 0, false);
      } else if (item.nHeroInfo == null && item.nItemInfo == null) {
        // A result with neither hero nor item is shown as the replacement item whose iIndex equals
        // this result's position. Its iNum still comes from the draw result.
        var replaceItem = FindReplaceItemInfo(i);
        itemInfo = ItemData.GetItemInfo(replaceItem.iItemId, false);
        itemItem.ShowInfo(1, item.iNum, itemInfo, null, 0, false);
      }
    }

    // Unity's Invoke finds the method by its name string, so renaming ShowAwardEffectFun stops the
    // reveal without a compile error.
    Invoke("ShowAwardEffectFun", 0.3f);
  }

  void ShowAwardEffectFun() {
    IsBeing = true;
    AudioHelper.GetInst().PlayEffect(45, 0f, null);
    for (int i = 0; i < ZoneData.m_RecruitArr.Count; i++) {
      var itemItem = ZoneData.m_RecruitArr.Count == 1 ? _RecruitItem : _lstRecruitItem[i];
      itemItem.gameObject.SetActive (true);
      itemItem.m_Effect2.SetActive (true);
    }
    IsBeing = false;
    // Clearing the panel's draw flag re-enables the three button handlers below.
    HolidayActivityPanel.f_instance.IsDrawCard = false;
  }

  /// <summary>
  /// Linear search by iIndex that returns the first match, or null when no replacement shares the
  /// index.
  /// </summary>
  RecruitInfo FindReplaceItemInfo(int nIndex)
  {
    RecruitInfo targetReplaceItem = null;
    RecruitInfo nowItemInfo = null;
    for (int i = 0; i < ZoneData.m_ReplaceItemArr.Count; i++)
    {
      nowItemInfo = ZoneData.m_ReplaceItemArr[i];
      if (nowItemInfo.iIndex == nIndex)
      {
        targetReplaceItem = nowItemInfo;
        break;
      }
    }
    return targetReplaceItem;
  }

  /// <summary>
  /// Redraw requests are forwarded to the activity panel and are ignored while a draw is in
  /// progress.
  /// </summary>
  void OnFirstBtnFun() {
    if (IsBeing || HolidayActivityPanel.f_instance.IsDrawCard)
      return;
    HolidayActivityPanel.f_instance.OnFirstBtnFun();
  }

  void OnScendBtnFun() {
  if(IsBeing || HolidayActivityPanel.f_instance.IsDrawCard)
          return;
    HolidayActivityPanel.f_instance.OnScendBtnFun();
  }

  void OnConfirmBtnFun() {
    if(IsBeing || HolidayActivityPanel.f_instance.IsDrawCard)
          return;
    CSUISkipMgr.f_instance.ToLastUIState();
  }
}
