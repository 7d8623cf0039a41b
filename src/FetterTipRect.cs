/*
 * Shows a detail popup for the fetter last clicked in HeroFetterPanel. Open registers the panel
 * with the back button and the UI-skip history, then SetData rebuilds the list of FetterDetailItem
 * rows. Close asks CSUISkipMgr to restore the previous UI state. GetSkillsByID is a separate
 * static helper that turns a skill ID's per-level entries into a flat list, swapping in buff
 * skills where they exist.
 */
using System.Collections.Generic;
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;
public class FetterTipRect : MonoBehaviour
{
    public Text Tit;
    public UGUIList m_List;
    Color Active = new Color(93f / 255, 226f / 255, 75f / 255);
    Color unActive = new Color(1, 192f / 255, 145f / 255);
    public void Open()
    {
        MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
        gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        SetData();
    }
    public void Close()
    {
        CSUISkipMgr.f_instance.ToLastUIState();
    }
    void SetData()
    {
        m_List.Clear();
        // The fetter comes from HeroFetterPanel, so clickedFetter must be set before Open is
        // called.
        HeroFetterInfo data = HeroFetterPanel.GetInst().clickedFetter;
        Tit.text= data.sName;
        int j = 0;
        FetterDetailItem item;
        foreach (KeyValuePair<int,HeroFetterEffect> info in data.dicFetterInfo)
        {
            // Levels below iCurLv are skipped. Example: iCurLv 2 with keys 1, 2 and 3 gives rows
            // for 2 and 3.
            if (info.Key >= data.iCurLv)
            {
                item= m_List.Append().GetComponent<FetterDetailItem>();
                item.Init(info.Key, info.Value.iStar, false);
                j++;
            }
        }
        // With iCurLv 0 an extra level-0 row is added and moved to the top; otherwise the first
        // child row in the list gets ChangeReach.
        if (data.iCurLv == 0)
        {
            item = m_List.Append().GetComponent<FetterDetailItem>();
            item.Init(0, 0, true);
            item.transform.SetAsFirstSibling();
        }
        else
        {
            m_List._goItemParent.GetChild(0).GetComponent<FetterDetailItem>().ChangeReach();
        }
        // Resets the item parent so a rebuilt list starts at its origin.
        m_List._goItemParent.transform.localPosition = Vector3.zero;
    }

    public static List<SkillInfo> GetSkillsByID(int iSkillId)
    {
        Dictionary<int, SkillInfo> skillInst = SkillDataManager.GetInst().GetInstByID(iSkillId);
        if (skillInst == null)
        {
            return null;
        }
        List<SkillInfo> skills = new List<SkillInfo>();
        // Keys are looked up as 1 through Count, so they must run without gaps or the dictionary
        // indexer throws.
        for (int i = 1; i <= skillInst.Count; i++)
        {
            SkillInfo skill = skillInst[i];            
            List<SkillInfo> buffSkillInfo = SkillDataManager.GetInst().GetBuffSkill(skill.KeyName);                       
            // If the skill has a buff list, that list replaces the base skill entry.
            if (buffSkillInfo != null)
            {                
                skills.AddRange(buffSkillInfo);
            }
            else
            {
                skills.Add(skill);
            }
        }
        return skills;
    }

}
