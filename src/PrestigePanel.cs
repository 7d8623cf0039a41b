/*
 * Drives the affinity strengthening panel. Awake reads three upgrade options from AFFINITY_UP,
 * each with a cost, a reward item and a reward count. OK sends the selected power and button index
 * to FamilyPanel. The result comes back through PrestigeOk_SCB, which either redraws the panel and
 * shows the reward or explains the failure. m_BtnIndex is treated as 1-based, so button n uses
 * entry n-1 of each array.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PrestigePanel : MonoBehaviour
{
    public GameObject[] m_PowerObjs;

    private PanelTween m_pt;
    private int[] m_ResCounts;          //消耗资源的数量
    private int[] m_AwardItems;         //成功奖励的道具
    private int[] m_AwardItemNums;      //成功奖励的道具数量
    private int m_Power = 0;            //选中的力量
    private int m_BtnIndex = 0;         //强化，强化失败，取消的按钮
    private int m_MaxAffinity;          //最大缘分
    private int m_MaxPrestigeUpCount;   //最大强化次数

    void Awake()
    {
        m_pt = new PanelTween(gameObject);

        m_ResCounts = new int[3] { 0, 0, 0 };
        m_AwardItems = new int[3] { 0, 0, 0 };
        m_AwardItemNums = new int[3] { 0, 0, 0 };
        // The maximum affinity equals the number of rows in FamilyAffinity_Common.
        m_MaxAffinity = ConfigData.GetValue("FamilyAffinity_Common").m_Data.Count;
        m_MaxPrestigeUpCount = int.Parse(ConfigData.GetValue("InitValues_Common", "AFFINITY_COUNT", "Value"));

        // Needs at least three ';'-separated entries, each with at least seven comma fields. Field
        // 1 is the cost, field 5 the reward item and field 6 the reward count. Shorter data throws
        // IndexOutOfRangeException.
        string[] strs = ConfigData.GetValue("InitValues_Common", "AFFINITY_UP", "Value").Split(';');
        for(int i = 0; i < 3; ++i)
        {
            string[] strs2 = strs[i].Split(',');
            m_ResCounts[i] = int.Parse(strs2[1]);
            m_AwardItems[i] = int.Parse(strs2[5]);
            m_AwardItemNums[i] = int.Parse(strs2[6]);
        }

        // The panel starts hidden and only appears through ShowPanel or PrestigeOk_SCB.
        gameObject.SetActive(false);
    }
    void Start()
    {
    }
    void OnBackBtn(GameObject go)
    {
    }
    public void ShowPanel()
    {
        m_Power = 1;
        PrintPanel();
    }
    void PrintPanel()
    {
        gameObject.SetActive(true);

        int nUpResNum = FamilyPanel.m_FamilyInfo.m_PrestigeUpCount;//强化加成资源
        //缘分
        int nAffinity;
        int nAffinityExp;
        int nUpAffinity = 0;    //缘分加成属性
        // Adds up the Award value of each family member's affinity level. FamilyAffinityInfo needs
        // three entries, and each level must be a row key in FamilyAffinity_Common.
        for(int i = 0; i < 3; ++i)
        {
            nAffinity = FamilyPanel.m_FamilyAffinityInfo[i].m_Affinity;
            nAffinityExp = FamilyPanel.m_FamilyAffinityInfo[i].m_AffinityExp;
            nUpAffinity += int.Parse(ConfigData.GetValue("FamilyAffinity_Common", nAffinity.ToString(), "Award"));
        }
    }
    void OnPower(GameObject go)
    {
    }
    void OnOKBtn(GameObject go)
    {
        FamilyPanel.GetInst().OnPrestigeOkBtn(m_Power, m_BtnIndex);
    }
    public void PrestigeOk_SCB(bool isSucc)
    {
        if (isSucc)
        {
            PrintPanel();

            // 奖励道具
            BattleData.AwardInfoInit();
            // AwardInfoInit resets the award list first. For example, m_BtnIndex 2 awards
            // m_AwardItemNums[1] of item m_AwardItems[1].
            BattleData.AwardItemFun(ResType.ITEM, m_AwardItemNums[m_BtnIndex - 1], m_AwardItems[m_BtnIndex - 1]);
            GameAwardPanel.GetInst().ShowInfo(null);
        }
        else
        {
            string txt;
            // Button 2 costs coins (m_ResCounts[1]) and button 3 costs diamonds (m_ResCounts[2]).
            // The UI state is saved before jumping to the shop so it can be restored later.
            if (m_BtnIndex == 2 && RoleResData.GetCount(ResType.COIN) < m_ResCounts[1])
            {
                txt = ConfigData.GetStaticText("60054");
                MsgBoxPanel.GetInst().ShowInfo(txt, delegate ()
                {
                    Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                    DiamondToRes.GetInst().ShowByType("Coin");
                });
            }
            else if (m_BtnIndex == 3 && RoleResData.GetCount(ResType.DIAMOND) < m_ResCounts[2])
            {
                // When bPay is false, running short of diamonds shows no message at all.
                if (ApplicationEntry.bPay)
                {
                    txt = ConfigData.GetStaticText("60021");
                    MsgBoxPanel.GetInst().ShowInfo(txt, delegate ()
                    {
                        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                        BuyDiamond.GetInst().ShowPanel(null,0);
                    });
                }
            }
            else if (FamilyPanel.m_FamilyInfo.m_PrestigeUpCount >= m_MaxPrestigeUpCount)
            {
                txt = ConfigData.GetStaticText("60408");
                MsgBoxPanel.GetInst().ShowInfo(txt, null, 2);
            }
        }
    }
}
