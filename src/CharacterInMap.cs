/*
 * Keeps the static roster of fighting units for the Mine and Enemy sides, split into generals and
 * officials, and answers battle queries from it. AddHero and RemoveCharacter maintain the four
 * lists. Target searches, sector and collider tests, avoidance probes and party-wide sums read
 * those lists, and most of them look only at generals and skip Dead or Corpse units. Alongside the
 * lists the class holds a per-side set of IDs, a per-side damage tally fed by SetSummaryData, a
 * per-side value map read by CheckSurvival, and the enemy camp unit. ClearData empties the lists,
 * the IDs, the tally and the camp and stops all triggers, but it leaves the CheckSurvival map as
 * is.
 */
using System;
using System.Collections.Generic;
using Assets.Code;
using Assets.Code.Army;
using Assets.Code.MapWidthLimit;
using Assets.Code.Restraint;
using Assets.Code.Skill.Data;
using Assets.Code.Tool.Collider;
using UnityEngine;

/// <summary>
/// All members are static, so every caller shares one roster. Entries for a unit stay in place
/// until RemoveCharacter or ClearData removes them.
/// </summary>
public class CharacterInMap
{
    public const int m_iMaxPikemanInScene=4;
    public const int m_iMaxArchersInScene = 4;
    /// <summary>
    /// Generals of each side. Sector, collider, avoidance and captain lookups read only these two
    /// lists.
    /// </summary>
    public static List<FightBase> m_listHeroFightMine = new List<FightBase>();
    public static List<FightBase> m_listHeroFightEnemy = new List<FightBase>();
    /// <summary>
    /// Non-general units of each side. AddHero puts Official units here, and RemoveCharacter takes
    /// any non-General Hero out of here. The sums and GetHeroFight read these lists, and
    /// GetCharacterFight adds them only when asked.
    /// </summary>
    public static List<FightBase> m_listOfficialFightMine = new List<FightBase>();
    public static List<FightBase> m_listOfficialFightEnemy = new List<FightBase>();

    /// <summary>
    /// Side to the distinct character IDs recorded by SetIds. A side has an entry only after its
    /// first ID has been added.
    /// </summary>
    public static Dictionary<Enum_EntitySide, List<int>> m_dicID = new Dictionary<Enum_EntitySide, List<int>>();
    /// <summary>
    /// Side to (character ID to damage dealt), built up by SetSummaryData. Damage by spawned units
    /// is booked under their creator's ID.
    /// </summary>
    public static Dictionary<Enum_EntitySide, Dictionary<int, float>> m_dicSummary = new Dictionary<Enum_EntitySide, Dictionary<int, float>>(); 
    /// <summary>
    /// The camp unit that CheckCamp and GetCampsInSector measure against. While it is null,
    /// CheckCamp does nothing.
    /// </summary>
    public static FightBase m_EnemyCamp = null;

    /// <summary>
    /// Side to (character ID to value). SetTempVal writes it and CheckSurvival reads it. ClearData
    /// does not clear this map, so its values outlive a ClearData call.
    /// </summary>
    public static Dictionary<Enum_EntitySide, Dictionary<int, float>> m_TempForCalcHurt = new Dictionary<Enum_EntitySide, Dictionary<int, float>>();

    /// <summary>
    /// Resets the roster, the IDs, the damage tally and the camp, then stops every trigger through
    /// TriggerManager.
    /// </summary>
    public static void ClearData()
    {
        m_dicID.Clear();
        m_dicSummary.Clear();

        m_listHeroFightMine.Clear();
        m_listHeroFightEnemy.Clear();
        m_listOfficialFightMine.Clear();
        m_listOfficialFightEnemy.Clear();

        m_EnemyCamp = null;
        TriggerManager.GetInst().StopAll();
    }

    //设置战场上人员的ID
    public static void SetIds(Enum_EntitySide eSide, int iCharId)
    {
        // Creates the side's list on first use and then adds the ID only if it is not already
        // there, so each ID appears at most once per side.
        if (!m_dicID.ContainsKey(eSide))
        {
            m_dicID.Add(eSide, new List<int>());
            m_dicID[eSide].Add(iCharId);
        }
        else if (!m_dicID[eSide].Contains(iCharId))
        {
            m_dicID[eSide].Add(iCharId);
        }
    }

    //得到战场上人员的ID
    public static List<int> GetIds(Enum_EntitySide eSide)
    {
        // Returns the stored list itself rather than a copy, so changes made by the caller show up
        // in m_dicID. Returns null for a side that has never had an ID set.
        if(m_dicID.ContainsKey(eSide))
            return m_dicID[eSide];
        return null;
    }

    /// <summary>
    /// Creates the side's map on first use, then inserts or overwrites the value for the ID. A
    /// later call for the same ID replaces the earlier value.
    /// </summary>
    public static void SetTempVal(Enum_EntitySide eSide, int iCharID, float fVal)
    {
        if (!m_TempForCalcHurt.ContainsKey(eSide))
        {
            m_TempForCalcHurt.Add(eSide, new Dictionary<int, float>());
        }
        Dictionary<int, float> dicItem = m_TempForCalcHurt[eSide];

        if (dicItem.ContainsKey(iCharID))
        {
            dicItem[iCharID] = fVal;
        }
        else
        {
            dicItem.Add(iCharID, fVal);
        }
    }

    /// <summary>
    /// A unit counts as alive unless a value of zero or less has been stored for it. A side with no
    /// map, or an ID with no entry, returns true. For example, after SetTempVal(side, 7, 0),
    /// CheckSurvival(side, 7) is false and CheckSurvival(side, 8) is true.
    /// </summary>
    public static bool CheckSurvival(Enum_EntitySide eSide, int iCharID)
    {
        if (!m_TempForCalcHurt.ContainsKey(eSide))
        {
            return true;
        }
        Dictionary<int, float> dicItem = m_TempForCalcHurt[eSide];
        if (!dicItem.ContainsKey(iCharID))
        {
            return true;
        }
        if (dicItem[iCharID] <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Records the damage of one hit in m_dicSummary. charBeAttack is read without a null check, so
    /// it must be a live unit.
    /// </summary>
    public static void SetSummaryData(FightBase charAttack, float fHurt, FightBase charBeAttack)
    {
        // Only negative fHurt is counted as damage. Zero or positive values, and a null attacker,
        // leave the tally unchanged.
        if (fHurt >= 0 || charAttack == null)
            return;
        // An attacker with character ID 0 is never booked.
        if (charAttack.m_CharData.m_iCharID == 0)
            return;

        // The side bucket is created on the first damage of that side. A spawned unit's damage is
        // booked under its creator's ID, in the bucket of its own side.
        if (!m_dicSummary.ContainsKey(charAttack.m_CharData.m_enumSide))
        {
            m_dicSummary.Add(charAttack.m_CharData.m_enumSide, new Dictionary<int, float>());
        }
        Dictionary<int, float> dicCharAttack = m_dicSummary[charAttack.m_CharData.m_enumSide];
        // An m_uCreateSoldierID of -1 means the attacker was not spawned, so its own character ID
        // is the key.
        int iCharID = charAttack.m_uCreateSoldierID == -1 ? charAttack.m_CharData.m_iCharID : charAttack.m_uCreateSoldierID;
        if (dicCharAttack.ContainsKey(iCharID))
        {
            // The hit is capped at the target's current HP, so overkill is not counted, and a
            // target already at 0 HP adds nothing. For example, fHurt=-50 against 30 HP adds 30.
            // Because fHurt is negative, its size (-fHurt) is compared with the HP.
            dicCharAttack[iCharID] += Mathf.Abs(charBeAttack.m_CharData.m_fCurHp > 0f ? -fHurt > charBeAttack.m_CharData.m_fCurHp ? charBeAttack.m_CharData.m_fCurHp : fHurt : 0);
        }
        else
        {
            dicCharAttack.Add(iCharID, Mathf.Abs(charBeAttack.m_CharData.m_fCurHp > 0f ? -fHurt > charBeAttack.m_CharData.m_fCurHp ? charBeAttack.m_CharData.m_fCurHp : fHurt : 0));
        }
    }

    /// <summary>
    /// Returns the live tally dictionary, not a copy. Entries keep growing until ClearData runs.
    /// </summary>
    public static Dictionary<Enum_EntitySide, Dictionary<int, float>> GetSummary()
    {
        return m_dicSummary;
    }

    /// <summary>
    /// Any side other than Mine selects the Enemy lists. Both generals and officials of that side
    /// are paused or resumed.
    /// </summary>
    public static void PauseHeros(Enum_EntitySide eSide, bool bPause)
    {
        bool bIsMine = (eSide == Enum_EntitySide.Mine);
        List<FightBase> listHeros;
        List<FightBase> listOffical;

        if (bIsMine)
        {
            listHeros = m_listHeroFightMine;
            listOffical = m_listOfficialFightMine;
        }
        else
        {
            listHeros = m_listHeroFightEnemy;
            listOffical = m_listOfficialFightEnemy;
        }

        // Officials are handled after generals. Each list is changed in place on its units.
        _PauseHeros(listHeros, bPause);
        _PauseHeros(listOffical, bPause);
    }

    /// <summary>
    /// Pausing sets animator speed to 0 and pauses effects. Resuming sets speed to exactly 1,
    /// whatever the speed was before the pause.
    /// </summary>
    private static void _PauseHeros(List<FightBase> list, bool bPause)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].m_Animator.speed = bPause ? 0 : 1;
            list[i].m_EffectData.PauseEffect(bPause);
        }
    }

    //所有武将魅力
    public static float GetAllCharmsNum(Enum_EntitySide side)
    {
        // Sums m_fCharm over the side's generals plus its officials. An empty side gives 0.
        if (side == Enum_EntitySide.Mine)
        {
            return _GetAllCharmsNum(m_listHeroFightMine) + _GetAllCharmsNum(m_listOfficialFightMine);
        }
        else
        {
            return _GetAllCharmsNum(m_listHeroFightEnemy) + _GetAllCharmsNum(m_listOfficialFightEnemy);
        }
    }
    /// <summary>
    /// Reads m_HeroFightData on every unit, so every listed unit must carry battle data.
    /// </summary>
    private static float _GetAllCharmsNum(List<FightBase> list)
    {
        float fResult = 0f;

        for (int i = 0; i < list.Count; i++)
        {
            HeroBattleData battleData = list[i].m_HeroFightData;
            fResult += battleData.m_fCharm;
        }

        return fResult;
    }

    //所有武将影响力
    public static float GetAllHeroFactor(Enum_EntitySide side)
    {
        // Adds FightScene.GetParamByLevel for each general and official of the side. The result is
        // a sum of per-level parameters, not of the levels themselves.
        if (side == Enum_EntitySide.Mine)
        {
            return _GetAllHeroFactor(m_listHeroFightMine) + _GetAllHeroFactor(m_listOfficialFightMine);
        }
        else
        {
            return _GetAllHeroFactor(m_listHeroFightEnemy) + _GetAllHeroFactor(m_listOfficialFightEnemy);
        }
    }
    /// <summary>
    /// Each unit adds GetParamByLevel(m_iLevel), so two units of the same level add the same amount
    /// twice.
    /// </summary>
    private static float _GetAllHeroFactor(List<FightBase> list)
    {
        float fResult = 0f;

        for (int i = 0; i < list.Count; i++)
        {
            CharData charData = list[i].m_CharData;
            // Looks up the level parameter from the FightScene instance, which must exist while
            // this runs.
            fResult += FightScene.GetInst().GetParamByLevel(charData.m_iLevel);
        }

        return fResult;
    }

    //所有武将政治
    public static float GetAllPolityNum(Enum_EntitySide side)
    {
        // Sums m_fPolity from m_HeroFightData over the side's generals and officials.
        if (side == Enum_EntitySide.Mine)
        {
            return _GetAllPolityNum(m_listHeroFightMine) + _GetAllPolityNum(m_listOfficialFightMine);
        }
        else
        {
            return _GetAllPolityNum(m_listHeroFightEnemy) + _GetAllPolityNum(m_listOfficialFightEnemy);
        }
    }
    /// <summary>
    /// The same loop pattern as _GetAllCharmsNum, but it adds the polity field.
    /// </summary>
    private static float _GetAllPolityNum(List<FightBase> list)
    {
        float fResult = 0f;

        for (int i = 0; i < list.Count; i++)
        {
            HeroBattleData battleData = list[i].m_HeroFightData;
            fResult += battleData.m_fPolity;
        }

        return fResult;
    }

    //所有武将等级
    public static int GetAllHeroLevelTotal(Enum_EntitySide side)
    {
        // Integer total of m_iLevel over generals and officials. For example, levels 3, 5 and 2
        // give 10.
        if (side == Enum_EntitySide.Mine)
        {
            return _GetAllHeroLevelTotal(m_listHeroFightMine) + _GetAllHeroLevelTotal(m_listOfficialFightMine);
        }
        else
        {
            return _GetAllHeroLevelTotal(m_listHeroFightEnemy) + _GetAllHeroLevelTotal(m_listOfficialFightEnemy);
        }
    }
    /// <summary>
    /// An empty list gives 0.
    /// </summary>
    private static int _GetAllHeroLevelTotal(List<FightBase> list)
    {
        int iResult = 0;

        for (int i = 0; i < list.Count; i++)
        {
            CharData charData = list[i].m_CharData;
            iResult += charData.m_iLevel;
        }

        return iResult;
    }

    //获取参战的所有对象
    public static List<FightBase> GetCharacterFight(Enum_EntitySide eSide, bool bAddOffice = false, bool bIsAllChar = true)
    {
        // Builds a fresh list, so callers may change it freely. By default it holds every general
        // of the side and no officials. Any side other than Mine is treated as Enemy.
        List<FightBase> heroList, officalList;
        if (eSide == Enum_EntitySide.Mine)
        {
            // When bIsAllChar is false, the generals come from CSSkillData's army centers for the
            // side instead of the roster list.
            if (!bIsAllChar)
                heroList = CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine);
            else
                heroList = m_listHeroFightMine;
            officalList = m_listOfficialFightMine;
        }
        else
        {
            if (!bIsAllChar)
                heroList = CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy);
            else
                heroList = m_listHeroFightEnemy;
            officalList = m_listOfficialFightEnemy;
        }

        // Generals come first in the result and officials are appended after them only when
        // bAddOffice is true.
        List<FightBase> listResult = new List<FightBase>();
        listResult.AddRange(heroList);
        if (bAddOffice)
        {
            listResult.AddRange(officalList);
        }
        return listResult;
    }

    /// <summary>
    /// Removing a unit that is not in the matching list changes nothing. Camp and other non-Hero
    /// types are ignored.
    /// </summary>
    public static void RemoveCharacter(FightBase fight)
    {
        CharData charData = fight.m_CharData;
        // Only Hero-type units (not camps) are removed. Any subtype that is not General is taken from the
        // official list.
        if (charData.m_enumType == Enum_EntityType.Hero)
        {
            if (charData.m_enumSide == Enum_EntitySide.Mine)
            {
                if (charData.m_enumSubType == Enum_EntitySubType.General)
                {
                    m_listHeroFightMine.Remove(fight);
                }
                else
                {
                    m_listOfficialFightMine.Remove(fight);
                }
            }
            else
            {
                if (charData.m_enumSubType == Enum_EntitySubType.General)
                {
                    m_listHeroFightEnemy.Remove(fight);
                }
                else
                {
                    m_listOfficialFightEnemy.Remove(fight);
                }
            }
        }
    }

    /// <summary>
    /// Routes a unit by side and subtype. Only the four Mine/Enemy with General/Official
    /// combinations are stored, and any other combination is ignored. Unlike RemoveCharacter, this
    /// does not check the entity type, and a unit added twice appears twice.
    /// </summary>
    public static void AddHero(FightBase fight)
    {
        Enum_EntitySide enumSide = fight.m_CharData.m_enumSide;
        Enum_EntitySubType enumSubType = fight.m_CharData.m_enumSubType;
        // A Mine General goes to the mine hero list. The branches below cover the other three
        // stored combinations.
        if (enumSide == Enum_EntitySide.Mine && enumSubType == Enum_EntitySubType.General)
        {
            m_listHeroFightMine.Add(fight);
        }
        else if (enumSide == Enum_EntitySide.Mine && enumSubType == Enum_EntitySubType.Official)
        {
            m_listOfficialFightMine.Add(fight);
        }
        else if (enumSide == Enum_EntitySide.Enemy && enumSubType == Enum_EntitySubType.General)
        {
            m_listHeroFightEnemy.Add(fight);
        }
        else if (enumSide == Enum_EntitySide.Enemy && enumSubType == Enum_EntitySubType.Official)
        {
            m_listOfficialFightEnemy.Add(fight);
        }
    }

    /// <summary>
    /// Collects every unit of the side whose m_iCharID matches, generals before officials. More
    /// than one unit can share an ID.
    /// </summary>
    public static List<FightBase> GetHeroFight(int iHeroId, Enum_EntitySide eSide)
    {
        List<FightBase> listResult = new List<FightBase>();
        List<FightBase> list1, list2;
        if (eSide == Enum_EntitySide.Mine)
        {
            list1 = m_listHeroFightMine;
            list2 = m_listOfficialFightMine;
        }
        else
        {
            list1 = m_listHeroFightEnemy;
            list2 = m_listOfficialFightEnemy;
        }
        for (int i = 0; i < list1.Count; i++)
        {
            if (list1[i].m_CharData.m_iCharID == iHeroId)
            {
                listResult.Add(list1[i]);
            }
        }
        for (int i = 0; i < list2.Count; i++)
        {
            if (list2[i].m_CharData.m_iCharID == iHeroId)
            {
                listResult.Add(list2[i]);
            }
        }
        // Returns null rather than an empty list when nothing matches, so callers must test for
        // null.
        return listResult.Count == 0 ? null : listResult;
    }

    /// <summary>
    /// Scans charList in order and takes the first living unit whose skill parameter
    /// m_iBeAttackFirst equals 1. On a match it sets fight to that unit and dis to 0. With no
    /// match, fight and dis are left untouched.
    /// </summary>
    private static void GetTargetByBuff(FightBase objAttack, List<FightBase> charList, Vector3 startPos, ref FightBase fight, ref float dis)
    {
        for (int i = 0; i < charList.Count; i++)
        {
            FightBase c = charList[i];
            if (c == null) continue;
            CharData charData = c.m_CharData;
            if (charData.m_enumState == Enum_CharState.Dead || charData.m_enumState == Enum_CharState.Corpse) continue;
            // The break makes list order decide between several units that carry the flag.
            if (charData.m_SkillParam.m_iBeAttackFirst == 1)
            {
                fight = c;
                dis = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Maps a search pass index to the army type to look for. Pass 0 uses
    /// CSRestraintMgr.GetRestraintNext of the attacker's type, pass 1 uses the attacker's own type,
    /// and pass 2 uses GetRestraintPre.
    /// </summary>
    private static Enum_ArmyType GetTargetArmyType(FightBase attacker, int uIndex)
    {
        switch (uIndex)
        {
            case 0:
                return CSRestraintMgr.GetRestraintNext(attacker.m_CharData.m_enumArmyType);
            case 1:
                return attacker.m_CharData.m_enumArmyType;
            case 2:
                return CSRestraintMgr.GetRestraintPre(attacker.m_CharData.m_enumArmyType);
        }

        // Any index outside 0 to 2 falls back to Assault.
        return Enum_ArmyType.Assault;
    }

    /// <summary>
    /// Keeps an existing target. The nearest-unit search runs only when fight is null on entry.
    /// </summary>
    public static void GetTargetCharacter(FightBase objActtack, List<FightBase> listObj, Vector3 startPos, ref FightBase fight, ref float dis)
    {
        if (null == fight)
        {
            GetNearestCharacter(objActtack, listObj, startPos, ref fight, ref dis);
        }
    }

    /// <summary>
    /// dis is the search radius on entry and the distance to the chosen unit on exit. fight is set
    /// only when a unit is found.
    /// </summary>
    public static void GetNearestCharacter(FightBase objActtack, Enum_EntitySide eOppSide, Vector3 startPos, ref FightBase fight, ref float dis)
    {
        // Resume attackers search their own side. Every other attacker searches the side opposite
        // to eOppSide: passing Mine searches Enemy, and passing Enemy searches Mine.
        eOppSide = objActtack.m_CharData.m_enumAttackType == Enum_AttackType.Resume ? objActtack.m_CharData.m_enumSide : (eOppSide == Enum_EntitySide.Mine ? Enum_EntitySide.Enemy : Enum_EntitySide.Mine);
        List<FightBase> charList = GetCharacterFight(eOppSide);
        // A unit flagged m_iBeAttackFirst wins before any distance test. Only if none is found,
        // and fight was null on entry, does the regular search run.
        GetTargetByBuff(objActtack, charList, startPos, ref fight, ref dis);
        if (null == fight)
        {
            GetNearestCharacter(objActtack, charList, startPos, ref fight, ref dis);
        }
    }

    /// <summary>
    /// Gathers living, non-duelling units closer than dis to startPos. Without bCheckArmy it makes
    /// one pass over all types. With bCheckArmy it tries the types of passes 0, 1 and 2 in turn and
    /// stops at the first pass that finds anything. For example, if no unit of pass 0's type is in
    /// range but two of pass 1's type are, the result is those two.
    /// </summary>
    private static List<FightBase> GetCanCheckTargets(FightBase objAttack, List<FightBase> charList, bool bCheckArmy, Vector3 startPos, float dis)
    {
        List<FightBase> listCheck = new List<FightBase>();
        for (int j = 0; j < 3; j++)        //按照兵种检索目标
        {
            if (bCheckArmy && listCheck.Count > 0) break;  //攻击特定兵种时，找到存在的兵种，仅找离自己最近的，不再往下找，跳出

            Enum_ArmyType eArmyType = GetTargetArmyType(objAttack, j);
            int uCount = charList.Count;
            for (int i = 0; i < uCount; i++)
            {
                if (charList[i] == null)
                    continue;

                //决斗的排除
                SpecialSkill spSkill = charList[i].m_SpecialSkill;
                if (spSkill != null && spSkill.m_bJueDou)
                    continue;

                if (charList[i].m_CharData.m_enumState == Enum_CharState.Dead || charList[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                    continue;

                // This uses the world position. The strict test d < dis excludes a unit at exactly
                // dis.
                float d = Vector3.Distance(charList[i].m_Transform.position, startPos);
                if (bCheckArmy)      //检索特效兵种
                {
                    if (charList[i].m_CharData.m_enumArmyType == eArmyType && d < dis)
                        listCheck.Add(charList[i]);
                }
                else                               //只需要找附近的一定距离内目标
                {
                    if (d < dis)
                        listCheck.Add(charList[i]);
                }
            }
            if (!bCheckArmy)        //只找一次敌人
                break;
        }
        return listCheck;
    }

    /// <summary>
    /// Returns true when the targets are uniform: either every target is the center of its army, or
    /// none is. An empty list returns true. A mixed list returns false.
    /// </summary>
    private static bool CheckTargetArmyPost(List<FightBase> lstTarget)
    {
        for (int iStartPost = 0; iStartPost < 2; iStartPost++)
        {
            bool bOneResult = true;
            bool bIsHead = iStartPost == 0 ? true : false;

            int iCount = lstTarget.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (bIsHead)
                {
                    if (lstTarget[i] != lstTarget[i].m_army.m_center)
                    {
                        bOneResult = false;
                    }
                }
                else
                {
                    if (lstTarget[i] == lstTarget[i].m_army.m_center)
                    {
                        bOneResult = false;
                    }
                }
            }

            if (bOneResult)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Chooses fight from the candidates returned by GetCanCheckTargets. The attacker's flags pick
    /// the rule: lowest HP for Resume, random choice, highest or lowest HP, or farthest or nearest.
    /// </summary>
    private static void GetNearestCharacter(FightBase objAttack, List<FightBase> charList, Vector3 startPos, ref FightBase fight, ref float dis)
    {
        bool bCheckArmy = objAttack.m_CharData.m_bCheckArmy;
        List<FightBase> listCheck = GetCanCheckTargets(objAttack, charList, bCheckArmy, startPos, dis);
        // Running minimum of current HP for the Resume branch. It starts at float.MaxValue so the
        // first qualifying unit always wins.
        float damage = float.MaxValue;
        //检索兵种的找离自己最近的，不管血多血少。
        if (objAttack.m_CharData.m_enumAttackType == Enum_AttackType.Resume)
        {
            // Resume attackers take the injured army center with the lowest HP. A unit must be
            // below max HP, above 0 HP and have m_bCenter set. For example, units at 40/100,
            // 10/100 and 100/100 HP give the 10 HP unit.
            for (int i = 0; i < listCheck.Count; i++)
            {
                if (listCheck[i].m_CharData.m_fCurHp < listCheck[i].m_CharData.m_fMaxHp && listCheck[i].m_CharData.m_fCurHp < damage && listCheck[i].m_bCenter && listCheck[i].m_CharData.m_fCurHp > 0)
                {
                    fight = listCheck[i];
                    // This distance uses localPosition, while the candidate filter used world
                    // position.
                    dis = Vector3.Distance(listCheck[i].m_Transform.localPosition, startPos);
                    damage = fight.m_CharData.m_fCurHp;
                }
            }
        }
        else
        {
            bool bCheckBlood_Max = objAttack.m_CharData.m_bCheckBloodMax;
            bool bCheckBlood_Min = objAttack.m_CharData.m_bCheckBloodMin;
            bool bCheckFarest = objAttack.m_CharData.m_bCheckFarest;
            bool bCheckNearest = objAttack.m_CharData.m_bCheckNearest;
            bool bCheckRandom = objAttack.m_CharData.m_bCheckRandom;
            // With no candidates the method returns, leaving fight and dis as they came in.
            if (listCheck.Count == 0)
                return;

            bool bShellBullet = (objAttack.m_CharData.m_enumBulletType == Enum_BulletType.Shell);   //是否为炮弹类型  炮弹群攻  只处理会走到队伍最前方中间的目标

            //随机
            if (bCheckRandom)
            {
                // Random choice. A single candidate is taken directly. A uniform list (all centers
                // or all non-centers) allows any index. A mixed list re-rolls for Shell bullets
                // until an army center is drawn.
                int iLength = listCheck.Count;
                int iIndex = 0;
                if (iLength == 1)
                {
                    iIndex = 0;
                }
                else if (CheckTargetArmyPost(listCheck))
                {
                    iIndex = UnityEngine.Random.Range(0, iLength);
                }
                else
                {
                    // The loop ends because a mixed list holds at least one center. For non-Shell
                    // bullets the condition is false, so the loop draws exactly once.
                    do
                    {
                        iIndex = UnityEngine.Random.Range(0, iLength);
                    } while (bShellBullet && listCheck[iIndex] != listCheck[iIndex].m_army.m_center);
                }
                dis = Vector3.Distance(listCheck[iIndex].m_Transform.position, startPos);
                fight = listCheck[iIndex];
            }
            else
            {
                // damageCache holds the best HP or distance seen so far. If no selection flag is
                // set it stays 0, no branch below can match, and fight is not changed.
                int iCount = listCheck.Count;
                float damageCache = 0;
                // Max-type rules start at float.MinValue so any value beats them. The next
                // assignment wins when a min-type flag is also set.
                if (bCheckBlood_Max || bCheckFarest)
                {
                    damageCache = float.MinValue;
                }
                if (bCheckBlood_Min || bCheckNearest)
                {
                    damageCache = float.MaxValue;
                }
                for (int i = 0; i < iCount; i++)
                {
                    if (bShellBullet && listCheck[i] != listCheck[i].m_army.m_center)  //炮弹不需要计算不是兵种中心的其他武将
                        continue;

                    float d = Vector3.Distance(listCheck[i].m_Transform.localPosition, startPos);
                    float damage2 = 0;
                    // damage2 is current HP only under an HP rule. Otherwise it stays 0 and the
                    // distance branch decides.
                    if (bCheckBlood_Max || bCheckBlood_Min)
                    {
                        damage2 = listCheck[i].m_CharData.m_fCurHp;
                    }
                    // A candidate with negative current HP is skipped.
                    if (damage2 < 0)
                        continue;
                    // Under an HP rule the HP branch decides first. Otherwise the distance branch
                    // updates dis and the cache. For example, bCheckNearest with distances 3, 5
                    // and 2 picks the unit at 2, and dis becomes 2.
                    if ((bCheckBlood_Max && damage2 > damageCache) || (bCheckBlood_Min && damage2 < damageCache))
                    {
                        dis = d;
                        damageCache = damage2;
                        fight = listCheck[i];
                    }
                    else if ((bCheckFarest && d > damageCache) || (bCheckNearest && d < damageCache))
                    {
                        damageCache = d;
                        dis = d;
                        fight = listCheck[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sphere overlap test against the other side's generals. A collider of side Enemy is tested
    /// against the mine list, and any other side against the enemy list. Units with no collider are
    /// skipped.
    /// </summary>
    public static bool CheckColliderTrigger(MySphereCollider selfCollider, Enum_EntitySide enumEntitySide, ref FightBase target)
    {
        List<FightBase> listTargets;
        // Officials are never tested here. Only the hero lists are scanned.
        if (enumEntitySide == Enum_EntitySide.Enemy)
            listTargets = m_listHeroFightMine;
        else
            listTargets = m_listHeroFightEnemy;

        int iCount = listTargets.Count;
        for (int i = 0; i < iCount; i++)
        {
            MySphereCollider collider = listTargets[i].m_collider;
            if (collider == null)
                continue;

            Vector3 posSelfCenter = selfCollider.transform.position + selfCollider.m_vecOffsetPos;
            Vector3 posTargetCenter = collider.transform.position + collider.m_vecOffsetPos;
            // The spheres overlap when the distance between centers is at most the sum of the
            // radii. For example, radii 1 and 2 at a distance of 3 still count. The first hit in
            // list order is returned.
            if (Vector3.Distance(posSelfCenter, posTargetCenter) <= (selfCollider.m_fRadius + collider.m_fRadius))
            {
                target = listTargets[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lets the enemy camp replace the current pick when its edge is closer than dis.
    /// </summary>
    public static void CheckCamp(Vector3 startPos, ref FightBase fight, ref float dis)
    {
        if (null == m_EnemyCamp)
            return;

        // The distance is measured to the camp's edge, not its center. For example, a camp 10 away
        // with body radius 3 gives d = 7, which replaces a pick at dis = 8.
        float d = Vector3.Distance(m_EnemyCamp.m_Transform.position, startPos) - m_EnemyCamp.m_BaseData.m_fBodyRadius;
        if (d < dis)
        {
            dis = d;
            fight = m_EnemyCamp;
        }
    }
    
    //获取扇形区域内的敌人，扇形面积以角度为度量　　　敌我区分
    public static void GetCharacterInSector(Enum_EntitySide eOppSide, FightBase player, Transform trans, float radius, float range, ref List<FightBase> list, int uCanAttackNum = -1)
    {
        // Resume attackers search the list of eOppSide itself. All others search the list of the
        // other side. Only generals are considered.
        List<FightBase> charList;
        if (player.m_CharData.m_enumAttackType == Enum_AttackType.Resume)
        {
            charList = eOppSide == Enum_EntitySide.Mine ? m_listHeroFightMine : m_listHeroFightEnemy;
        }
        else
        {
            charList = eOppSide == Enum_EntitySide.Mine ? m_listHeroFightEnemy : m_listHeroFightMine;
        }
        GetCharacterInSector(charList, trans, radius, range, ref list, player, uCanAttackNum);
    }

    /// <summary>
    /// Adds to list each living army center inside a sector in front of trans. radius is the full
    /// opening angle in degrees and range is the reach. The search stops once list holds
    /// uCanAttackNum units in total.
    /// </summary>
    private static void GetCharacterInSector(List<FightBase> charList, Transform trans, float radius, float range, ref List<FightBase> list, FightBase objAttack = null, int uCanAttackNum = -1)
    {
        int iCurAddCount = list.Count;  //获取已在列表中的数量

        for (int i = 0; i < charList.Count; i++)
        {
            // With the default of -1 the count can never equal the cap, so no limit applies. Units
            // already in list count toward the cap.
            if (iCurAddCount == uCanAttackNum)  //列表中的目标数量，超过技能所允许的攻击数量，不再重复添加列表，终止循环
            {
                break;
            }

            FightBase c = charList[i];
            if (null == c)
            {
                continue;
            }

            //群攻技能 按兵种选定目标后  伤害目标为该兵种中兵种中心标记武将
            if (c != c.m_army.m_center)
                continue;

            CharData charData = c.m_CharData;
            if (charData.m_enumState != Enum_CharState.Dead && charData.m_enumState != Enum_CharState.Corpse)
            {
                // The angle is measured against the forward direction of trans.localRotation. It
                // is unsigned, so the sector is symmetric about forward.
                float a = Vector3.Angle(trans.localRotation * Vector3.forward, c.m_Transform.position - trans.position);
                float d = Vector2.Distance(new Vector2(trans.position.x, trans.position.z),
                    new Vector2(c.m_Transform.position.x, c.m_Transform.position.z));
                // Distance is taken on the XZ plane, and the target's collider radius is
                // subtracted so that large bodies reach in sooner. Every counted unit must have a
                // collider.
                d -= c.m_collider.m_fRadius;   //计算时，减去目标的半径
                // A unit is in the sector when it lies within half the opening angle and closer
                // than range. For example, radius 90 accepts up to 45 degrees either side of
                // forward.
                if (a <= radius / 2 && d < range)
                {
                    list.Add(c);
                    iCurAddCount++;
                }
            }
        }
    }

    /// <summary>
    /// Adds fight when it lies inside the sector. It does nothing for side Enemy or a null fight.
    /// </summary>
    private static void GetCampsInSector(Enum_EntitySide eSide, FightBase fight, Transform trans, float radius, float range, ref List<FightBase> list)
    {
        if (eSide == Enum_EntitySide.Enemy || fight == null)
            return;

        float a = Vector3.Angle(trans.localRotation * Vector3.forward, fight.m_Transform.position - trans.position);
        // Subtracts m_EnemyCamp's body radius, so m_EnemyCamp must be set whenever this runs.
        float d = Vector3.Distance(trans.position, fight.m_Transform.position) - m_EnemyCamp.m_BaseData.m_fBodyRadius;
        if (a < radius / 2 && d < range)
        {
            list.Add(fight);
        }
    }
    
    /// <summary>
    /// Takes control away from stateHero and gives it, together with the scene camera, to the first
    /// living general in the mine list.
    /// </summary>
    public static void ChangeAIPlayer(StateBase stateHero)
    {
        stateHero.IsControl = false;
        for (int i = 0; i < m_listHeroFightMine.Count; i++)
        {
            if (m_listHeroFightMine[i].m_CharData.m_enumState != Enum_CharState.Dead
                && m_listHeroFightMine[i].m_CharData.m_enumState != Enum_CharState.Corpse)
            {
                m_listHeroFightMine[i].m_StateHandler.IsControl = true;
                MainController.sceneCamera.m_tTarget = m_listHeroFightMine[i].m_Transform;
                return;
            }
        }
        // When no mine general is alive, the camera loses its target and MainController.AIPlayer
        // is cleared.
        MainController.sceneCamera.m_tTarget = null;
        MainController.AIPlayer = null;
    }

    /// <summary>
    /// 根据类型获取英雄
    /// </summary>
    public static List<FightBase> GetCharacterByArmyType(Enum_EntitySide eSide, SkillEnum.AIM eAim)
    {
        // Candidates are the side's army centers from CSSkillData, not the roster lists. Any side
        // other than Mine uses Enemy.
        List<FightBase> charList;
        if (eSide == Enum_EntitySide.Mine)
            charList = CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Mine);
        else
            charList = CSSkillData.GetArmyCenterBySide(Enum_EntitySide.Enemy);

        List<FightBase> characterList = new List<FightBase>();
        for (int i = 0; i < charList.Count; i++)
        {
            // Matches each unit's army type against CSArmyMgr.GetArmyType of the AIM member's
            // name. The lookup is repeated on every iteration.
            if (charList[i].m_StateHandler._charData.m_enumArmyType == CSArmyMgr.GetArmyType(eAim.ToString()))
            {
                characterList.Add(charList[i]);
            }
        }

        return characterList;
    }

    /// <summary>
    /// A new list of all generals, mine first and then enemy. Officials are not included.
    /// </summary>
    public static List<FightBase> GetAllChar()
    {
        List<FightBase> list = new List<FightBase>();
        list.AddRange(m_listHeroFightMine);
        list.AddRange(m_listHeroFightEnemy);
        return list;
    }

    /// <summary>
    /// Returns the state handler of the first general of the side that has ID uCharID, is not in
    /// the Dead state and is not the current captain. Returns null when there is none.
    /// </summary>
    public static StateBase CheckNextCaptain(int uCharID, Enum_EntitySide eEntitySide, StateBase captain)
    {
        List<FightBase> list = eEntitySide == Enum_EntitySide.Mine ? m_listHeroFightMine : m_listHeroFightEnemy;
        int uCount = list.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (list[i].m_CharData.m_iCharID != uCharID)
            {
                continue;
            }
            if (list[i].m_CharData.m_enumState == Enum_CharState.Dead)
            {
                continue;
            }
            // Skipping the current captain's handler means a new holder of the same ID is found
            // even when the captain is still alive.
            if (captain == list[i].m_StateHandler)
            {
                continue;
            }
            return list[i].m_StateHandler;
        }
        return null;
    }

    /// <summary>
    /// 检查是否需要规避 士兵之间
    /// </summary>
    public static FightBase CheckNeedAvoid(FightBase fight, float fDis, ref float fMinDis, bool chariot = false, Vector3 vecPos = new Vector3())
    {
        // Finds the nearest Tank or Artillery general, of either side, that overlaps fight within
        // fDis. fMinDis is reset here and returns that unit's distance, or float.MaxValue when the
        // result is null.
        FightBase fightResult = null;
        fMinDis = float.MaxValue;

        List<FightBase> list = new List<FightBase>();
        list.AddRange(m_listHeroFightMine);
        list.AddRange(m_listHeroFightEnemy);

        // Passing Vector3.zero, the default, tests from fight's own position. Any other vecPos
        // probes a point that fight might move to.
        Vector3 vecCompare = vecPos == Vector3.zero ? fight.transform.position : vecPos;
        bool bIsSource = vecPos == Vector3.zero;

        int uCount = list.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (list[i] == null)
                continue;

            //决斗的排除
            SpecialSkill spSkill = list[i].m_SpecialSkill;
            if (spSkill != null && spSkill.m_bJueDou)
                continue;

            if (list[i].m_CharData.m_enumState == Enum_CharState.Dead || list[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;

            // Units of any other kind type are never obstacles.
            if (list[i].m_CharData.m_enumKindType != Enum_KindType.Tank && list[i].m_CharData.m_enumKindType != Enum_KindType.Artillery) continue;

            float fAddDis = Vector3.Distance(vecCompare, list[i].transform.position);
            if (fAddDis > fDis)
                continue;

            // In chariot mode fight's collider radius is used. Otherwise its army radius is used.
            // The pair overlaps when their distance is no more than the sum of the two radii.
            float fThisRadius = chariot ? fight.m_collider.m_fRadius : fight.m_CharData.m_fArmyRadius;
            float fTestRadius = list[i].m_collider.m_fRadius;
            if (fAddDis > (fThisRadius + fTestRadius))
                continue;

			Vector3 vecForward = fight.transform.forward;
			Vector3 vecTowards = (list[i].transform.position - vecCompare).normalized;
			
            if (fAddDis < fMinDis)
            {
                // Only when testing from fight's own position in chariot mode, units at or behind
                // fight's side (dot of forward and direction to the unit is 0 or less) are
                // ignored.
                if (bIsSource && chariot && Vector3.Dot(vecForward, vecTowards) <= 0)
                {
                    continue;
                }
                fMinDis = fAddDis;
                fightResult = list[i];
            }
        }

        return fightResult;
    }
    
    /// <summary>
    /// Returns m_bCenter of the state's fight unit.
    /// </summary>
    public static bool CheckOverlap(StateBase stateBase)
    {
        bool bResult = stateBase.m_Fight.m_bCenter;
        return bResult;
    }

    /// <summary>
    /// Picks a point that lets m_Fight get around the blocking unit fight. Each candidate point is
    /// checked with CheckNeedAvoid and the first free one is used. If both candidates are blocked,
    /// the first one is still returned.
    /// </summary>
    public static Vector3 GetAvoidPos(FightBase m_Fight, FightBase fight, ref float fMinDis, bool chariot = false)
    {
        // For a level forward direction this is the unit's right side, and cros1 is its left. For
        // example, forward (0,0,1) gives cros (1,0,0).
        Vector3 cros = -Vector3.Cross(m_Fight.m_Transform.forward, Vector3.up);
        Vector3 cros1 = -cros;

        // bIsLeft is true when the other unit is nearer the point one unit along cros than the
        // point one unit along cros1.
        bool bIsLeft = Vector3.Distance(m_Fight.m_Transform.position + cros1, fight.transform.position) > Vector3.Distance(m_Fight.m_Transform.position + cros,
            fight.transform.position); //centerStartPos离 m_Fight左边近

        if (!chariot)
        {
            // A dot above 0.75 means the other unit lies within about 41 degrees of straight
            // ahead. A dot below -0.75 means it lies within that cone straight behind.
            float dot = Vector3.Dot(m_Fight.m_Transform.forward, (fight.m_Transform.position - m_Fight.m_Transform.position).normalized);
            //两个目标方向相同，正冲；  避免和目标重叠
            if (dot > 0.75f)
            {
                if (bIsLeft)
                {
                    // Places m_Fight beside the blocker on the cros1 side, with both collider
                    // radii plus 0.2 as clearance, so the two bodies do not touch.
                    Vector3 temp = fight.m_Transform.position + cros1*(fight.m_collider.m_fRadius + m_Fight.m_collider.m_fRadius + 0.2f);
                    // Each probe searches within the army radius plus 5 around the candidate
                    // point.
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp) == null)
                        return temp;

                    Vector3 temp2 = fight.m_Transform.position + cros*(fight.m_collider.m_fRadius + m_Fight.m_collider.m_fRadius + 0.2f);
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp2) == null)
                        return temp2;

                    // When both sides are blocked, the first-choice side is returned anyway.
                    return temp;
                }
                else
                {
                    Vector3 temp = fight.m_Transform.position + cros*(fight.m_collider.m_fRadius + m_Fight.m_collider.m_fRadius + 0.2f);
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp) == null)
                        return temp;

                    Vector3 temp2 = fight.m_Transform.position + cros1*(fight.m_collider.m_fRadius + m_Fight.m_collider.m_fRadius + 0.2f);
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp2) == null)
                        return temp2;

                    return temp;
                }
            }
            else if (dot < -0.75f)
            {
                // For a unit behind, the step is one unit from m_Fight's own position, along the
                // side vector blended with the blocker's forward direction and normalised.
                if (bIsLeft)
                {
                    cros1 = (cros1 + fight.m_Transform.forward).normalized;
                    Vector3 temp = m_Fight.m_Transform.position + cros1;
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp) == null)
                        return temp;

                    cros = (cros + fight.m_Transform.forward).normalized;
                    Vector3 temp2 = m_Fight.m_Transform.position + cros;
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp2) == null)
                        return temp2;

                    return temp;
                }
                else
                {
                    cros = (cros + fight.m_Transform.forward).normalized;
                    Vector3 temp = m_Fight.m_Transform.position + cros;
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp) == null)
                        return temp;

                    cros1 = (cros1 + fight.m_Transform.forward).normalized;
                    Vector3 temp2 = m_Fight.m_Transform.position + cros1;
                    if (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, false, temp2) == null)
                        return temp2;
                    return temp;
                }
            }
        }
        else //车碰撞目标
        {
            // Chariot mode handles only a blocker ahead. Any other angle falls through to the
            // sentinel return.
            float dot = Vector3.Dot(m_Fight.m_Transform.forward, (fight.m_Transform.position - m_Fight.m_Transform.position).normalized);
            //两个目标方向相同，正冲；  避免和目标重叠
            if (dot > 0.75f)
            {
                // The two starting points sit just outside the blocker's collider, one on each
                // side.
                Vector3 _temp = fight.m_Transform.position + cros1 * (fight.m_collider.m_fRadius + 0.2f);
                Vector3 _temp2 = fight.m_Transform.position + cros * (fight.m_collider.m_fRadius + 0.2f);
                int uTime = 0;
                Vector3 targetValue = Vector3.zero;
                // Steps out alternately, even passes on the cros1 side and odd passes on the cros
                // side, each time by m_Fight's collider radius. It stops at the first point where
                // CheckNeedAvoid in chariot mode finds no obstacle.
                do
                {
                    if (uTime % 2 == 0)
                    {
                        _temp += cros1*m_Fight.m_collider.m_fRadius;
                        targetValue = _temp;
                    }
                    else
                    {
                        _temp2 += cros*m_Fight.m_collider.m_fRadius;
                        targetValue = _temp2;
                    }
                    uTime++;
                } while (CheckNeedAvoid(m_Fight, m_Fight.m_CharData.m_fArmyRadius + 5, ref fMinDis, true, targetValue) != null);

                // Returns the last point tried, which is the first free one found.
                return targetValue;
            }
        }

        // (999,999,999) is returned when no rule above produced a point, which happens when the
        // blocker is outside both cones or, in chariot mode, not ahead.
        return Vector3.one * 999f;
    }

    /// <summary>
    /// For every living general of the side, clears the attack target, marks the unit as needing to
    /// re-form (m_bNeedArray) and hides its skill name.
    /// </summary>
    public static void ResetNeedArray(Enum_EntitySide enum_EntitySide)//释放技能的时候进来的
    {
        List<FightBase> list = GetCharacterFight(enum_EntitySide);
        int uCount = list.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (list[i].m_CharData.m_enumState == Enum_CharState.Dead || list[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;
                
            list[i].m_AttackTarget = null;
            // Disables skill release for the unit through its skill-button guide manager.
            list[i].m_pSkillBtttonGuideMgr.SetCanReleaseSkill(list[i], false);
            list[i].m_StateHandler.m_bNeedArray = true;
            list[i].HideSkillName();
        }
    }
	  
    //更新我方的位置
    public static void UpdateMineHeroPos()
    {
        // Only living mine generals are moved. Officials and dead units keep their positions.
        List<FightBase> list = GetCharacterFight(Enum_EntitySide.Mine);
        int uCount = list.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (list[i].m_CharData.m_enumState == Enum_CharState.Dead || list[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;

            //设置到战场外，不然进入状态时会播放出现的特效动画
            list[i].transform.position += Vector3.back*999f;
            // Each unit is turned to face +x, m_bJoinGame is cleared, and only then is it sent to
            // idle.
            list[i].transform.rotation = Quaternion.LookRotation(Vector3.right);
            list[i].m_StateHandler.m_bJoinGame = false;

            list[i].m_StateHandler.ToIdle();
        }
    }

    //将所有的对象的目标设置为空
    public static void ResetHeroTargetBySide(Enum_EntitySide eEntitySide)
    {
        // Clears m_AttackTarget on every living general of the side. Their states are left
        // unchanged.
        List<FightBase> listTarget = GetCharacterFight(eEntitySide);
        int uCount = listTarget.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (listTarget[i].m_CharData.m_enumState == Enum_CharState.Dead || listTarget[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;

            listTarget[i].m_AttackTarget = null;
        }
    }

    //返回影响到范围中心点
    public static Vector3 CatchTargetPosList(Enum_EntitySide eSide, List<FightBase> listTarget, string EffectScop, string sSkillBulletName, ref List<FightBase> listRst, ref float fRangeX, ref float fRangeZ)
    {
        //根据位置求得影响到的对象；  我方技能影响敌方所有武将士兵，不影响官员；官员为不可见目标
        float fStartX = float.MaxValue, fEndX = float.MinValue;
        // The first pass finds the x extent (fStartX to fEndX) of the living, non-official army
        // centers lying within x = ±200. If no target qualifies, the bounds keep their
        // float.MaxValue and float.MinValue seeds.
        int iCount = listTarget.Count;
        for (int i = 0; i < iCount; i++)
        {
            //死亡角色
            if (listTarget[i].m_CharData.m_enumState == Enum_CharState.Dead || listTarget[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;

            //官员不识影响
            if (listTarget[i].m_CharData.m_enumSubType == Enum_EntitySubType.Official)
                continue;

            //不是部队中心点不计算，只需要计算兵种整体长度
            if (!listTarget[i].m_bCenter)
                continue;

            //防止误加的对象超过边界线
            if (listTarget[i].m_Transform.position.x > 200 || listTarget[i].m_Transform.position.x < -200)
                continue;

            if (listTarget[i].m_Transform.position.x < fStartX)
            {
                fStartX = listTarget[i].m_Transform.position.x;
            }
            if (listTarget[i].m_Transform.position.x > fEndX)
            {
                fEndX = listTarget[i].m_Transform.position.x;
            }
        }

        //技能长度 = 空间/N   N为6
        float fLenth = (fEndX - fStartX) / 6;
        // The extent is cut into six equal parts of fLenth each. The scope key selects a band of
        // two, four or six of these parts.
        float startX1 = 0, endX1 = 0;

        //公共计算
        if (eSide == Enum_EntitySide.Mine)
        {
            //我方技能范围只会落到敌方一边
            switch (EffectScop)
            {
                case "前":
                    EffectScop = "后";
                    break;
                case "后":
                    EffectScop = "前";
                    break;
                case "前中":
                    EffectScop = "中后";
                    break;
                case "中后":
                    EffectScop = "前中";
                    break;
            }
        }
        // Bands for each key: "前" is the first two parts, "中" the middle two, "后" the last two,
        // "前中" the first four, "中后" the last four and "前中后" the whole extent. For example, x from
        // -30 to 30 gives fLenth 10, so "中" spans -10 to 10 and fRangeX becomes 20. For Mine, the
        // keys were swapped above first. An unknown key leaves the band at 0..0 and the ref ranges
        // unchanged.
        switch (EffectScop)
        {
            case "前":
                startX1 = fStartX;
                endX1 = fStartX + fLenth * 2;

                fRangeX = fLenth * 2;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
            case "中":
                startX1 = fStartX + fLenth * 2;
                endX1 = fStartX + fLenth * 4;

                fRangeX = fLenth * 2;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
            case "后":
                startX1 = fStartX + fLenth * 4;
                endX1 = fEndX;

                fRangeX = fLenth * 2;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
            case "前中":
                startX1 = fStartX;
                endX1 = fStartX + fLenth * 4;

                fRangeX = fLenth * 4;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
            case "中后":
                startX1 = fStartX + fLenth * 2;
                endX1 = fEndX;

                fRangeX = fLenth * 4;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
            case "前中后":
                startX1 = fStartX;
                endX1 = fEndX;

                fRangeX = fLenth * 6;
                fRangeZ = SCR_MapWidthLimit.ms_instance._fUpLinePosZ - SCR_MapWidthLimit.ms_instance._fDownLinePosZ;
                break;
        }

        // The center uses the band's mid x and the z midway between the map's upper and lower
        // limit lines. Y is always 0.
        Vector3 posInfluence = new Vector3((endX1 + startX1) * 0.5f, 0, (SCR_MapWidthLimit.ms_instance._fUpLinePosZ + SCR_MapWidthLimit.ms_instance._fDownLinePosZ) * 0.5f);

        //列出所有影响到的武将
        if (sSkillBulletName.Equals(string.Empty))
        {
            // With no bullet name, every target whose x lies inside the band is added. Unlike the
            // bounds pass, this pass checks only x. Results are appended to listRst, which is not
            // cleared first.
            for (int i = 0; i < iCount; i++)
            {
                if (listTarget[i].m_Transform.position.x >= startX1 && listTarget[i].m_Transform.position.x <= endX1)
                {
                    listRst.Add(listTarget[i]);
                }
            }
        }
        else
        {
            // Reads the bullet's row from the Bullet_Client config. float.Parse below throws if a
            // range value is not numeric text.
            ConfigRow cfgBullet = ConfigData.GetValue("Bullet_Client", sSkillBulletName);
            string sBombType = cfgBullet.GetValue("BombType");
            if (sBombType.Equals("圆形"))
            {
                // For the "圆形" type, targets within BombRange of the center on the XZ plane are
                // added. Both ref ranges become BombRange.
                float bombRange = float.Parse(cfgBullet.GetValue("BombRange"));
                for (int i = 0; i < iCount; i++)
                {
                    if (Vector2.Distance(new Vector2(posInfluence.x, posInfluence.z),
                                        new Vector2(listTarget[i].m_Transform.position.x, listTarget[i].m_Transform.position.z)) <= bombRange)
                    {
                        listRst.Add(listTarget[i]);
                    }
                }
                fRangeX = bombRange;
                fRangeZ = bombRange;
            }
            else if (sBombType.Equals("矩形"))
            {
                float m_fRangeZ = float.Parse(cfgBullet.GetValue("BombZ"));
                // For the "矩形" type, the width is the band width plus 0.1, with a minimum of 5,
                // and the depth comes from BombZ. Any other BombType adds nothing.
                float m_fRangeX = endX1 - startX1 + 0.1f;           //动态调整
                if (m_fRangeX < 5)
                {
                    m_fRangeX = 5;
                }
                fRangeX = m_fRangeX;
                fRangeZ = m_fRangeZ;
                for (int i = 0; i < iCount; i++)
                {
                    // Boundary points count as inside. The rectangle is axis-aligned and centered
                    // on posInfluence.
                    if (listTarget[i].m_Transform.position.x >= posInfluence.x - m_fRangeX * 0.5f &&
                        listTarget[i].m_Transform.position.x <= posInfluence.x + m_fRangeX * 0.5f &&
                        listTarget[i].m_Transform.position.z >= posInfluence.z - m_fRangeZ * 0.5f &&
                        listTarget[i].m_Transform.position.z <= posInfluence.z + m_fRangeZ * 0.5f)
                    {
                        listRst.Add(listTarget[i]);
                    }
                }
            }
        }

        return posInfluence;
    }

    /// <summary>
    /// Lets every living general of both sides drop skill effects tied to fightBase through
    /// HeroDieRemoveSkillEffect. Officials are not visited.
    /// </summary>
    public static void CheckRemoveSkillEffect(FightBase fightBase)
    {
        List<FightBase> list = GetAllChar();
        int uCount = list.Count;
        for (int i = 0; i < uCount; i++)
        {
            if (list[i].m_CharData.m_enumState == Enum_CharState.Dead || list[i].m_CharData.m_enumState == Enum_CharState.Corpse)
                continue;

            list[i].HeroDieRemoveSkillEffect(fightBase);
        }
    }
}
