/*
 * Shows the PVP reward rules. PVPRuleItem draws one PVPAward_Common reward row as diamond, coin
 * and PVP token counts plus up to three items. PVPRulePanel builds the text and ten reward rows on
 * first show. On every show it finds the player's rank bracket and shows that bracket's reward.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GameLogic;
using System.Collections.Generic;

public class PVPRuleItem : MonoBehaviour
{

    public Text m_RankStaticLb;
    public Image[] m_ResImgs;//0钻石1金币2荣耀
    public Text[] m_ResNumLbs;//0钻石1金币2荣耀
    public Text[] m_ItemNumLbs;
    public Image[] m_ItemFrameImgs;
    public Image[] m_ItemImgs;


    public void Init(int PVPAwardID, bool isShowStatic = true)
    {
        // AwardData parses the row's award text into resource totals and an item dictionary.
        string AwardID = ConfigData.GetValue("PVPAward_Common", PVPAwardID.ToString(), "AwardID");

        AwardData awardData = new AwardData(AwardID, false);

        m_ResNumLbs[0].text = awardData.m_Diamond.ToString();
        m_ResNumLbs[1].text = awardData.m_Coin.ToString();
        m_ResNumLbs[2].text = awardData.m_PVPToken.ToString();
        int Index = 0;
        // Each entry's value holds the item id and its count. Items fill the slots in order, with
        // count labels such as "x5".
        foreach (KeyValuePair<int, KeyValuePair<int, int>> pice in awardData.m_ItemDic)
        {
            m_ItemNumLbs[Index].gameObject.SetActive(true);
            m_ItemNumLbs[Index].text = "x" + pice.Value.Value.ToString();
            ItemInfo ItemInfo = ItemData.GetLocalItemInfo(pice.Value.Key);
            m_ItemImgs[Index].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(ItemInfo.sIcon);
            m_ItemFrameImgs[Index].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(ItemInfo.sIconBg);
            Index++;
        }

        // Count labels of slots left empty are hidden; with one item, slots 1 and 2 are hidden.
        if (Index < 3)
        {
            for (; Index < 3; Index++)
            {
                m_ItemNumLbs[Index].gameObject.SetActive(false);
            }
        }

        // The rank label is formatted with the row id; the current-reward item passes false to
        // hide it.
        m_RankStaticLb.text = string.Format(ConfigData.GetStaticText("60323"), PVPAwardID);
        m_RankStaticLb.gameObject.SetActive(isShowStatic);
    }
}

public class PVPRulePanel : MonoBehaviour
{

    public Text m_TitleLb;
    public Text m_DesLb1;
    public Text m_RankStaticLb;
    public Text m_RankLb;

    public UGUIList m_WList;
    public ScrollRect m_SV;
    public PVPRuleItem m_CurRuleItem;
    public Button m_BackBtn;
    public GameObject m_PVPRuleItem;
    public Text RuleContent;

    private SortedDictionary<int, int> m_RankAward;
    public static PVPRulePanel m_Inst;//自身对象
    private bool m_IsFirstShow = true;
    public Scrollbar RuleBar;
    public static PVPRulePanel GetInst()
    {
        return m_Inst;
    }


    void Awake()
    {
        m_Inst = this;

        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
    }

    public void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        // 界面回退
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void ShowPanel(int rank, int highestRank)
    {
        this.gameObject.SetActive(true);
        // 界面跳转相关
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

        // The rules scroll bar is set back to 1 on every show.
        RuleBar.value = 1;

        // Text, the ten rows and the bracket table are built only once; later shows refresh only
        // the rank part.
        if (m_IsFirstShow == true)
        {
            m_WList.gameObject.SetActive(true);
            m_CurRuleItem.gameObject.SetActive(true);
            m_TitleLb.gameObject.SetActive(true);
            m_DesLb1.gameObject.SetActive(true);
            RuleContent.gameObject.SetActive(true);
            m_RankStaticLb.gameObject.SetActive(true);

            m_TitleLb.text = ConfigData.GetStaticText("60318");
            m_RankStaticLb.text = ConfigData.GetStaticText("60320");
            RuleContent.text = ConfigData.GetStaticText("60321") + "\n\n" + ConfigData.GetStaticText("60322");

            // The rows use award ids 1 to 10 and are placed under the scroll view's content.
            for (int i = 0; i < 10; i++)
            {
                GameObject ruleItemObj = GameObject.Instantiate(m_PVPRuleItem); //新加进来的GameObject
                PVPRuleItem NewsItem = ruleItemObj.GetComponent<PVPRuleItem>();   //这里获得脚本
                NewsItem.Init(i + 1);


                ruleItemObj.transform.parent = m_SV.content;
                ruleItemObj.transform.localScale = Vector3.one;
            }

            m_RankAward = new SortedDictionary<int, int>();

            ConfigTable PVPAwardData = ConfigData.GetValue("PVPAward_Common");

            foreach (KeyValuePair<string, ConfigRow> pice in PVPAwardData.m_Data)
            {
                // Each row's key is the bracket's first rank and MaxRank its last; -1 marks an
                // open end.
                m_RankAward.Add(int.Parse(pice.Key), int.Parse(pice.Value.GetValue("MaxRank")));
            }

            m_IsFirstShow = false;
        }

        int StartRank = 1;
        int EndRank = 1;
        // Keys are visited in ascending order and the first bracket containing the rank wins, but
        // an open-ended bracket matches any rank once reached. With brackets 1-1, 2-3, 4-10 and 11
        // open, rank 7 gives 4 to 10 and rank 50 gives 11 and -1.
        foreach (KeyValuePair<int, int> pice in m_RankAward)
        {
            if ((rank >= pice.Key && rank <= pice.Value) || pice.Value == -1)
            {
                StartRank = pice.Key;
                EndRank = pice.Value;
                break;
            }
        }

        // A single-rank bracket, or no match at all, leaves start and end equal and uses text
        // 60326. An open bracket uses 60327, and other brackets use 60319 with both ends.
        if (StartRank == EndRank)
        {
            m_DesLb1.text = string.Format(ConfigData.GetStaticText("60326"), rank);
        }
        else
        {
            if (EndRank == -1)
            {
                m_DesLb1.text = string.Format(ConfigData.GetStaticText("60327"), rank, StartRank);
            }
            else
            {
                m_DesLb1.text = string.Format(ConfigData.GetStaticText("60319"), rank, StartRank, EndRank);
            }
        }

        m_RankLb.text = highestRank.ToString();

        // The bracket's first rank also serves as its award row id.
        m_CurRuleItem.Init(StartRank, false);


        // Only the list's z position is reset, to 0.
        Vector3 vec = m_WList.transform.localPosition;
        vec.z = 0;
        m_WList.transform.localPosition = vec;


        MainBackBtn.f_instance.OpenMainBackButton(this.gameObject);
    }
}
