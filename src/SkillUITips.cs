/*
 * Skill tooltip window, hidden in Awake and reachable through GetInst until OnDestroy.
 * ShowTips(CharData) takes the hero's Hero_Common tip text, uses its second ';' part when a main
 * skill is equipped, and fills its placeholders through SetExplain, which evaluates each skill
 * argument and the expression X against the hero's battle stats via ExpressCtrl. HandleMoreExpress
 * is a separate static helper for '|'-split expressions.
 */
using Assets.Code.Load;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillUITips : MonoBehaviour
{
    static SkillUITips _Inst = null;

    public static  SkillUITips GetInst()
    {
        return _Inst;
    }

    void Awake()
    {
        _Inst = this;
        gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        _Inst = null;
    }

    ///// <summary>
    ///// 显示技能提示
    ///// </summary>
    ///// <param name="charData"></param>

    public void ShowTips(CharData charData)
    {
        gameObject.SetActive(true);

        int m_CharId = charData.m_iCharID;

        SkillBaseInfo pSkillBaseInfo = SkillDataManager.GetInst().GetSkillBaseInfoByCharData(charData);

        string Explain = ConfigData.GetValue("Hero_Common", m_CharId.ToString(), "TipText");

        // Text without ';' yields a single part, so Expl[0] is the whole string.
        string[] Expl=Explain.Split(';');

        bool bMainSkill=SkillDataManager.GetInst().CheckEquipMainSkill(charData);
        if(bMainSkill&&Expl.Length>=2)
            Explain = Expl[1];
        else
            Explain = Expl[0];

        string sTip = SetExplain(Explain, pSkillBaseInfo.UpExpress, pSkillBaseInfo._lstCalcSkillArg, pSkillBaseInfo.ID, m_CharId,pSkillBaseInfo.UpExpressMax);

    }
    /// <summary>
    /// This overload only shows the window.
    /// </summary>
    public void ShowTips(SkillBaseInfo baseInfo)
    {
        gameObject.SetActive(true);
    }

    ///// <summary>
    ///// 处理表达式中带括号与分割的表达式问题
    ///// </summary>
    ///// <param name="sExpress"></param>
    ///// <returns></returns>
    public static string HandleMoreExpress(string sExpress)
    {
        string sRet = string.Empty;

        // Without '|' the input is returned unchanged, even if it holds operators.
        if (sExpress.IndexOf("|") > -1)
        {
            string[] mCalList = sExpress.Split(new string[] { "|" }, System.StringSplitOptions.None);

            for (int i = 0; i < mCalList.Length; i++)
            {
                // Pieces holding *, /, + or - are evaluated and floored, others kept as text, and
                // the '|' separators are dropped. Example: '2|a*b' keeps '2', replaces 'a*b' with
                // its floored value and joins them with nothing between.
                if (mCalList[i].IndexOf("*") > -1 || mCalList[i].IndexOf("/") > -1 
                    || mCalList[i].IndexOf("+") > -1 || mCalList[i].IndexOf("-") > -1)
                {
                    float myCalNum = SkillEffectCalc.GetInst().ArithmeticValue(mCalList[i]);

                    mCalList[i] = Mathf.FloorToInt(myCalNum).ToString();
                }

                sRet = string.Format("{0}{1}", sRet, mCalList[i]);
                
            }

            return sRet;
        }

        return sExpress;
    }

    public void HideTips()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 替换掉百分号前面的Key(先替换，根据需要改动)
    /// </summary>
    /// <param name="Explain">如果附加说明是【技能附加说明:智1体力3%】所获得的结果会是【技能附加说明:智1体力Z%】</param>
    /// <param name="Express"></param>
    /// <param name="lstCalcSkillArg"></param>
    /// <param name="SkillID"></param>
    /// <param name="CharID"></param>
    /// <returns></returns>
   private string SetExplain(string Explain,string Express,Dictionary<string,string> lstCalcSkillArg,int SkillID,int CharID,float fMax)
       {
           foreach (KeyValuePair<string, string> lstSkillInfo in lstCalcSkillArg)
           {
               if (Explain.Contains(lstSkillInfo.Key))
               {
                   float fResult = 0;
                   fResult = ExpressCtrl(lstSkillInfo.Value, SkillID,CharID);
                   // Only the key TT keeps two decimals; every other key is cut toward zero by the
                   // int cast. Example: 12.78 becomes 12, or 12.78 for TT.
                   if (lstSkillInfo.Key != "TT")
                       fResult = (int)fResult;
                   else
                       fResult = (float)System.Math.Round((double)fResult, 2);
                   // Every occurrence of the key is replaced, and later keys search the already
                   // replaced text.
                   Explain = Explain.Replace(lstSkillInfo.Key, fResult.ToString());
               }
           }

           // fMax above zero caps the value, and an X% in the text scales it by 100 before
           // flooring. Example: 0.125 with X% gives 12.5, floored to 12, shown as 12%.
           if (Explain.Contains("X"))
           {
               float fvalue = ExpressCtrl(Express, SkillID,CharID);
               if (fMax > 0)
               {
                   fvalue = Mathf.Min(fvalue, fMax);
               }
               if (Explain.Contains("X%"))
               {
                   fvalue *= 100;
               }
               fvalue = Mathf.FloorToInt(fvalue);
               Explain = Explain.Replace("X", fvalue.ToString());
           }

          return Explain;
       }
   

    /// <summary>
    /// 换算参数
    /// </summary> 
    private  float ExpressCtrl(string express, int SkillId, int ID)
       {
           
         List<FightBase> fightList= CharacterInMap.GetHeroFight(ID, Enum_EntitySide.Mine);
         // With no fight list for the hero on the Mine side the result is 0.
         if (fightList == null)
             return 0;
           // Stats come from the first fight entry, with the skill level looked up by
           // m_iMainSkillId in m_SkillID_Level.
           CharData data = fightList[0].m_CharData;
           HeroBattleData battleData = fightList[0].m_HeroFightData;
           return SkillEffectCalc.GetInst().SkillUpExpress(
               express, data.m_fWisdom, battleData.m_SkillID_Level[battleData.m_iMainSkillId],
               data.m_fAttack, data.m_fMaxHp, data.m_fControl, data.m_fForce, data.m_iLevel);
       }
}
