/*
 * Fills a pooled list of Award_Item clones from the reward arrays in BattleData.m_AwardInfo and
 * shows the panel. ShowInfo stores the callback, fills one slot per recognised award and hides
 * leftover slots; OnConfirmBtn hides the panel and runs that callback once. GetInst is null until
 * Awake has run, and Awake wires the button and hides both the template and the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 奖励界面: shows the rewards gathered in BattleData.m_AwardInfo (resources, items and heroes),
/// one Award_Item each. The confirm button closes it and then runs the callback given to
/// ShowInfo.
/// </summary>
public class GameAwardPanel : MonoBehaviour
{
    public delegate void AwardCallback();

    public Text m_TitleTxt;
    public Transform m_AwardCon;
    public Award_Item m_AwardItem;
    public Button m_ConfirmBtn;
    public Text m_ConfirmBtnTxt;

    private static GameAwardPanel m_Inst;
    private AwardCallback m_CallBack;
    private List<Award_Item> m_lstItem = new List<Award_Item>();

    public static GameAwardPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = OnConfirmBtn;
        m_TitleTxt.text = ConfigData.GetStaticText("82020");
        m_ConfirmBtnTxt.text = ConfigData.GetStaticText("30021");
        m_AwardItem.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (m_Inst == this)
        {
            m_Inst = null;
        }
    }

    public void ShowInfo(AwardCallback callBack = null)
    {
        m_CallBack = callBack;
        AwardInfo info = BattleData.m_AwardInfo;
        int iShow = 0;
        // The three arrays are read at the same index, so AwardCountArr and AwardIdArr must be at
        // least as long as AwardItemArr.
        for (int i = 0; i < info.AwardItemArr.Count; i++)
        {
            // iShow grows only on success, so the slot of a skipped award is filled by the next
            // one: three awards with an unknown middle item use slots 0 and 1.
            if (SetItem(GetItem(iShow), (ResType)info.AwardItemArr[i], (int)info.AwardCountArr[i], (int)info.AwardIdArr[i]))
            {
                iShow++;
            }
        }
        // Slots left over from a longer earlier list are hidden here, for example slots 2 and 3
        // after a previous show of four awards.
        for (int i = iShow; i < m_lstItem.Count; i++)
        {
            m_lstItem[i].gameObject.SetActive(false);
        }
        gameObject.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        AudioHelper.GetInst().PlayEffect(45);
    }

    Award_Item GetItem(int index)
    {
        if (index < m_lstItem.Count)
        {
            return m_lstItem[index];
        }
        // This clones the inactive template, so a new slot stays hidden until SetItem activates
        // it.
        Award_Item item = Instantiate(m_AwardItem.gameObject).GetComponent<Award_Item>();
        item.transform.SetParent(m_AwardCon);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        m_lstItem.Add(item);
        return item;
    }

    /// <summary>
    /// An item or hero whose id is unknown is left out; false then.
    /// </summary>
    bool SetItem(Award_Item item, ResType eType, int iCount, int iId)
    {
        if (eType == ResType.ITEM)
        {
            ItemInfo itemInfo = ItemData.GetLocalItemInfo(iId);
            if (itemInfo == null)
            {
                return false;
            }
            item.SetInfo(itemInfo, iCount);
        }
        else if (eType == ResType.HERO)
        {
            HeroInfo heroInfo = HeroData.GetLocalHeroInfo(iId);
            if (heroInfo == null)
            {
                return false;
            }
            item.SetInfo(eType, heroInfo.sIconName, iCount.ToString());
        }
        else
        {
            item.SetInfo(eType, RoleResData.GetBigIcon(eType), iCount.ToString());
        }
        item.gameObject.SetActive(true);
        return true;
    }

    void OnConfirmBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        gameObject.SetActive(false);
        AwardCallback callBack = m_CallBack;
        // Cleared before the call, so a callback that reopens the panel with a new callback keeps
        // that new one.
        m_CallBack = null;
        if (callBack != null)
        {
            callBack();
        }
    }
}
