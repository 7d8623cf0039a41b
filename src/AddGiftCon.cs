/*
 * Shows a list of add-on gift entries, one per row of the PrizeAddGift_Common config table, and
 * credits an entry's items to the player's held item counts. Awake loads the table and the
 * captions once. Open rebuilds the list each time it is called. The id-based methods act on the
 * entries built by the most recent Open.
 */
using Assets.Code.UI.Common;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddGiftCon : MonoBehaviour {

  public Image _MaskImg;
  public Text _TitleTxt;
  public Text _StaticTxt1;
  public Text _StaticTxt2;
  public UGUIList _UList;

  /// <summary>
  /// Entries built by the last Open, searched by ID in the two methods below.
  /// </summary>
  private List<HolidayAddGiftItem> m_lstAddGiftItem = new List<HolidayAddGiftItem>();

  private ConfigTable _CfgTab;

	// Use this for initialization
	void Awake () {
    // Clicking the mask behind the panel returns to the previous UI state through CSUISkipMgr
    // rather than hiding this object directly.
    EventTriggerListener.Get(_MaskImg.gameObject).onClick = OnMaskFun;

    _CfgTab = ConfigData.GetValue("PrizeAddGift_Common");
    _TitleTxt.text = ConfigData.GetStaticText("82016");
    _StaticTxt1.text = ConfigData.GetStaticText("82027");
    _StaticTxt2.text = ConfigData.GetStaticText("82028");
	}

  public void Open() {
    gameObject.SetActive(true);
    CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);

    _UList.Clear();
    m_lstAddGiftItem.Clear();
    // Each config row key is parsed as an integer id, so a non-numeric key makes int.Parse throw
    // and stops the rebuild partway.
    foreach (var item in _CfgTab.m_Data) {
      var go = _UList.Append();
      var pm = go.GetComponent<HolidayAddGiftItem>();
      pm.SetInfo(int.Parse(item.Key));
      m_lstAddGiftItem.Add(pm);
    }
  }

  /// <summary>
  /// Refreshes the display of every entry whose ID matches.
  /// </summary>
  public void ReAddGiftItemInfo(int iId) {
    for (int i = 0; i < m_lstAddGiftItem.Count; i++) {
      if (m_lstAddGiftItem[i].ID == iId) {
        m_lstAddGiftItem[i].SetInfo(iId);
      }
    }
  }

  public void AddGiftItem(int iId) {
    for (int i = 0; i < m_lstAddGiftItem.Count; i++) {
      if (m_lstAddGiftItem[i].ID == iId) {
        // Adds each amount in the matching entry's _dicItemData to the held count. For example, an
        // entry holding {item 5: 3} raises item 5's iHaveNum by 3. Entries sharing an ID are each
        // applied.
        foreach (var item in m_lstAddGiftItem[i]._dicItemData) {
          var itemInfo = ItemData.GetItemInfo(item.Key, true);
          itemInfo.iHaveNum += item.Value;
          ItemData.SetData(itemInfo);
        }
      }
    }
  }

  public void OnMaskFun(GameObject go) {
    CSUISkipMgr.f_instance.ToLastUIState();
  }

}
