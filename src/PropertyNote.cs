/*
 * Turns property changes on a fighting entity into floating text and colored numbers over its
 * transform. Awake fills a map from each property to its label, a list of special-code labels and
 * a set of colors read from the FightNumberEffect_Client table. A batch of property changes can be
 * queued, and each entry is then shown on its own delayed Invoke. Each change is turned into a
 * whole number (a percentage, a derived stat amount or a truncated value) and formatted with its
 * label. The result goes to CSUINum as a normal, critical or buff number. FightSelf has to be set
 * before any change is shown, because every display path reads the fight data it supplies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using static SkillEnum;
using DG.Tweening;
using Assets.Code.UI.Common;

public class PropertyNote : MonoBehaviour
{
    /// <summary>
    /// Codes for ChangePropertyNote(int): indexes into listCodeName (1 rebound, 2 block, 5 cleanse).
    /// </summary>
    public static class ePropertyNoteType
    {
        public const int AvoidHurt = 3;      //闪避
        public const int MissBlocked = 4;    //免疫伤害
    }

    GameObject propertyBar;

    /// <summary>
    /// Label per property, used as the text prefix. HP and HPRatio map to an empty string, so HP
    /// numbers appear with no label. Each ratio property reuses its flat property's label.
    /// </summary>
    Dictionary<SkillEnum.Property, string> dicPropertyName = new Dictionary<SkillEnum.Property, string>();
    /// <summary>
    /// Color per FightNumberEffect_Client row key. GetEffectColor reads the keys AddMoral, AddHP,
    /// ReduceHP, AddBuff and ReduceBuff, so the table must hold them or the lookup throws.
    /// </summary>
    Dictionary<string, Color> dicNumberEffect = new Dictionary<string, Color>();
    /// <summary>
    /// Gap in seconds between two queued notes. Each queued entry adds this once more to fLong.
    /// </summary>
    float fLoopTime;
    /// <summary>
    /// Labels for special codes, indexed by iCode from 0 to 5 in the order they are added in Init.
    /// </summary>
    List<string> listCodeName = new List<string>();
    /// <summary>
    /// Pending batch of property changes. It is copied from the caller's list, so later edits to
    /// that list do not change it.
    /// </summary>
    List<SkillEffectCalc.PropertyInfo> listParam;
    /// <summary>
    /// Position of the next entry in listParam that SetPropertyNote will show or skip.
    /// </summary>
    int index;
    EntityDataBase entityDataBase;
    FightBase _fight;

    public FightBase FightSelf
    {
        get
        {
            return _fight;
        }

        set
        {
            // Caches the base data for ChangePropertyNote(int), which treats a null entityDataBase
            // as a reason to stop and destroy the bar.
            _fight = value;
            entityDataBase = _fight.m_BaseData;
        }
    }
    /// <summary>
    /// Total delay, in seconds, given to the last Invoke that ChangePropertyNote(list) scheduled.
    /// </summary>
    float fLong;
    void Awake()
    {
        Init();
    }
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so Init must run only once per component, which
    /// Awake ensures.
    /// </summary>
    void Init()
    {
        dicPropertyName.Add(SkillEnum.Property.Attack, ConfigData.GetStaticText("10000"));
        dicPropertyName.Add(SkillEnum.Property.Defence, ConfigData.GetStaticText("10001"));
        dicPropertyName.Add(SkillEnum.Property.HP, string.Empty);
        dicPropertyName.Add(SkillEnum.Property.Force, ConfigData.GetStaticText("10003"));
        dicPropertyName.Add(SkillEnum.Property.Wisdom, ConfigData.GetStaticText("10004"));
        dicPropertyName.Add(SkillEnum.Property.Control, ConfigData.GetStaticText("10005"));
        dicPropertyName.Add(SkillEnum.Property.Polity, ConfigData.GetStaticText("10006"));
        dicPropertyName.Add(SkillEnum.Property.Charm, ConfigData.GetStaticText("10007"));
        dicPropertyName.Add(SkillEnum.Property.MoveSpeedValue, ConfigData.GetStaticText("10033"));
        dicPropertyName.Add(SkillEnum.Property.AttackRangeValue, ConfigData.GetStaticText("10034"));
        dicPropertyName.Add(SkillEnum.Property.HitRateValue, ConfigData.GetStaticText("10035"));
        dicPropertyName.Add(SkillEnum.Property.AttackCDValue, ConfigData.GetStaticText("10039"));
        dicPropertyName.Add(SkillEnum.Property.NewControlValue, ConfigData.GetStaticText("10041"));
        dicPropertyName.Add(SkillEnum.Property.ResumeHpValue, ConfigData.GetStaticText("10043"));
        dicPropertyName.Add(SkillEnum.Property.FinalDamageValue, ConfigData.GetStaticText("10045"));
        dicPropertyName.Add(SkillEnum.Property.AttackRatio, ConfigData.GetStaticText("10000"));
        dicPropertyName.Add(SkillEnum.Property.DefenceRatio, ConfigData.GetStaticText("10001"));
        dicPropertyName.Add(SkillEnum.Property.HPRatio, string.Empty);
        dicPropertyName.Add(SkillEnum.Property.ForceRatio, ConfigData.GetStaticText("10003"));
        dicPropertyName.Add(SkillEnum.Property.WisdomRatio, ConfigData.GetStaticText("10004"));
        dicPropertyName.Add(SkillEnum.Property.ControlRatio, ConfigData.GetStaticText("10005"));
        dicPropertyName.Add(SkillEnum.Property.PolityRatio, ConfigData.GetStaticText("10006"));
        dicPropertyName.Add(SkillEnum.Property.CharmRatio, ConfigData.GetStaticText("10007"));
        dicPropertyName.Add(SkillEnum.Property.BlockRatio, ConfigData.GetStaticText("10008"));
        dicPropertyName.Add(SkillEnum.Property.MainSkillMultiple, ConfigData.GetStaticText("10030"));
        dicPropertyName.Add(SkillEnum.Property.MoveSpeedRatio, ConfigData.GetStaticText("10036"));
        dicPropertyName.Add(SkillEnum.Property.AttackRangeRatio, ConfigData.GetStaticText("10037"));
        dicPropertyName.Add(SkillEnum.Property.HitRateRatio, ConfigData.GetStaticText("10038"));
        dicPropertyName.Add(SkillEnum.Property.AttackCDRatio, ConfigData.GetStaticText("10040"));
        dicPropertyName.Add(SkillEnum.Property.NewControlRatio, ConfigData.GetStaticText("10042"));
        dicPropertyName.Add(SkillEnum.Property.ResumeHpRatio, ConfigData.GetStaticText("10044"));
        dicPropertyName.Add(SkillEnum.Property.FinalDamageRatio, ConfigData.GetStaticText("10046"));
        dicPropertyName.Add(SkillEnum.Property.Morale, ConfigData.GetStaticText("10009"));
        dicPropertyName.Add(SkillEnum.Property.MaxHP, ConfigData.GetStaticText("10013"));
        dicPropertyName.Add(SkillEnum.Property.DamageVal, ConfigData.GetStaticText("10014"));
        dicPropertyName.Add(SkillEnum.Property.DamageRatio, ConfigData.GetStaticText("10015"));
        dicPropertyName.Add(SkillEnum.Property.BearDamageRatio, ConfigData.GetStaticText("10027"));
        dicPropertyName.Add(SkillEnum.Property.AbsorbHP, ConfigData.GetStaticText("10028"));
        dicPropertyName.Add(SkillEnum.Property.CriticalRatio, ConfigData.GetStaticText("10029"));
        dicPropertyName.Add(SkillEnum.Property.SoldierPower, ConfigData.GetStaticText("10031"));
        dicPropertyName.Add(SkillEnum.Property.MaxHPRatio, ConfigData.GetStaticText("10047"));

        listCodeName.Add(ConfigData.GetStaticText("10010"));
        listCodeName.Add(ConfigData.GetStaticText("10011"));
        listCodeName.Add(ConfigData.GetStaticText("10008"));
        listCodeName.Add(ConfigData.GetStaticText("10012"));
        listCodeName.Add(ConfigData.GetStaticText("10016"));
        listCodeName.Add(ConfigData.GetStaticText("10032"));
        // Each row's TopR, TopG and TopB are integers from 0 to 255, scaled to 0–1 with alpha
        // fixed at 1. For example, 255/128/0 becomes (1, 0.502, 0). A value that is not an integer
        // makes int.Parse throw.
        ConfigTable table = ConfigData.GetValue("FightNumberEffect_Client");
        foreach (KeyValuePair<string, ConfigRow> kvp in table.m_Data)
        {
            ConfigRow row = kvp.Value;
            Color color = new Color(int.Parse(row.GetValue("TopR")) / 255.0f, int.Parse(row.GetValue("TopG")) / 255.0f, int.Parse(row.GetValue("TopB")) / 255.0f, 1.0f);
            dicNumberEffect.Add(kvp.Key, color);
        }
    }
    /// <summary>
    /// A new batch starts when nothing is queued or every earlier entry has been used (index ==
    /// Count), and then delay and index go back to 0. Otherwise the entries are appended, and fLong
    /// keeps growing from the delays already scheduled.
    /// </summary>
    public void ChangePropertyNote(List<SkillEffectCalc.PropertyInfo> list)
    {
        if (listParam == null || index == listParam.Count)
        {
            listParam = new List<SkillEffectCalc.PropertyInfo>(list);
            fLong = 0;
            index = 0;
        }
        else
        {
            listParam.AddRange(list);
        }
        // Schedules one delayed SetPropertyNote for every entry not yet shown, starting at index.
        // Entries that were already scheduled get another call, and the Count == index guard in
        // SetPropertyNote makes those extra calls return with no effect.
        for (int i = index; i < listParam.Count; ++i)
        {
            fLong += fLoopTime;
            // Invoke finds the method by its name string, so renaming SetPropertyNote breaks the
            // queue without any compile error.
            Invoke("SetPropertyNote", fLong);
        }
    }
    /// <summary>
    /// Each call uses up exactly one entry. Entries with no label, and HP, Morale and HPRatio, are
    /// skipped without showing anything. The rest are shown with bSkillF set.
    /// </summary>
    void SetPropertyNote()
    {
        if (listParam.Count == index)
            return;
        if (!dicPropertyName.ContainsKey(listParam[index].eName) ||
            listParam[index].eName == SkillEnum.Property.HP ||
            listParam[index].eName == SkillEnum.Property.Morale ||
            listParam[index].eName == SkillEnum.Property.HPRatio)
        {
            ++index;
            return;
        }

        ChangePropertyNote(listParam[index].eName, listParam[index].fVal, true);
        ++index;
    }

    /// <summary>
    /// fVal here is the converted whole number from the display overload, not the raw value. The
    /// first branch covers MainSkillMultiple, Morale and code 1, plus negative HP or SoldierPower
    /// when bSkillF is set and iCode is not 0. The default of -1 counts as not 0. Morale is green
    /// when positive and red otherwise; the others in that branch use AddMoral. After that, HP uses
    /// AddHP or ReduceHP by its sign. A non-negative value or code 2 uses AddBuff, and anything
    /// else uses ReduceBuff.
    /// </summary>
    Color GetEffectColor(bool bSkillF, SkillEnum.Property eProperty, float fVal, int iCode)
    {
        if (eProperty == SkillEnum.Property.MainSkillMultiple || eProperty == SkillEnum.Property.Morale ||
            iCode == 1 || (iCode != 0 && bSkillF && ((eProperty == SkillEnum.Property.HP && fVal < 0) || eProperty == SkillEnum.Property.SoldierPower))
            )
        {
            if (eProperty == SkillEnum.Property.Morale) 
            {
                return fVal > 0 ? new Color(0, 1, 0) : new Color(1, 0, 0);
            }
            return dicNumberEffect["AddMoral"];
        }
        else if (eProperty == SkillEnum.Property.HP && fVal > 0)
        {
            return dicNumberEffect["AddHP"];
        }
        else if (eProperty == SkillEnum.Property.HP && fVal < 0)
        {
            return dicNumberEffect["ReduceHP"];
        }
        else if (fVal >= 0 || iCode == 2)
        {
            return dicNumberEffect["AddBuff"];
        }
        else
            return dicNumberEffect["ReduceBuff"];
    }
    /// <summary>
    /// Codes 0, 1 and 5 use the AddMoral color, and every other code uses AddBuff.
    /// </summary>
    Color GetEffectColor(int iCode)
    {
        switch(iCode)
        {
            case 0 :
                return dicNumberEffect["AddMoral"];
            case 1 :
                return dicNumberEffect["AddMoral"];
            case 5:
                return dicNumberEffect["AddMoral"];
            default :
                return dicNumberEffect["AddBuff"];
        }
    }
    /// <summary>
    /// When the base data or propertyBar is missing, this destroys propertyBar through OnDestroy
    /// and shows nothing. Code 0 is ignored. Otherwise the label for the code is shown as a buff
    /// number, and iCode must be in the range of listCodeName.
    /// </summary>
    public void ChangePropertyNote(int iCode)
    {
        if (entityDataBase == null || propertyBar == null)
        {
            OnDestroy();
            return;
        }
        if (iCode == 0)
            return;
        Color color = GetEffectColor(iCode);
        string str = string.Format("{0}", listCodeName[iCode]);
        CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuff, color, str, this.transform);
    }

    /// <summary>
    /// Turns a ratio into the stat amount it stands for, truncated toward zero. For example,
    /// AttackRatio with first attack 100, change 20 and fVal 0.1 gives (100 + 20) × 0.1 = 12.
    /// </summary>
    int GetRatioVal(SkillEnum.Property eProperty, float fVal)
    {
        float getValue = 0;
        CharData charData = _fight.m_CharData;
        SkillParam fp = charData.m_SkillParam;
        // fight is set only for Heroes. The Control, Force, Charm, Wisdom and Polity cases read
        // through it; Control, Charm and Polity give 0 without a Hero, and Force and Wisdom need
        // one. Any property not listed returns 0.
        FightBase fight = null;
        if (charData.m_enumType == Enum_EntityType.Hero)
        {
            fight = _fight;
        }
        switch (eProperty)
        {
            case SkillEnum.Property.AttackRatio:
                {
                    getValue = (charData.m_fFirstAttack + fp.m_fChangeAttack) * fVal;
                }
                break;
            case SkillEnum.Property.DefenceRatio:
                {
                    getValue = (charData.m_fFirstDefence + fp.m_fChangeDefence) * fVal;
                }
                break;
            case SkillEnum.Property.ControlRatio:
                {
                    getValue = fight == null ? 0 : fight.m_CharData.m_fControl * fVal;
                }
                break;
            case SkillEnum.Property.ForceRatio:
                {
                    getValue = fight.m_CharData.m_fForce * fVal;
                }
                break;
            case SkillEnum.Property.CharmRatio:
                {
                    getValue = fight == null ? 0 : fight.m_HeroFightData.m_fCharm * fVal;
                }
                break;
            case SkillEnum.Property.WisdomRatio:
                {
                    getValue = fight.m_CharData.m_fWisdom * fVal;
                }
                break;
            case SkillEnum.Property.PolityRatio:
                {
                    getValue = fight == null ? 0 : fight.m_HeroFightData.m_fPolity * fVal;
                }
                break;
        }
        return (int)getValue;
    }
    /// <summary>
    /// Turns fVal into the whole number that is shown, returns when that number is 0, then formats
    /// and displays it. Unless bCheck is set, an eProperty with no label throws when its label is
    /// looked up with a negative iCode. _fight must be set.
    /// </summary>
    public void ChangePropertyNote(SkillEnum.Property eProperty, float fVal, bool bSkillF = false, int iCode = -1, bool bCheck = false, bool bCritical = false)
    {
        if (bCheck)
        {
            if (!dicPropertyName.ContainsKey(eProperty))
                return;
        }

        int iiii = 0;
        // For entities other than Camp, Control, Charm and Polity ratios are shown as stat
        // amounts. For example, a Hero with control 80 and fVal 0.25 shows 20. On a Camp entity
        // they go to the truncating branch, so 0.25 becomes 0 and nothing is shown.
        if (_fight.m_BaseData.m_enumType != Enum_EntityType.Camp )
        {
            if (eProperty == SkillEnum.Property.ControlRatio ||
            eProperty == SkillEnum.Property.CharmRatio ||
            eProperty == SkillEnum.Property.PolityRatio)
            {
                iiii = GetRatioVal(eProperty, fVal);
            }
            else
            {
                if (eProperty == SkillEnum.Property.BlockRatio ||
            eProperty == SkillEnum.Property.DamageRatio ||
            eProperty == SkillEnum.Property.BearDamageRatio ||
            eProperty == SkillEnum.Property.AbsorbHP ||
            eProperty == SkillEnum.Property.CriticalRatio ||
            eProperty == SkillEnum.Property.FinalDamageRatio ||
            eProperty == SkillEnum.Property.ForceRatio ||
            eProperty == SkillEnum.Property.WisdomRatio ||
            eProperty == SkillEnum.Property.HitRateRatio ||
            eProperty == SkillEnum.Property.ResumeHpRatio ||
            eProperty == SkillEnum.Property.AttackRatio ||
            eProperty == SkillEnum.Property.NewControlRatio ||
            eProperty == SkillEnum.Property.DefenceRatio ||
            eProperty == SkillEnum.Property.HPRatio ||
            eProperty == SkillEnum.Property.MaxHPRatio)
                {
                    // Percentage properties are scaled by 100 and then truncated, so 0.15 shows as
                    // 15, while 0.004 becomes 0 and is dropped.
                    float val = fVal * 100;
                    iiii = (int)val;
                }
                else if (eProperty == SkillEnum.Property.MainSkillMultiple || eProperty == SkillEnum.Property.SkillMultiple)
                {
                    // Multipliers above 1 show only the extra part: 1.5 becomes 50 and 0.3 becomes
                    // 30.
                    float val = (fVal > 1 ? fVal - 1 : fVal) * 100;
                    iiii = (int)val;
                }
                else
                {
                    iiii = (int)fVal;
                }
            }
       
        }
        else
        {
            // Same conversion as for other entities, except that Control, Charm and Polity ratios
            // are truncated and are not turned into stat amounts.
            if (eProperty == SkillEnum.Property.BlockRatio ||
                eProperty == SkillEnum.Property.DamageRatio ||
                eProperty == SkillEnum.Property.BearDamageRatio ||
                eProperty == SkillEnum.Property.AbsorbHP ||
                eProperty == SkillEnum.Property.CriticalRatio ||
                eProperty == SkillEnum.Property.FinalDamageRatio ||
                eProperty == SkillEnum.Property.ForceRatio ||
                eProperty == SkillEnum.Property.WisdomRatio ||
                eProperty == SkillEnum.Property.HitRateRatio ||
                eProperty == SkillEnum.Property.ResumeHpRatio ||
                eProperty == SkillEnum.Property.AttackRatio ||
                eProperty == SkillEnum.Property.NewControlRatio ||
                eProperty == SkillEnum.Property.DefenceRatio ||
                eProperty == SkillEnum.Property.HPRatio ||
                eProperty == SkillEnum.Property.MaxHPRatio)
            {
                float val = fVal * 100;
                iiii = (int)val;
            }
            else if (eProperty == SkillEnum.Property.MainSkillMultiple || eProperty == SkillEnum.Property.SkillMultiple)
            {
                float val = (fVal > 1 ? fVal - 1 : fVal) * 100;
                iiii = (int)val;
            }
            else
            {
                iiii = (int)fVal;
            }
        }

        // Values that truncate to zero are never shown, even when a special code is passed.
        if (iiii == 0)
            return;
        if (iiii != 0 || iCode != -1)
        {

            string str;
            if (iiii > 0)
            {
                // For positive values the label comes from the code list when iCode >= 0 and from
                // the property map otherwise. The number is shown as "+N" only when
                // MainController.bShowDamageNum is set, and otherwise only the label and any "%"
                // remain. BlockRatio 0.2 gives "label +20%". Control, Charm and Polity ratios get
                // no "%" because they are stat amounts.
                str = string.Format("{0} {1}{2}", (iCode < 0 ? dicPropertyName[eProperty] : listCodeName[iCode])
                    , MainController.bShowDamageNum ? "+" + iiii : string.Empty,
                    (eProperty == SkillEnum.Property.BlockRatio ||
                    eProperty == SkillEnum.Property.MainSkillMultiple ||
                    eProperty == Property.SkillMultiple ||
                    eProperty == SkillEnum.Property.DamageRatio ||
                    eProperty == SkillEnum.Property.BearDamageRatio ||
                    eProperty == SkillEnum.Property.AbsorbHP ||
                    eProperty == SkillEnum.Property.FinalDamageRatio ||
                    eProperty == SkillEnum.Property.ForceRatio ||
                    eProperty == SkillEnum.Property.WisdomRatio ||
                    eProperty == SkillEnum.Property.NewControlRatio ||
                    eProperty == SkillEnum.Property.HitRateRatio ||
                    eProperty == SkillEnum.Property.ResumeHpRatio ||
                    eProperty == SkillEnum.Property.AttackRatio ||
                    eProperty == SkillEnum.Property.DefenceRatio ||
                    eProperty == SkillEnum.Property.HPRatio ||
                    eProperty == SkillEnum.Property.MaxHPRatio ||
                    eProperty == SkillEnum.Property.CriticalRatio ? "%" : string.Empty));
            }
            else if (eProperty == SkillEnum.Property.HP)
            {
                // Negative HP is shown as just the signed number, for example "-35", with no
                // label.
                str = iiii.ToString();
            }
            else
            {
                // For other negative values the number keeps its minus sign. Only Block, Damage,
                // BearDamage, AbsorbHP and Critical ratios add "%", so AttackRatio -0.1 shows as
                // "label -10" with no percent sign.
                str = string.Format("{0} {1}{2}", eProperty == SkillEnum.Property.HP ? iCode > 0 ? listCodeName[iCode] : string.Empty : dicPropertyName[eProperty]
                    , iiii,
                (eProperty == SkillEnum.Property.BlockRatio ||
                eProperty == SkillEnum.Property.DamageRatio ||
                eProperty == SkillEnum.Property.BearDamageRatio ||
                eProperty == SkillEnum.Property.AbsorbHP ||
                eProperty == SkillEnum.Property.CriticalRatio ? "%" : string.Empty));
            }

            // The color is chosen from the converted number, so a raw value that truncated to a
            // different sign would be colored by the shown number.
            Color effectColor = GetEffectColor(bSkillF, eProperty, iiii, iCode);
           
            // HP changes use the normal or critical damage style, chosen by bCritical. Every other
            // property uses the skill buff style.
            if (eProperty == SkillEnum.Property.HP)
            {
                if (bCritical)
                {
                    CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_CriticalStrike, effectColor, str, this.transform);
                }
                else
                {
                    CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_Normal, effectColor, str, this.transform);
                }
            }
            else
            {
                CSUINum.f_instance.ShowUIDamageNum(DamageNumType.eDNT_SkillBuff, effectColor, str, this.transform);
            }
        }

    }


    /// <summary>
    /// Unity calls this when the component is destroyed, and ChangePropertyNote(int) also calls it
    /// directly when its data is missing.
    /// </summary>
    void OnDestroy()
    {
        GameObject.Destroy(propertyBar);
    }
}
