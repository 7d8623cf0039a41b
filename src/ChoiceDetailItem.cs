/*
 * Shows one hero card plus five attribute totals. Assigning heroInfo drives the embedded
 * ChoiceItem's frame and info. It then fills Values with base plus bonus for each attribute, or
 * with a placeholder name and zeros when the hero is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceDetailItem : MonoBehaviour {

    /// <summary>
    /// 武将信息
    /// </summary>
    public ChoiceItem choiceItem;

    /// <summary>
    /// 武将属性标题
    /// </summary>
    public Text[] ValuesTit;

    /// <summary>
    /// 武将属性值
    /// </summary>
    public Text[] Values;

    HeroInfo info;

    const int force = 0;
    const int resourcefulness = 1;
    const int ruleWolrd = 2;
    const int polity = 3;
    const int charm = 4;
    public HeroInfo heroInfo
    {
        get 
        {
            return info;
        }
        set 
        {
            info = value;
            //武将存在时显示出来
            choiceItem.RectCtrl(!(info == null));
            if (info != null)
            {
                choiceItem.Info = info;
                // Each slot shows the base stat plus its bonus. Slots 0 to 4 follow the same order
                // as the constants above.
                Values[0].text = (info.iForce + info.fAddForce).ToString();
                Values[1].text = (info.iResourcefulness + info.fAddResourcefulness).ToString();
                Values[2].text = (info.iRuleWorld + info.fAddRuleWorld).ToString();
                Values[3].text = (info.iPolity + info.fAddPolity).ToString();
                Values[4].text = (info.iCharm + info.fAddCharm).ToString();
            }
            else
            {
                // Info is not assigned on this path, so choiceItem keeps its previous info and
                // icon; only the name text and the five values are replaced.
                choiceItem.HeroName = "无";
                Values[0].text = "0";
                Values[1].text = "0";
                Values[2].text = "0";
                Values[3].text = "0";
                Values[4].text = "0";
            }
        }
    }
}
