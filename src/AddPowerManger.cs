/*
 * Hands out "power" to heroes on either side of a battle when heroes, soldiers or camps die and
 * when heroes lose HP. Each amount is read as a string from the PowerRuleCfg row and parsed as a
 * float, so PowerRuleCfg must be assigned first. Each event method works out an amount and passes
 * it to AddPower. AddPower picks the Mine or Enemy hero and official lists from CharacterInMap and
 * sends only their centre entries to the _heroAddPower delegate. InitHeroAddPower must run before
 * any power is granted, because the delegate starts as null. In first mode the delegate can
 * replace itself with the base handler partway through a battle.
 */
using Assets.Code.Army;
using Assets.Code.Sound;
using Assets.Code.UI.Common;
using Assets.Code.UI.Main;
using System.Collections.Generic;
using UnityEngine;

public class AddPowerManger
{
    /// <summary>
    /// Both HeroAddPowerBase and HeroAddPowerFirst match this signature, so _heroAddPower can hold
    /// either one.
    /// </summary>
    private delegate void HeroAddPower(FightBase fight, float value);
    public static ConfigRow PowerRuleCfg;
    /// <summary>
    /// All power grants go through this delegate, so a call made before InitHeroAddPower fails on
    /// the null delegate.
    /// </summary>
    private static AddPowerManger.HeroAddPower _heroAddPower = null;

    public static void HeroDeadAddPower(Enum_EntitySide side)
    {
        // The side that lost the hero gets DeadHero, then the opposite side gets KillHero. Any
        // side other than Mine counts as Enemy, so its opposite is Mine.
        float value = 0f;
        value = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("DeadHero"));
        AddPowerManger.AddPower(side, value);
        value = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("KillHero"));
        Enum_EntitySide otherSide;
        if (side == Enum_EntitySide.Mine)
        {
            otherSide = Enum_EntitySide.Enemy;
        }
        else
        {
            otherSide = Enum_EntitySide.Mine;
        }
        side = otherSide;
        AddPowerManger.AddPower(side, value);
    }
    public static void InitHeroAddPower(bool bFirst)
    {
        // When bFirst is true, the first-mode handler runs until it switches itself off; otherwise
        // every grant goes straight to the base handler.
        AddPowerManger._heroAddPower = ((!bFirst) ? new AddPowerManger.HeroAddPower(AddPowerManger.HeroAddPowerBase) : new AddPowerManger.HeroAddPower(AddPowerManger.HeroAddPowerFirst));
    }
    public static void SoldierDeadAddPower(Enum_EntitySide side, int starNum)
    {
        float value = 0f;
        value = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("DeadSoldier"));
        // Both soldier amounts are multiplied by starNum. For example, DeadSoldier 2 with starNum
        // 3 gives 6 to the side that lost the soldier.
        AddPowerManger.AddPower(side, value * starNum);
        value = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("KillSoldier"));
        Enum_EntitySide otherSide;
        if (side == Enum_EntitySide.Mine)
        {
            otherSide = Enum_EntitySide.Enemy;
        }
        else
        {
            otherSide = Enum_EntitySide.Mine;
        }
        side = otherSide;
        AddPowerManger.AddPower(side, value * starNum);
    }
    /// <summary>
    /// Only the Mine side ever receives KillCamp, whatever was destroyed.
    /// </summary>
    public static void CampDeadAddPower()
    {
        Enum_EntitySide side = Enum_EntitySide.Mine;
        float value = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("KillCamp"));
        AddPowerManger.AddPower(side, value);
    }
    public static void HeroDieAddPower(FightBase attacker, FightBase target)
    {
        if (attacker == null || target == null)
        {
            return;
        }
        float num = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("KillSoldier"));
        // When m_PassId is 9999, nothing is granted and no number is shown.
        if (SceneInit.m_PassId != 9999)
        {
            // The KillSoldier value is divided by the target's army count and rounded down. For
            // example, 10 / 3 = 3.33 gives 3, and a count larger than the value gives 0.
            int num2 = Mathf.FloorToInt(num / target.m_CharData.m_uArmyNum);
            // Each army that matches the attacker's character ID and side gets num2 through the
            // delegate, on that army's centre unit.
            List<CSArmy> armys = CSArmyMgr.GetArmys(attacker.m_CharData.m_iCharID, attacker.m_CharData.m_enumSide);
            for (int i = 0; i < armys.Count; i++)
            {
                AddPowerManger._heroAddPower(armys[i].m_center, num2);
            }
            // The green floating number appears only for a positive gain, and it follows the
            // attacker.
            if (num2 > 0)
            {
                CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuff, Color.green, string.Format(ConfigData.GetStaticText("81038") + num2.ToString(), new object[0]), attacker.SetUIFollowTarget().transform);
            }
        }
    }
    public static void HeroReduceHpAddPower(Enum_EntitySide side, float lossHp, float MaxHp, int allArmyNum, bool bSkillF, SkillInfo skillInfo)
    {
        float num = float.Parse(AddPowerManger.PowerRuleCfg.GetValue("Percent"));
        // The share is the fraction of HP lost per army, divided by Percent and then multiplied by
        // LoseHp. For example, lossHp 200, MaxHp 1000 and allArmyNum 2 give 0.1. With Percent 0.05
        // that becomes 2, and with LoseHp 5 the result is 10.
        float num2 = lossHp / MaxHp / allArmyNum;
        float num3 = num2 / num;
        float num4 = num3 * float.Parse(AddPowerManger.PowerRuleCfg.GetValue("LoseHp"));
        // The skill scale applies only when skillInfo is set and bSkillF is true. The side
        // argument only chooses between the Mine and Enemy scale.
        if (skillInfo != null && bSkillF)
        {
            float num5 = (side == Enum_EntitySide.Mine) ? skillInfo.m_fMinePowerScale : skillInfo.m_fEnemyPowerScale;
            num4 *= num5;
        }
        // Both sides receive the same amount, whichever side lost the HP.
        AddPowerManger.AddPower(Enum_EntitySide.Enemy, num4);
        AddPowerManger.AddPower(Enum_EntitySide.Mine, num4);
    }
    private static void AddPower(Enum_EntitySide eSide, float value)
    {
        bool flag = eSide == Enum_EntitySide.Mine;
        List<FightBase> heroFights;
        List<FightBase> officialFights;
        if (flag)
        {
            heroFights = CharacterInMap.m_listHeroFightMine;
            officialFights = CharacterInMap.m_listOfficialFightMine;
        }
        else
        {
            heroFights = CharacterInMap.m_listHeroFightEnemy;
            officialFights = CharacterInMap.m_listOfficialFightEnemy;
        }
        AddPowerManger._AddPower(heroFights, value);
        AddPowerManger._AddPower(officialFights, value);
    }
    /// <summary>
    /// Only entries with m_bCenter set are passed to the delegate; every other entry in the list is
    /// skipped.
    /// </summary>
    private static void _AddPower(List<FightBase> list, float value)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_bCenter)
            {
                AddPowerManger._heroAddPower(list[i], value);
            }
        }
    }
    public static void HeroAddPowerBase(FightBase fight, float value)
    {
        if (fight != null)
        {
            fight.ChangePower(value);
        }
    }
    public static void HeroAddPowerFirst(FightBase fight, float value)
    {
        // An Enemy hero whose current power is at least max minus value gets nothing from this
        // call. Instead, the delegate switches to the base handler for all later grants. For
        // example, with max 100, current 95 and value 5, 95 >= 95 triggers the switch. In every
        // other case this behaves like HeroAddPowerBase.
        if (fight != null && fight.m_CharData.m_enumSide == Enum_EntitySide.Enemy && fight.m_HeroFightData.m_fCurPower >= fight.m_HeroFightData.m_fMaxPower - value)
        {
            AddPowerManger._heroAddPower = new AddPowerManger.HeroAddPower(AddPowerManger.HeroAddPowerBase);
        }
        else if (fight != null)
        {
            fight.ChangePower(value);
        }
    }
    public static void ZhaoYunHeroAddPower()
    {
        // Adds a flat 15 to each centre unit on the Mine side whose character ID is 1004.
        List<FightBase> listHeroFightMine = CharacterInMap.m_listHeroFightMine;
        for (int i = 0; i < listHeroFightMine.Count; i++)
        {
            if (listHeroFightMine[i].m_CharData.m_iCharID == 1004 && listHeroFightMine[i].m_bCenter)
            {
                FightBase fight = listHeroFightMine[i];
                fight.ChangePower(15f);
            }
        }
    }
}
