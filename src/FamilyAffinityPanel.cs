/*
 * Shows one of three visit groups, chosen by m_Power from 1 to 3. For that group it shows five
 * required heroes with matched and highlighted states, three refreshable hero slots, and up to
 * three reward items for the group's current match count. Awake loads fixed data from config: the
 * refresh cost, five hero IDs per group and a 3×5 reward table. Server replies arrive through the
 * public _SCB methods, which decode a ByteBuffer with SyncFamilyPowerVisitInfo into the match
 * arrays and then redraw with PrintPanel. ShowPanel_SCB must run first, because it allocates the
 * arrays that PrintPanel and the other replies index.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyAffinityPanel : MonoBehaviour 
{
    public GameObject[] m_PowerObjs;
    public BagItem[] m_AwardItems;
    public RoleIconItem[] m_NeedHeroItems;
    public RoleIconItem[] m_RefreshHeroItems;
    public GameObject[] m_NeedHeroMasks;
    public GameObject[] m_RefreshHeroMasks;
    public GameObject[] m_RefreshHeads;

    PanelTween m_pt;

    int m_Power;
    int[] m_MaxAffinityCount;
    int m_MaxFreeRefreshCount;
    int m_MaxRefreshCount;
    int m_RefreshCost;

    int[] m_MatchNums;
    int[][] m_Matchs;
    int[][] m_MatchLights;
    int[] m_RefreshHeros;
    int[] m_RefreshMatchs;

    int[][] m_FormationHeros;
    int[][] m_Awards;

    int[] m_FormationNames = { 60404, 60405, 60406 };

    void Awake()
    {
        m_pt = new PanelTween(this.gameObject);

        m_RefreshCost = int.Parse(ConfigData.GetValue("InitValues_Common", "POWER_VISIT_COST", "Value"));

        m_MaxAffinityCount = new int[3];
        m_FormationHeros = new int[3][];
        m_Awards = new int[3][];
        for (int i = 0; i < 3; i++)
        {
            m_FormationHeros[i] = new int[5];
            m_Awards[i] = new int[5];
        }
        string heros = ConfigData.GetValue("InitValues_Common", "POWER_VISIT_WEI", "Value");
        // Substring drops the first and last characters, so a bracketed value becomes a plain
        // comma list. At least five entries are needed, extra ones are ignored, and a non-numeric
        // entry throws.
        string[] tempStr = heros.Substring(1, heros.Length - 2).Split(',');
        for(int i=0; i<5; i++)
        {
            m_FormationHeros[0][i] = int.Parse(tempStr[i]);
        }
        heros = ConfigData.GetValue("InitValues_Common", "POWER_VISIT_SHU", "Value");
        tempStr = heros.Substring(1, heros.Length - 2).Split(',');
        for (int i = 0; i < 5; i++)
        {
            m_FormationHeros[1][i] = int.Parse(tempStr[i]);
        }
        heros =  ConfigData.GetValue("InitValues_Common", "POWER_VISIT_WU", "Value");
        tempStr = heros.Substring(1, heros.Length - 2).Split(',');
        for (int i = 0; i < 5; i++)
        {
            m_FormationHeros[2][i] = int.Parse(tempStr[i]);
        }

        Dictionary<string, ConfigRow> awardConfig = ConfigData.GetValue("FamilyPowerVisit_Common").m_Data;
        foreach (ConfigRow row in awardConfig.Values)
        {
            // Type (1–3) and MatchCount (1–5) become zero-based indexes, and a value outside those
            // ranges throws. When two rows share a pair, the row enumerated last wins.
            m_Awards[int.Parse(row.GetValue("Type")) - 1][int.Parse(row.GetValue("MatchCount")) - 1] 
                = int.Parse(row.GetValue("MatchReward"));
        }
    }
	// Use this for initialization
	void Start () 
    {
        for (int i = 0; i < 3; i++)
        {
            m_AwardItems[i].ShowNum(false);
            m_AwardItems[i].ShowTween(false);
        }
        // The panel starts hidden; ShowPanel activates it again.
        this.gameObject.SetActive(false);
	}
	
	void OnBackBtn(GameObject go)
    {
    }

    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
        // Opening always starts on the first group, whichever group was viewed last.
        m_Power = 1;
        PrintPanel();
    }

    void PrintPanel()
    {
        for (int i = 0; i < 5; i++)
        {
            HeroInfo heroInfo = HeroData.GetLocalHeroInfo(m_FormationHeros[m_Power - 1][i]);
            m_NeedHeroItems[i].ShowInfo(heroInfo.sIconName, 0, m_MatchLights[m_Power - 1][i] == 1);
            // A hero's mask stays on until its match flag is exactly 1. The lit flag is a separate
            // highlight for matches newly reported by a reply.
            m_NeedHeroMasks[i].SetActive(m_Matchs[m_Power - 1][i] != 1);
        }

        for (int i = 0; i < 3; i++)
        {
            // A hero ID of zero or less means the slot is empty, so the placeholder head is shown
            // instead of an icon.
            if (m_RefreshHeros[i] > 0)
            {
                HeroInfo heroInfo = HeroData.GetLocalHeroInfo(m_RefreshHeros[i]);
                m_RefreshHeroItems[i].ShowInfo(heroInfo.sIconName, 0, m_RefreshMatchs[i] == 1);
                m_RefreshHeroMasks[i].SetActive(m_RefreshMatchs[i] == 1);
                m_RefreshHeads[i].SetActive(false);
                m_RefreshHeroItems[i].m_IconSp.gameObject.SetActive(true);
            }
            else
            {
                m_RefreshHeroItems[i].m_BeUsedSp.SetActive(false);
                m_RefreshHeroMasks[i].SetActive(false);
                m_RefreshHeads[i].SetActive(true);
                m_RefreshHeroItems[i].m_IconSp.gameObject.SetActive(false);
            }
        }

        int count = 0;
        // The reward column is the match count minus one, clamped at zero. So 3 matches read
        // m_Awards[g][2], while 0 matches show the same reward as 1.
        int awardIndex = m_MatchNums[m_Power - 1] - 1;
        if (awardIndex < 0)
            awardIndex = 0;
        AwardData awardData = new AwardData(m_Awards[m_Power - 1][awardIndex].ToString());
        // Slots fill in order, resource rewards before item rewards, and any of the three slots
        // left over are hidden below.
        foreach (int key in awardData.m_ResDic.Keys)
        {
            m_AwardItems[count].gameObject.SetActive(true);
            m_AwardItems[count].SetItemInfo((ResType)key, RoleResData.GetBigIcon((ResType)key), "0");
            count++;
        }
        foreach (int key in awardData.m_ItemDic.Keys)
        {
            m_AwardItems[count].gameObject.SetActive(true);
            ItemInfo itemData = ItemData.GetLocalItemInfo(awardData.m_ItemDic[key].Key);
            m_AwardItems[count].Info=itemData;
            m_AwardItems[count].SetInfo(itemData.iListID, itemData.sIcon, itemData.sIconBg, itemData.iQuality, 0,itemData.iFormatIndex);
            m_AwardItems[count].GpCtrl();
            TipsManager.GetInst().InitTipItem(m_AwardItems[count].gameObject, Enum_Tips.PropItems, awardData.m_ItemDic[key].Key);
            count++;
        }
        for (int i = count; i < 3; i++)
        {
            m_AwardItems[i].gameObject.SetActive(false);
        }

        string affinityNum = FamilyPanel.m_FamilyAffinityInfo[m_Power - 1].m_Affinity.ToString();
        // Caches the visit limit that config gives for this group's current affinity value.
        m_MaxAffinityCount[m_Power - 1] = int.Parse(ConfigData.GetValue("FamilyAffinity_Common",
           affinityNum, "VisitCount"));
        int affinityCount = FamilyPanel.m_FamilyAffinityInfo[m_Power - 1].m_AffinityCount;

        m_MaxFreeRefreshCount = int.Parse(ConfigData.GetValue("Family_Common", FamilyPanel.m_FamilyInfo.m_Level.ToString(), "VisitRefreshFreeCount"));
        int refreshCount = FamilyPanel.m_FamilyInfo.m_AffinityFreeRefreshCount;
    }

    void OnPower(GameObject go)
    {
        PrintPanel();
    }

    public void ShowPanel_SCB(ByteBuffer data)
    {
        // The arrays are allocated only on the first reply; later replies overwrite them in place.
        if (m_MatchNums == null)
        {
            m_MatchNums = new int[3];
            m_Matchs = new int[3][];
            m_MatchLights = new int[3][];
            m_RefreshHeros = new int[3];
            m_RefreshMatchs = new int[3];
            for (int i = 0; i < 3; i++)
            {
                m_Matchs[i] = new int[5];
                m_MatchLights[i] = new int[5];
            }
        }
        // isLight is false here, so the first view shows no highlights.
        SyncFamilyPowerVisitInfo(data, false);
        ShowPanel();
    }

    void OnOKBtn(GameObject go)
    {
        FamilyPanel.GetInst().OnAffinityOkBtn(m_Power);
    }

    public void AffinityOk_SCB(ByteBuffer data, bool isSucc)
    {
        if (isSucc)
        {
            // Clearing the group's matches first means every match in the reply counts as new and
            // gets lit. The reward index still comes from m_MatchNums before
            // SyncFamilyPowerVisitInfo recounts it, so the granted reward matches the state that
            // was confirmed.
            FamilyPanel.m_FamilyAffinityInfo[m_Power - 1].m_AffinityCount++;
            for (int i = 0; i < 5; i++)
            {
                m_Matchs[m_Power - 1][i] = 0;
                m_MatchLights[m_Power - 1][i] = 0;
            }

            int awardIndex = m_MatchNums[m_Power - 1] - 1;
            if (awardIndex < 0)
                awardIndex = 0;
            BattleData.AwardInfoInitByID(m_Awards[m_Power - 1][awardIndex].ToString(), 1);
            SyncFamilyPowerVisitInfo(data, true);
            PrintPanel();
        }
        else
        {
            // The failure message depends on whether the group has any match at all.
            if (m_MatchNums[m_Power - 1] == 0)
            {
                string statictext = ConfigData.GetStaticText("60410");
                MsgBoxPanel.GetInst().ShowInfo(statictext, null, 2);
            }
            else
            {
                string statictext = ConfigData.GetStaticText("60409");
                MsgBoxPanel.GetInst().ShowInfo(statictext, null, 2);
            }
        }
    }

    void OnRefreshBtn(GameObject go)
    {
    }

    public void AffinityRefresh_SCB(ByteBuffer data, bool isSucc)
    {
        if (isSucc)
        {
            // The reply starts with a diamond amount, which is passed to AddCount as read. A zero
            // amount is booked as a free refresh, and any other amount as a paid one.
            int cost = data.readInt();
            RoleResData.AddCount(ResType.DIAMOND, cost);
            if (cost == 0)
            {
                FamilyPanel.m_FamilyInfo.m_AffinityFreeRefreshCount++;
            }
            else
            {
                FamilyPanel.m_FamilyInfo.m_AffinityRefreshCount++;
            }
            // All highlights and refresh-slot flags are cleared before syncing, so lighting
            // reflects only what this reply reports.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    m_MatchLights[i][j] = 0;
                }
                m_RefreshMatchs[i] = 0;
            }
            SyncFamilyPowerVisitInfo(data, true);
            PrintPanel();
        }
        else
        {
            // A failed refresh only prompts when ApplicationEntry.bPay is true. The prompt's
            // callback saves the UI state before it opens the diamond purchase panel.
            if (ApplicationEntry.bPay == true)
            {
                string statictext = ConfigData.GetStaticText("60021");
                MsgBoxPanel.GetInst().ShowInfo(statictext, delegate()
                {
					Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
                    BuyDiamond.GetInst().ShowPanel();
                }, 0);
            }
        }
    }
    static MsgBoxPanel.MsgCallback lc;

    /// <summary>
    /// Reads an int count, then that many (type, index, match) triples with 1-based type and index,
    /// then three (hero, match) pairs for the refresh slots. Match counts are rebuilt only from the
    /// triples in this reply. A slot missing from the reply keeps its old m_Matchs value but is not
    /// counted.
    /// </summary>
    void SyncFamilyPowerVisitInfo(ByteBuffer data, bool isLight)
    {
        for (int i = 0; i < 3; i++)
        {
            m_MatchNums[i] = 0;
        }
        int matchNum = data.readInt();
        for (int i = 0; i < matchNum; i++)
        {
            int type = data.readInt();
            int index = data.readInt();
            int match = data.readInt();
            // The highlight test reads m_Matchs before it is overwritten two statements later.
            // Example with isLight: old m_Matchs[0][2] is 0 and the triple is (1, 3, 1), so
            // m_MatchLights[0][2] becomes 1 and m_MatchNums[0] goes up by one. A repeated 1 keeps
            // whatever highlight it had.
            if (isLight == true && match == 1 && m_Matchs[type - 1][index - 1] == 0)
            {
                m_MatchLights[type - 1][index - 1] = 1;
            }
            if (match == 0)
            {
                m_MatchLights[type - 1][index - 1] = 0;
            }
            m_Matchs[type - 1][index - 1] = match;
            if (match == 1)
            {
                m_MatchNums[type - 1]++;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            int hero = data.readInt();
            int match = data.readInt();
            m_RefreshHeros[i] = hero;
            m_RefreshMatchs[i] = match;
        }
    }
}
