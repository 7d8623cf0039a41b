/*
 * Large mutable record of a hero's display assets, levels, stats, bonuses and related collections.
 * New fetches a record through HeroData.GetLocalHeroInfo. GetActiveSkills unlocks skills by star
 * level: when SkillIds is empty it calls HeroData.GetSkillId first, then returns the ids at
 * indices up to star minus two.
 */
using System.Collections.Generic;

public class HeroInfo
{
    public int iListID;
    public string sNewPerfabPaht;
    public string sPrefabPath;
    public string sIconName;
    public string sLastPhoto;
    public string sIconBgName;
    public string sNewIconBgName;
    public string sHeroName;
    /// <summary>
    /// Level and old level both start at 1, so a fresh record is never level 0.
    /// </summary>
    public int iLevel = 1;
    public int iOldLevel = 1;
    public int iQuality = 1;
    public int iWeaponStar = -1;
    public string sFrameTit;
    public string sFrameTitBg;
    public int iHeroRare;
    public int iEffectID;
    public int iHp;
    public float fExp;
    public float fOldExp;
    public float fLimitExp;
    public float fAttackRange;
    public int fViewRange;
    public int iRunSpeed;
    public List<HeroContactInfo> ContactInfos = new List<HeroContactInfo>();
    public Dictionary<int, int> Equips = new Dictionary<int, int>();
    public Dictionary<int, int> Tactics = new Dictionary<int, int>();
    public Dictionary<int, int> Achieves = new Dictionary<int, int>();
    public Dictionary<int, int> Skills = new Dictionary<int, int>();
    public List<int> SkillIds = new List<int>();
    public Dictionary<int, int> EquipSkillID = new Dictionary<int, int>();
    /// <summary>
    /// iCity is the only collection field left null until assigned.
    /// </summary>
    public int[] iCity;
    public int iType;
    public string m_sKind;
    public string m_sArmyType;
    public string m_sDisArmyType;
    public int iStarLevel;
    public int iStarExp;
    public int iComposeId;
    public int iComposeNum;
    public int fWeaponExp;
    public int iMaxPower;
    public int iAttack;
    public int iDefence;
    public int iForce;
    public int iResourcefulness;
    public int iRuleWorld;
    public int iPolity;
    public int iCharm;
    public int iFightCap;
    public float fAttackCD;
    public int iAttackNum;
    public int iSoldierNum;
    public int iArmyNum;
    public int iAllSoldierNum;
    public int iHitRatio;
    public float fResumeHp;
    public float fAddAttack;
    public int fAddDefence;
    public float fAddHp;
    public float fAddForce;
    public float fAddResourcefulness;
    public float fAddRuleWorld;
    public float fAddPolity;
    public float fAddCharm;
    public float fFightPowerScale;
    public float fAddAttackTime;
    public float fAddAllSoldierNum;
    public float fAddHitRatio;
    public float fAddResumeHp;
    public float fResHp;
    public float fPower;
    public float fTowerResHp;
    public float fTowerPower;
    public int iSoliderNum;
    public long lCreateTime;
    public float fCriticalRatio;
    public float fBlockRatio;
    public float fBearDamageRatio;
    public float fDamageRatio;
    public string sDescription;
    public string sFormationPos;
    public string sDisFormationPos;
    public int uFormationPos;
    public string sNotaion;
    public string sAcquire;
    public string sStarTitle;
    public HeroAdvanceInfo AdvanceInfo;
    public HeroAchieveInfo AchieveInfo;
    public string sFetter;
    public int iMainSkillID;

    public static HeroInfo New(int Id)
    {
        // Returns whatever HeroData.GetLocalHeroInfo gives for Id with true as its flag; the
        // constructor is not called here.
        return HeroData.GetLocalHeroInfo(Id, true);
    }

    /// <summary>
    /// Star comes from iStarLevel for a companion, otherwise from istar; each call returns a new
    /// list, which is empty for stars below 2.
    /// </summary>
    public List<int> GetActiveSkills(bool isCompanion, int istar)
    {
        List<int> result = new List<int>();
        int star = isCompanion ? this.iStarLevel : istar;
        // When no skill ids are loaded, this calls HeroData.GetSkillId with this hero before the
        // loop reads SkillIds.
        if (this.SkillIds.Count == 0)
        {
            HeroData.GetSkillId(this);
        }
        for (int i = 0; i < this.SkillIds.Count; i++)
        {
            // Index i unlocks at star i + 2: with star 4 and five ids, indices 0 to 2 are
            // returned.
            if (star - 2 >= i)
            {
                result.Add(this.SkillIds[i]);
            }
        }
        return result;
    }
}
