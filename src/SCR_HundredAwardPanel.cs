/*
 * Shows the merged rewards from a batch of recruit draws. ShowRewardInfo opens the panel, records
 * it with CSUISkipMgr and empties the list. It then calls StackRecruit, which folds ZoneData's
 * sorted draws into m_dicRecruitInfo, and appends one RecruitItem per merged entry. Tapping the
 * mask image returns to the previous UI state.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using Assets.Code.UI.Common;

public class SCR_HundredAwardPanel : MonoBehaviour
{
    public GameObject _goMaskImg;
    public UGUIList _UList;
    public Text _goTipsTxt;

    private static SCR_HundredAwardPanel _inst;
    /// <summary>
    /// Rebuilt on every StackRecruit call; several of its values are the ZoneData draw records
    /// themselves, so merging changes their iNum.
    /// </summary>
    private Dictionary<int, RecruitInfo> m_dicRecruitInfo = new Dictionary<int, RecruitInfo>();

    public static SCR_HundredAwardPanel f_instance
    {
        get
        {
            return _inst;
        }
    }

    private void Awake()
    {
        _inst = this;
        // The panel starts hidden and only appears through ShowRewardInfo.
        gameObject.SetActive(false);
        EventTriggerListener.Get(_goMaskImg).onClick = OnBackFun;

        _goTipsTxt.text = ConfigData.GetStaticText("80236");
    }

    public void ShowRewardInfo()
    {
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        // Clearing before appending keeps repeated calls from stacking rows; ResetPosition scrolls
        // the list back to its start.
        _UList.Clear();
        _UList.ResetPosition();
        StackRecruit();
        RecruitItem ri;
        foreach (KeyValuePair<int, RecruitInfo> kvp in m_dicRecruitInfo)
        {
            ri = _UList.Append().GetComponent<RecruitItem>();
            RecruitInfo rf = kvp.Value;
            // Entries with iType 0 are shown as kind 1, using item info looked up in ItemData by
            // iItemId.
            if (rf.iType == 0)
            {
                ri.ShowInfo(1, rf.iNum, ItemData.GetItemInfo(rf.iItemId, false), null);
            }
            else
            {
                // Kind 2 passes only the hero info; any other kind passes only the item info.
                ri.ShowInfo(rf.iType, rf.iNum, rf.iType == 2 ? null : rf.nItemInfo, rf.iType == 2 ? rf.nHeroInfo : null);
            }
        }
    }

    RecruitInfo FindReplaceItemInfo(int nIndex)
    {
        // Linear scan of ZoneData.m_ReplaceItemArr that returns the first entry whose iIndex
        // matches, or null when none does.
        RecruitInfo reserve = null;
        RecruitInfo ri = null;
        for (int i = 0; i < ZoneData.m_ReplaceItemArr.Count; i++)
        {
            ri = ZoneData.m_ReplaceItemArr[i];
            if (ri.iIndex == nIndex)
            {
                reserve = ri;
                break;
            }
        }
        return reserve;
    }

    /// <summary>
    /// 叠加收集
    /// </summary>
    void StackRecruit()
    {
        m_dicRecruitInfo.Clear();
        // Merges the draws into one entry each. Heroes and items are keyed by iListID, and draws
        // with neither are keyed by the iItemId of their replacement entry. The first record found
        // becomes the entry (a copy of a replacement entry), and later copies add their iNum to it
        // in place. Two draws of the same hero with iNum 1 each leave that record at iNum 2.
        RecruitInfo ri;
        // Draws come from ZoneData sorted by id, so the first record met for each key is the one
        // that stays in the dictionary.
        List<RecruitInfo> nlist = ZoneData.GetSortData(ZoneData.SortType.Id, -1);
        for (int i = 0; i < nlist.Count; i++)
        {
            ri = nlist[i];
            if (ri.nHeroInfo != null)
            {
                if (!m_dicRecruitInfo.ContainsKey(ri.nHeroInfo.iListID))
                {
                    m_dicRecruitInfo.Add(ri.nHeroInfo.iListID, ri);
                }
                else
                {
                    m_dicRecruitInfo[ri.nHeroInfo.iListID].iNum += ri.iNum;
                }
                // iType is written on the draw record after merging, so a record kept in the
                // dictionary carries the kind the display loop branches on.
                ri.iType = 2;
            }
            else if (ri.nItemInfo != null)
            {
                if (!m_dicRecruitInfo.ContainsKey(ri.nItemInfo.iListID))
                {
                    m_dicRecruitInfo.Add(ri.nItemInfo.iListID, ri);
                }
                else
                {
                    m_dicRecruitInfo[ri.nItemInfo.iListID].iNum += ri.iNum;
                }
                ri.iType = 1;
            }
            else if(ri.nHeroInfo == null && ri.nItemInfo == null)
            {
                // The draw's iItemId is used as the replacement entry's iIndex.
                RecruitInfo nri = FindReplaceItemInfo(ri.iItemId);
                if (!m_dicRecruitInfo.ContainsKey(nri.iItemId))
                {
                    m_dicRecruitInfo.Add(nri.iItemId, new RecruitInfo { iItemId = nri.iItemId, iNum = nri.iNum, iType = nri.iType, nItemInfo = nri.nItemInfo, nHeroInfo = nri.nHeroInfo });
                }
                else
                {
                    m_dicRecruitInfo[nri.iItemId].iNum += nri.iNum;
                }
                ri.iType = 0;
            }
        }
    }
    void OnBackFun(GameObject go)
    {
        CSUISkipMgr.f_instance.ToLastUIState();
    }
}
