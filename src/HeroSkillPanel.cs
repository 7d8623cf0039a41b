using System.Collections;
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武将技能页: the clicked hero's skills, one SkillItem per skill position (1 the main skill,
/// 2.. the skills of HeroInfo.SkillIds). A position is open once the hero's Skills holds it. The
/// add button levels the skill up for coins and one skill point bundle (C2S_HERO_UP_SKILL); the
/// server's answer comes to SkillUpRes.
/// </summary>
public class HeroSkillPanel : MonoBehaviour
{
    /// <summary>
    /// 技能升级消耗: row = current skill level, column "Skill<position>" = coins for the next level;
    /// no value means the level is the top.
    /// </summary>
    private const string SKILL_COST_TABLE = "SkillUp_Common";

    public SkillItem[] SkillItems;
    public GameObject RedPoint;
    public Text SkillPointTxt;
    public TooltipsCtrl ToolTips;

    private static int ms_iUpHeroId;
    private static int ms_iUpPos;
    private static bool ms_bSkillUpRes;

    void Awake()
    {
        for (int i = 0; i < SkillItems.Length; i++)
        {
            EventTriggerListener.Get(SkillItems[i].AddBtn).parameter = i + 1;
            EventTriggerListener.Get(SkillItems[i].AddBtn).onClick = OnAddBtn;
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        SetData();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (ToolTips != null)
        {
            ToolTips.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills every skill item for HeroBasicPanel.ClickedOne.
    /// </summary>
    public void SetData()
    {
        if (HeroBasicPanel.ClickedOne == null)
        {
            return;
        }
        HeroInfo info = HeroBasicPanel.ClickedOne.info;
        for (int i = 0; i < SkillItems.Length; i++)
        {
            SetItem(SkillItems[i], info, i + 1);
        }
        if (SkillPointTxt != null)
        {
            SkillPointTxt.text = RoleData.m_iSkillPoint.ToString();
        }
        RefreshRedPoint();
    }

    void SetItem(SkillItem item, HeroInfo info, int pos)
    {
        int skillId = GetSkillId(info, pos);
        SkillBaseInfo baseInfo = skillId == 0 ? null : SkillDataManager.GetInst().GetSkillBaseInfoBySkillID(skillId, info);
        if (baseInfo == null)
        {
            item.gameObject.SetActive(false);
            return;
        }
        item.gameObject.SetActive(true);
        item.skillInfo = baseInfo;
        bool bOpen = info.Skills.ContainsKey(pos);
        int lv = bOpen ? info.Skills[pos] : 0;
        item.Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(baseInfo.Picture);
        item.Name.text = baseInfo.DisplayName;
        item.Level.text = "Lv." + (bOpen ? lv : 1);
        item.Info.text = CalcExplain(baseInfo.Explain, baseInfo.UpExpress, baseInfo._lstCalcSkillArg, false, info, baseInfo.UpExpressMax, bOpen ? lv : 1);
        item.Lock.gameObject.SetActive(!bOpen);
        string sMoney = bOpen && lv < GetSkillLevelLimit(pos, info.iLevel) ? GetSkillMoney(lv, pos - 1) : string.Empty;
        item.Price.text = sMoney;
        item.AddBtn.SetActive(sMoney != string.Empty);
    }

    /// <summary>
    /// Position 1 is the main skill; position p above it is SkillIds[p - 2]. 0 when there is none.
    /// </summary>
    static int GetSkillId(HeroInfo info, int pos)
    {
        if (pos == 1)
        {
            return info.iMainSkillID;
        }
        return pos - 2 < info.SkillIds.Count ? info.SkillIds[pos - 2] : 0;
    }

    void OnAddBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(18);
        HeroInfo info = HeroBasicPanel.ClickedOne.info;
        int pos = (int)EventTriggerListener.Get(go).parameter;
        if (!info.Skills.ContainsKey(pos))
        {
            return;
        }
        string sMoney = GetSkillMoney(info.Skills[pos], pos - 1);
        if (sMoney == string.Empty || info.Skills[pos] >= GetSkillLevelLimit(pos, info.iLevel))
        {
            return;
        }
        if (RoleData.CoinNum < int.Parse(sMoney))
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30098"), null, 2);
            return;
        }
        if (RoleData.m_iSkillPoint < GetNeedSkillPoint())
        {
            DiamondToSkillPoint.ShowPanel();
            return;
        }
        ms_iUpHeroId = info.iListID;
        ms_iUpPos = pos;
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_UP_SKILL, new ArrayList { RoleData.m_iRoleId, info.iListID, pos });
    }

    static int GetNeedSkillPoint()
    {
        return int.Parse(ConfigData.GetValue("InitValues_Common", "NEED_SKILL_POINT", "Value"));
    }

    /// <summary>
    /// 技能升级结果. The server's answer does not carry the new level, so on success the asked
    /// skill goes up one level here.
    /// </summary>
    public static bool SkillUpRes
    {
        get { return ms_bSkillUpRes; }
        set
        {
            ms_bSkillUpRes = value;
            if (value)
            {
                HeroInfo info = HeroData.GetHeroInfo(ms_iUpHeroId);
                if (info != null && info.Skills.ContainsKey(ms_iUpPos))
                {
                    info.Skills[ms_iUpPos]++;
                }
                if (HeroBasicPanel.ClickedOne != null && HeroBasicPanel.ClickedOne.info != info
                    && HeroBasicPanel.ClickedOne.info.iListID == ms_iUpHeroId && HeroBasicPanel.ClickedOne.info.Skills.ContainsKey(ms_iUpPos))
                {
                    HeroBasicPanel.ClickedOne.info.Skills[ms_iUpPos]++;
                }
            }
            HeroListPanel panel = HeroListPanel.GetInst();
            if (panel == null || panel.skillPanel == null)
            {
                return;
            }
            panel.skillPanel.SetData();
            if (value)
            {
                panel.skillPanel.EffectCtrl();
                HeroData.ChangeRedState();
            }
        }
    }

    /// <summary>
    /// Plays the level-up effect on the skill last levelled up, or else on the skill the hero's
    /// star level opened last.
    /// </summary>
    public void EffectCtrl()
    {
        int pos = ms_iUpPos;
        if (pos <= 0 && HeroBasicPanel.ClickedOne != null)
        {
            pos = HeroBasicPanel.ClickedOne.info.iStarLevel;
        }
        if (pos <= 0 || pos > SkillItems.Length || SkillItems[pos - 1].EffectUI == null)
        {
            return;
        }
        SkillItems[pos - 1].EffectUI.SetActive(true);
        SkillItems[pos - 1].WaitingToClose();
    }

    public void RefreshRedPoint()
    {
        if (RedPoint == null || HeroBasicPanel.ClickedOne == null)
        {
            return;
        }
        RedPoint.SetActive(IsCanLvUp(HeroBasicPanel.ClickedOne.info, true, true));
    }

    /// <summary>
    /// True when some open skill of the hero is below its limit, has a next level and the coins
    /// for it. bCheckPoint also asks for the skill points, bCheckLock for the skill upgrade unlock.
    /// </summary>
    public static bool IsCanLvUp(HeroInfo info, bool bCheckPoint, bool bCheckLock)
    {
        if (info == null)
        {
            return false;
        }
        if (bCheckLock && Lock.CheckLockState((int)BtnOrder.SKILL_LV_UP) <= 0)
        {
            return false;
        }
        if (bCheckPoint && RoleData.m_iSkillPoint < GetNeedSkillPoint())
        {
            return false;
        }
        foreach (KeyValuePair<int, int> skill in info.Skills)
        {
            if (skill.Value >= GetSkillLevelLimit(skill.Key, info.iLevel))
            {
                continue;
            }
            string sMoney = GetSkillMoney(skill.Value, skill.Key - 1);
            if (sMoney != string.Empty && RoleData.CoinNum >= int.Parse(sMoney))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A skill cannot go above the hero's level.
    /// </summary>
    public static int GetSkillLevelLimit(int pos, int heroLevel)
    {
        return heroLevel;
    }

    /// <summary>
    /// Coins to raise the skill at index (position - 1) from skillLv; empty at the top level.
    /// </summary>
    public static string GetSkillMoney(int skillLv, int index)
    {
        string sMoney = ConfigData.GetValue(SKILL_COST_TABLE, skillLv.ToString(), "Skill" + (index + 1));
        return sMoney ?? string.Empty;
    }

    /// <summary>
    /// The skill text with its values: each argument key of the text (ExplainArg) becomes its
    /// formula's value, "TT" with two decimals and the others as integers; "X" becomes the UpExpress
    /// value, capped by fMax when fMax is above 0, in percent for "X%". The formulas read the hero's
    /// resourcefulness (A), the skill level (B, one more with bNext), attack (C), hp (D), rule (R),
    /// force (F) and level (L).
    /// </summary>
    public static string CalcExplain(string sExplain, string sUpExpress, Dictionary<string, string> lstCalcSkillArg, bool bNext,
        HeroInfo info, float fMax, int iSkillLv)
    {
        if (string.IsNullOrEmpty(sExplain))
        {
            return string.Empty;
        }
        int lv = iSkillLv + (bNext ? 1 : 0);
        foreach (KeyValuePair<string, string> arg in lstCalcSkillArg)
        {
            if (!sExplain.Contains(arg.Key))
            {
                continue;
            }
            float fResult = CalcExpress(arg.Value, info, lv);
            fResult = arg.Key != "TT" ? (int)fResult : (float)System.Math.Round((double)fResult, 2);
            sExplain = sExplain.Replace(arg.Key, fResult.ToString());
        }
        if (sExplain.Contains("X") && !string.IsNullOrEmpty(sUpExpress))
        {
            float fValue = CalcExpress(sUpExpress, info, lv);
            if (fMax > 0)
            {
                fValue = Mathf.Min(fValue, fMax);
            }
            if (sExplain.Contains("X%"))
            {
                fValue *= 100;
            }
            sExplain = sExplain.Replace("X", Mathf.FloorToInt(fValue).ToString());
        }
        return sExplain;
    }

    static float CalcExpress(string sExpress, HeroInfo info, int lv)
    {
        return SkillEffectCalc.GetInst().SkillUpExpress(sExpress, info.iResourcefulness, lv, info.iAttack, info.iHp,
            info.iRuleWorld, info.iForce, info.iLevel);
    }
}
