/*
 * Holds one skill effect's configuration, plus helpers that fold a fighter's per-skill bonuses
 * into its text expressions and a parser for bullet timing. GetEffectExpress and GetLong look up
 * the given FightBase's m_CharData dictionaries by SkillId and return a new string, leaving the
 * stored fields unchanged. SetBulletSendWay rebuilds BulletSendWay from a semicolon-separated
 * string on each call.
 */
using System;
using System.Collections.Generic;

public class SkillInfo
{
    public int id;

    public int SkillId;

    public int SonSkillID;

    /// <summary>
    /// AimType, CatchType, Hurt, SkillType and PropertyName have no initializer, so they start at
    /// their value 0: Self, Nearest, DirectHurt, ChangeProperty and AddHP. Param1 and Param2 below
    /// start at None instead.
    /// </summary>
    public SkillEnum.SkillType SkillType;

    public SkillEnum.Buff BuffName;

    public SkillEnum.Debuff DebuffName;

    public Enum_EntitySide Side;

    public SkillEnum.AIM AimType;

    public SkillEnum.CatchType CatchType;

    public string EffectScop;

    public int Angle;

    public float Length;

    public float Width;

    public SkillEnum.Hurt Hurt;

    public SkillEnum.CreateSoldier CreateSoldier;

    public string m_EffectExpress;

    public string EffectRate;

    public bool m_bNoTarget;

    public bool m_bDieNeedRemove;

    public float m_fInvokeTime;

    public bool m_bInvokeStop;

    public bool m_bSkillLine;//是否为单连线根据 param4 来量算最近的单体目标进行连线

    public string m_sSkillDieState = string.Empty; // 技能攻击时判定为死亡的状态，0:自己, 1:自己所有兵团, 2:攻击者一方武将, 3:攻击者一方所有兵团

    public SkillEnum.Special SpecialName;

    public SkillEnum.ChangeProperty PropertyName;

    public SkillEnum.Scene SceneName;

    public float Unit;

    public int BulletCount;

    public float Delay;

    public string m_Long = string.Empty;

    public int BeAttackEffect1;

    public int BeAttackEffect2;

    public int BeAttackEffectShort;

    public List<Dictionary<string, float>> BulletSendWay = new List<Dictionary<string, float>>();

    public bool m_bIsRemoveBeAttackEffect;

    public string EffectSide;

    public string MaxEffectExp = string.Empty;

    public int TriggerTimeID;

    public string Param;

    public SkillEnum.AIM Param1 = SkillEnum.AIM.None;

    public SkillEnum.AIM Param2 = SkillEnum.AIM.None;

    public string KeyName;

    public SkillEnum.CalcType CalcType;

    public SkillEnum.CalcType SaveType;

    public string CatchCondition = string.Empty;

    public int GoodOrNot;

    public float MaxLong;

    public float CastRate;

    public string Picture;

    public bool AimCanNone;

    public int iMainID;

    public int iSonID;

    public SkillInfo infoForRebound;

    public int Effect11;

    public float fEffectTime;

    public int ActionEffect;

    public Dictionary<int, float> dicCharSkillVal = new Dictionary<int, float>();

    public Dictionary<int, string> dicCharSkillExpress = new Dictionary<int, string>();

    public int ActionID = -1;

    public int m_IsArmyAll;//0指定一个兵团,1或者255为全部,2据param5位置指定，3为离param5距离的最近兵团

    public string m_sSkillHintMsgId = "0";

    public string m_sInvokeEffect = string.Empty;

    public float m_iDelayTime;

    public List<int> m_lstEffectPoint = new List<int>();

    public SkillEnum.EBuffEffectType m_eBuffEffectType = SkillEnum.EBuffEffectType.eNone;

    public float m_fMinePowerScale;

    public float m_fEnemyPowerScale;

    public int m_iEnemyHeroRelation;

    public string m_sSkillBulletName;

    public SkillInfo()
    {
    }

    public int MaxRadius
    {
        get;
        set;
    }

    public int MinRadius
    {
        get;
        set;
    }

    /// <summary>
    /// Appends "+" and the fighter's stored extra hurt for this SkillId only when that entry exists
    /// and is nonzero; otherwise it returns m_EffectExpress as is. Example: "atk*2" with extra 30
    /// gives "atk*2+30". fight and its m_CharData are dereferenced, so both must be non-null.
    /// </summary>
    public string GetEffectExpress(FightBase fight)
    {
        string eff = m_EffectExpress;
        if (fight.m_CharData.m_dicSkillExtraHurt.ContainsKey(this.SkillId) )
        {
            if (fight.m_CharData.m_dicSkillExtraHurt[this.SkillId] != 0)
            {
                eff += "+" + fight.m_CharData.m_dicSkillExtraHurt[this.SkillId];
            }
        }
        return eff;
    }

    /// <summary>
    /// Follows the same pattern with m_dicSkillExtraTime and m_Long: "5" with extra time 2 gives
    /// "5+2", and a missing or zero entry returns m_Long unchanged.
    /// </summary>
    public string GetLong(FightBase fight)
    {
        string res = m_Long;
        if (fight.m_CharData.m_dicSkillExtraTime.ContainsKey(this.SkillId))
        {
            if (fight.m_CharData.m_dicSkillExtraTime[this.SkillId] != 0)
            {
                res = m_Long + "+" + fight.m_CharData.m_dicSkillExtraTime[this.SkillId];
            }
        }
        return res;
    }

    public int Distance
    {
        get;
        set;
    }

    /// <summary>
    /// Reads tokens of the form count|long separated by ';', where a token without '|' is a bare
    /// count with long 0. Each output entry pairs a token's Count with the previous token's Long,
    /// so the first Long is always 0 and the last token's Long is dropped. Example: "2|1.5;3|0.8"
    /// gives {Long 0, Count 2} and {Long 1.5, Count 3}.
    /// </summary>
    public void SetBulletSendWay(string sWay)
    {
        string[] toks = sWay.Split(new string[] { ";" }, StringSplitOptions.None);
        // The list is cleared first so that repeated calls replace entries rather than append
        // them.
        BulletSendWay.Clear();
        List<float> CountTemp = new List<float>();
        List<float> LongTemp = new List<float>();
        for (int i = 0; i < toks.Length; i++)
        {
            string sTemp = toks[i];
            float fLong = 0f;
            float fCount = 0f;
            // Each token must be a number or number|number. An empty token, such as one after a
            // trailing ';', reaches float.Parse and throws FormatException. Fields after the
            // second '|' are ignored.
            if ((sTemp.Length > 0) && (sTemp.IndexOf("|") > -1))
            {
                string[] strArray = sTemp.Split(new string[] { "|" }, StringSplitOptions.None);
                fCount = float.Parse(strArray[0]);
                fLong = float.Parse(strArray[1]);
            }
            else
            {
                fCount = float.Parse(sTemp);
            }
            CountTemp.Add(fCount);
            LongTemp.Add(fLong);
        }
        for (int j = 0; j < CountTemp.Count; j++)
        {
            List<Dictionary<string, float>> list2 = BulletSendWay;
            Dictionary<string, float> item = new Dictionary<string, float>();
            item.Add("Long", (j == 0) ? 0f : LongTemp[j - 1]);
            item.Add("Count", CountTemp[j]);
            list2.Add(item);
        }
    }
}
