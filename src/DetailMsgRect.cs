/*
 * Fills the hero-selection detail panel. Open shows the panel and calls SetData, which reads the
 * selected hero ids per slot from HeroChoice, sums three stats across the slots and writes the
 * totals plus a soldier-damage percentage into the value texts. Titles are set once in Start.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 武将选择：右侧详细信息的 6 种值
/// </summary>
public class DetailMsgRect : MonoBehaviour {
    public ChoiceDetailItem[] Items;
    public UnityEngine.UI.Text[] ValuesTit;
    public UnityEngine.UI.Text[] Values;
    public GameObject movePanel;

    private const int ruleWorld = 0;
    private const int SoldierHurt = 1;
    private const int polity = 2;
    private const int soldierSpeed = 3;
    private const int charm = 4;
    private const int soldierCout = 5;

    private Dictionary<int, int> select = new Dictionary<int, int>(); //下阵英雄列表 ;

    private string[] valueTits = new string[] { "总统御", "出兵伤害", "总政治", "出兵速度", "总魅力", "出兵量" };

    private void Start() {
        SetValueTit();
    }

    private void SetValueTit() {
        // ValuesTit must not be longer than the six titles in valueTits.
        for (int i = 0; i < ValuesTit.Length; i++) {
            ValuesTit[i].text = valueTits[i];
        }
    }
    public void SetData() {
        select = HeroChoice.Select;
        float fRuleWorld = 0, fPolity = 0, fCharm = 0;
        for (int i = 0; i < Items.Length; i++) {
            var item = Items[i];
            // select needs a key for every slot index from 0 to Items.Length - 1, or the indexer
            // throws; a null info adds nothing to the totals.
            var info = HeroData.GetHeroInfo(select[i], false);
            item.heroInfo = info;
            if (info != null) {
                // Each total adds base and bonus, e.g. 80 + 5.5 gives 85.5.
                fRuleWorld += (info.iRuleWorld + info.fAddRuleWorld);
                fPolity += (info.iPolity + info.fAddPolity);
                fCharm += (info.iCharm + info.fAddCharm);
            }
        }

        if (HeroChoice.m_EnterType != HeroChoice.EnterType.TagMatch) {
            Items[3].choiceItem.HeroType.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_BZ_005");
            Items[4].choiceItem.HeroType.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_BZ_005");
        } else {
            Items[3].choiceItem.HeroType.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_BZ_006");
            Items[4].choiceItem.HeroType.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_BZ_006");
        }

        // Values[3] and Values[5] are not written here.
        Values[0].text = fRuleWorld.ToString();
        Values[2].text = fPolity.ToString();
        Values[4].text = fCharm.ToString();

        // A ratio of 0.25 is shown as "25%".
        Values[1].text = string.Format("{0}%", HeroChoice.GetInst().CalcSoldierHurt() * 100f);
    }

    public void Open() {
        gameObject.SetActive(true);
        SetData();
    }
    public void Close() {
        gameObject.SetActive(false);
    }
}
