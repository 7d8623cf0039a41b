/*
 * Runs a tabbed ranking panel: tabs are built from the Rank_Common config, and picking one sends
 * that row's GasParam to the server and shows a waiting indicator. The reply is handed to
 * ReadBaseData, which clears the data lists, parses players, PVP entries or clans from the buffer,
 * refreshes the rows and then marks the tab the server named as selected. Rows are RankItemInfo
 * objects kept in a static pool under rankParentObj, where slot 0 is a hidden spacer and data row
 * i sits in slot i + 1. GasParam decides which list and ShowInfo overload a tab uses, and a
 * clicked row opens a detail window through OnClickItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;
using System.Collections;
/// <summary>
/// RankPanel.cs
/// 
/// 排行榜面板
/// </summary>

public class RankPanel : MonoBehaviour
{
    /// <summary>
    /// 排行内容
    /// </summary>
    public struct RCfgInfo
    {
        /// <summary>
        /// One Rank_Common row; ID is the row key parsed as an integer, while tabs are numbered by
        /// the order in which rows were read, not by ID.
        /// </summary>
        public int ID;
        public string Name;
        public string Content;
        public int Number;
        public int IsCompare;
        /// <summary>
        /// Sent to the server as the rank type and used to pick the data: below 4 player rows, 4 or
        /// 5 PVP rows, 6 clan rows.
        /// </summary>
        public int GasParam;
        public string Note;
    }

    /// <summary>
    /// 排行内容,角色信息
    /// </summary>
    public struct RItemInfo
    {
        /// <summary>
        /// One player row parsed by ReadBaseData; of the five hero slots, soldiers fill 0 to 2 and
        /// other hero types fill 3 and 4.
        /// </summary>
        public int Index;
        public int iCompare;
        public int iPlayerID;
        public string sName;
        public int iLevel;
        public int iOther;
        public int iPhoto;
        public int iTitle;
        public int iIndex;
        public int[] m_DefendHeros;         // 当前英雄编号
        public HeroInfo[] m_DefendHeroInfos;    // 当前英雄属性
    }

    public struct PVPBaseInfo
    {
        /// <summary>
        /// One arena row; robots are completed from PVPRobot_Common by HandlePVPRobot, real players
        /// are read straight from the buffer.
        /// </summary>
        public int m_ID;
        public bool m_IsRobot;
        public int m_Rank;
        public int m_WinCount;
        public string m_Name;
        public int m_HeadIcon;
        public int m_TitleID;
        public int m_Lv;
        public int m_Attack;
        public int m_RobQuality;
        public int m_RobStarLevel;
        public float m_RobATKDifficulty;
        public float m_RobDEFDifficulty;
        public float m_RobHPDifficulty;
        public int[] m_DefendHeros;
        public int[] m_DefendNPCs;
        public HeroInfo[] m_DefendHeroInfos;
        public Dictionary<int, BatmanInfo> m_BatmanDic;
        public int m_BatmanLv;
        public int m_BatmanNum;
    }

    /// <summary>
    /// 排行内容,氏族信息
    /// </summary>
    public struct RClanInfo
    {
        public int Index;                   // 第几名
        public int iOld;                    // 之前第几名
        public int StateId;                 // 州Id
        public string FamilayName;          // 氏族名称
        public string FamilayLeaderName;    // 族长名称
        public string sOther;                // 目前刷新时间
    }

    public Text m_TitleTxt;                             // 排行榜

    /// <summary>
    /// Static so RankItemInfo can read the player's own clan; a clan reply rewrites sOther, and
    /// when sOther is "-1" the other fields keep their earlier values.
    /// </summary>
    public static RClanInfo selfClan;
    public static string m_clanLeadername = "00";
    public GameObject baseObj;                              // 公用活动界面
    public GameObject CloseBtn;                             // 关闭界面

    public Button ruleBtn;                                  // 规则按钮
    public Text m_RuleBtnTxt;                               // 规则

    public GameObject ruleCon;                              // 显示规则内容

    public Text m_RuleTitleTxt;                             // 规则 文本
    public Text ruleDesTxt;                                 // 规则 描述

    public Text m_TipsTxt;                                  // 每日晚上24刷新按钮

    public Image closeRuleBtn;                              // 关闭规则按钮

    public Text noteTxt;                                    // 空标签     

    public GameObject secondObj;                            // 点击排行榜的item 显示详细界面
    public RankShowBaseW showBaseW;                         // 显示排行榜信息
    public RankEnemyFormation enemyFormationW;              // 显示PVP信息
    public RankItemInfo rankItem;                           // 排行榜item
    /// <summary>
    /// Static, so the pool is shared by every panel instance and outlives one, which is why Awake
    /// clears it; slot 0 is a hidden spacer and data row i is shown by slot i + 1.
    /// </summary>
    private static List<RankItemInfo> listRankItems = new List<RankItemInfo>();

    public GameObject rankParentObj;                        // 排行榜children

    public ChoiceItem rankHeroInfoItem;                     // 排行榜英雄头像

    //打开排行榜需预先制作的显示排行榜数据的信息
    private Transform _transform;                           //窗口
    private Vector3 _vecOrgPos;                             //初始位置
    private Vector3 _vecHidePos;                            //屏幕外位置
    private List<RCfgInfo> listCfgItem = new List<RCfgInfo>();                      // 排行榜数据
    /// <summary>
    /// Copy of the selected config row, set by UpdateItem and read by OnClickItem for the value
    /// label.
    /// </summary>
    private RCfgInfo cfgInfo;                                                       // 选择的数据
    private List<RItemInfo> listInfos = new List<RItemInfo>();                      // 排行榜玩家信息
    private List<RClanInfo> listClanInfos = new List<RClanInfo>();                  // 排行榜氏族信息
    private List<PVPBaseInfo> listPVP = new List<PVPBaseInfo>();                    // 排行榜pvp信息
    private Dictionary<int, List<int>> dic_PlayerArmyInfo =
        new Dictionary<int, List<int>>();
    //规则的显示与初始化
    private bool isShow;
    //初始化随时更换tab加载游戏规则
    private bool isInit;

    /// <summary>
    /// Tab label colours: index 0 marks the selected tab and index 2 the others.
    /// </summary>
    private Color[] lblColor = {
   new Color(241f/255f,230f/255f,207f/255f),
   new Color(68f/255f,41f/255f,6f/255f),
   new Color(243f/255f,252f/255f,1),
   new Color(2f/255f,52f/255f,51f/255f)
  };

    /// <summary>
    /// Selected tab index, or -1 when none; it indexes both m_TabArr and listCfgItem.
    /// </summary>
    private int iChoose = -1;

    public UGUIList m_UTabList;                                         // 排行榜Tab列表对象 
    /// <summary>
    /// Replaced in initPanel by the tabs it appends, one per config row.
    /// </summary>
    public RankTab[] m_TabArr;                                          // 排行榜Tab列表对象(for-each)
    private bool m_bIsInit = false;

    /// <summary>
    /// Set in Awake; row clicks reach the panel through GetInst.
    /// </summary>
    public static RankPanel inst;

    public static RankPanel GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;

        _transform = transform;//取得窗口据父对象的位移
        isInit = false;
        // The panel starts hidden and only appears through ShowPanel.
        gameObject.SetActive(false);
        ruleCon.SetActive(false);
        listRankItems.Clear();
        secondObj.gameObject.SetActive(false);

        EventTriggerListener.Get(CloseBtn).onClick = new EventTriggerListener.VoidDelegate(ClosePanel);
        EventTriggerListener.Get(secondObj).onClick = new EventTriggerListener.VoidDelegate(CloseSecondPanel);
        ruleBtn.onClick.AddListener(ShowRule);
        EventTriggerListener.Get(closeRuleBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(CloseRule);

        m_TitleTxt.text = ConfigData.GetStaticText("60309");
        m_RuleTitleTxt.text = ConfigData.GetStaticText("80255");
        m_TipsTxt.text = ConfigData.GetStaticText("80097");
        m_RuleBtnTxt.text = ConfigData.GetStaticText("60308");
    }

    /// <summary>
    /// Runs once: the row pool and the tabs must exist before ShowPanel indexes m_TabArr.
    /// </summary>
    private void Init()
    {
        if (!m_bIsInit)
        {
            PreloadPrefab();
            initPanel();

            for (int i = 0; i < m_TabArr.Length; i++)
            {
                // The stored parameter does not pick the tab; the click handler below finds it by
                // comparing the tab's Image.
                EventTriggerListener.Get(m_TabArr[i].gameObject).parameter = i;
                EventTriggerListener.Get(m_TabArr[i].gameObject).onClick = (GameObject go) =>
                {
                    AudioHelper.GetInst().PlayEffect(6);
                    OnTypeCtrl(go.GetComponent<Image>());
                };
            }
            m_bIsInit = true;
        }
    }

    /// <summary>
    /// Hands the panel's transform back to the UI pool before a scene change.
    /// </summary>
    public void PreSceneChangeOut()
    {
        SCR_UIPool.GetInst().ReturnPanel(_transform);
    }

    public void SceneChangedIn()
    {

    }

    /// <summary>
    /// Recording the open panel lets ClosePanel return to the previous UI state through
    /// ToLastUIState.
    /// </summary>
    private void Show(bool isShow)
    {
        gameObject.SetActive(isShow);

        if (isShow)
        {
            CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
        }
    }

    /// <summary>
    /// Hides the backdrop and both detail windows together, since OnClickItem may have opened
    /// either one.
    /// </summary>
    private void CloseSecondPanel(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        secondObj.gameObject.SetActive(false);
        showBaseW.gameObject.SetActive(false);
        enemyFormationW.gameObject.SetActive(false);
    }

    /// <summary>
    /// Parses every Rank_Common row into listCfgItem and appends one tab for each; int.Parse throws
    /// if a numeric column holds no number. Tab i shows listCfgItem[i], in the order infos.m_Data
    /// enumerates its rows.
    /// </summary>
    private void initPanel()
    {
        ConfigTable infos = ConfigData.GetValue("Rank_Common");

        foreach (System.Collections.Generic.KeyValuePair<string, ConfigRow> kv in infos.m_Data)
        {
            ConfigRow row = kv.Value;
            RCfgInfo cfgItem = new RCfgInfo();
            cfgItem.ID = int.Parse(kv.Key);
            cfgItem.Name = row.GetValue("RankName");
            cfgItem.Content = row.GetValue("Content");
            cfgItem.Number = int.Parse(row.GetValue("Number"));
            cfgItem.IsCompare = int.Parse(row.GetValue("IsCompare"));
            cfgItem.GasParam = int.Parse(row.GetValue("GasParam"));
            cfgItem.Note = row.GetValue("Note");
            listCfgItem.Add(cfgItem);
        }

        int iCount = listCfgItem.Count;
        m_TabArr = new RankTab[iCount];
        for (int i = 0; i < iCount; i++)
        {
            RankTab item = m_UTabList.Append().GetComponent<RankTab>();
            m_TabArr[i] = item;

            m_TabArr[i].gameObject.SetActive(i < iCount);
            m_TabArr[i].m_NameTxt.text = listCfgItem[i].Name;
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    private void ClosePanel(GameObject go)
    {
        // Resets the selected tab's look and clears iChoose, so reopening the panel on the same
        // tab still sends a new request instead of hitting the early return in OnTypeCtrl.
        AudioHelper.GetInst().PlayEffect(9);
        m_TabArr[iChoose].m_NameTxt.color = lblColor[2];
        m_TabArr[iChoose].m_TabImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu02");
        iChoose = -1;
        CSUISkipMgr.f_instance.ToLastUIState();

        showBaseW.gameObject.SetActive(false);
        enemyFormationW.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    public void ShowPanel(int type = 0)
    {
        // type is a tab index and must be below the number of config rows.
        Init();

        OnTypeCtrl(m_TabArr[type].m_TabImg);

        Show(true);
    }

    /// <summary>
    /// 切换排行
    /// </summary>
    private void OnTypeCtrl(Image go)
    {
        // Finds the tab whose Image was clicked; the tab's look is not changed here but by
        // ChangeTabState once the reply arrives.
        int index = -1;
        for (int i = 0; i < m_TabArr.Length; i++)
        {
            if (go == m_TabArr[i].m_TabImg)
            {
                index = i;
                break;
            }
        }

        // Clicking the tab that is already selected sends nothing, so no duplicate request goes
        // out.
        if (iChoose == index)
        {
            return;
        }

        iChoose = index;
        RCfgInfo cfg = listCfgItem[iChoose];

        // The request carries the role id and the tab's GasParam; the waiting indicator stays up
        // until ReadBaseData calls ForceHide.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_RANK,
            new ArrayList { RoleData.m_iRoleId, cfg.GasParam }, false, false);
        Connecting.GetInst().Show();
    }

    /// <summary>
    /// Driven by the reply: the server's rank type minus one becomes the selected tab, so it has to
    /// match the tab order from initPanel.
    /// </summary>
    private void ChangeTabState(int iRankType)
    {
        iChoose = iRankType;
        for (int i = 0; i < m_TabArr.Length; i++)
        {
            if (i == iRankType)
            {
                m_TabArr[i].m_TabImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu02_hong");
                m_TabArr[i].m_NameTxt.color = lblColor[0];
            }
            else
            {
                m_TabArr[i].m_NameTxt.color = lblColor[2];
                m_TabArr[i].m_TabImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu02");
            }
        }
    }

    /// <summary>
    /// Reuses pooled rows before creating new ones. With 51 pooled rows and 60 entries, entries 0
    /// to 49 refill slots 1 to 50 and entries 50 to 59 get new rows appended; with 20 entries,
    /// slots 21 to 50 are hidden.
    /// </summary>
    private void ChangeItemInfo(int iCount, int iTotalItem, RCfgInfo cfgInfo, bool bIsShow)
    {
        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            bool isTemp = iTotalItem - 1 > i ? true : false;
            var item = isTemp ? listRankItems[i + 1] : Instantiate(rankItem);
            // GasParam below 4 reads player rows, 4 or 5 reads PVP rows, anything higher reads
            // clan rows, each through the matching ShowInfo overload.
            if (listCfgItem[iChoose].GasParam < 4)
            {
                item.ShowInfo(listInfos[i].Index, listInfos[i].iPlayerID, listInfos[i].sName, listInfos[i].iLevel, listInfos[i].iOther,
                    listInfos[i].iPhoto, listInfos[i].iTitle, cfgInfo.Content, i, bIsShow);
            }
            else if (listCfgItem[iChoose].GasParam < 6)
            {
                item.ShowInfo(listPVP[i].m_Rank, listPVP[i].m_ID, listPVP[i].m_Name, listPVP[i].m_Lv, listPVP[i].m_Attack,
                    listPVP[i].m_HeadIcon, 0, cfgInfo.Content, i, bIsShow);
            }
            else
            {
                item.ShowInfo(listClanInfos[i].Index, listClanInfos[i].StateId, listClanInfos[i].FamilayName, listClanInfos[i].FamilayLeaderName,
                    listClanInfos[i].sOther, cfgInfo.Content, i, bIsShow);
            }

            // New rows join the pool and are parented; reused rows that an earlier, shorter list
            // hid are shown again.
            if (!isTemp)
            {
                listRankItems.Add(item);
                InitRankItem(item.gameObject, i + 1);
            }
            else if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
            }
        }

        for (i = iCount; i < iTotalItem - 1; i++)
        {
            listRankItems[i + 1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// iClickIndex is the data index the row stored, not its pool slot.
    /// </summary>
    public void OnClickItem(int iClickIndex)
    {
        secondObj.SetActive(true);

        AudioHelper.GetInst().PlayEffect(19);

        if (listCfgItem[iChoose].GasParam < 4)
        {
            // Tab 2 labels the value with a fixed static text, the other player tabs with the
            // row's Content.
            if (iChoose == 2)
                showBaseW.ShowPanel(listInfos[iClickIndex].sName, listInfos[iClickIndex].iTitle, listInfos[iClickIndex].iLevel,
                    listInfos[iClickIndex].iOther, ConfigData.GetStaticText("80013"), listInfos[iClickIndex].m_DefendHeroInfos, listInfos[iClickIndex].Index);
            else
                showBaseW.ShowPanel(listInfos[iClickIndex].sName, listInfos[iClickIndex].iTitle, listInfos[iClickIndex].iLevel,
                    listInfos[iClickIndex].iOther, cfgInfo.Content, listInfos[iClickIndex].m_DefendHeroInfos, listInfos[iClickIndex].Index);
        }
        else if (listCfgItem[iChoose].GasParam < 6)
        {
            // PVP rows open the formation window; clan tabs open secondObj without filling either
            // detail window.
            enemyFormationW.ShowPanel(listPVP[iClickIndex].m_Name, listPVP[iClickIndex].m_TitleID,
                listPVP[iClickIndex].m_Lv, listPVP[iClickIndex].m_Rank, listPVP[iClickIndex].m_Attack,
                listPVP[iClickIndex].m_WinCount, listPVP[iClickIndex].m_DefendHeroInfos);
        }
    }

    /// <summary>
    /// Builds 51 rows up front; InitInfo gives slots 1 to 3 their pictures, and the first three
    /// data rows land in those slots.
    /// </summary>
    private void PreloadPrefab()
    {
        const int iCount = 51;
        for (int i = 0; i < iCount; i++)
        {
            var item = Instantiate(rankItem);
            item.InitInfo(i);
            if (i == 0)
            {
                item.gameObject.SetActive(false);
            }
            listRankItems.Add(item);
            InitRankItem(item.gameObject, i);
        }
    }

    /// <summary>
    /// 刷新Item
    /// </summary>
    private void UpdateItem(int iCurNum, int iOldNum, int iOther)
    {
        // With no tab selected, for example after ClosePanel, the rows are left as they are.
        if (iChoose == -1)
        {
            return;
        }

        int i = 0;
        // Row count comes from the list matching the tab: players below GasParam 4, clans at
        // exactly 6, PVP otherwise.
        int iCount = listCfgItem[iChoose].GasParam < 4 ? listInfos.Count : listPVP.Count;
        if (listCfgItem[iChoose].GasParam == 6)
            iCount = listClanInfos.Count;

        int iTotalItem = listRankItems.Count;
        // An empty list shows the tab's Note text and hides every pooled row after the spacer.
        if (iCount == 0)
        {
            noteTxt.text = listCfgItem[iChoose].Note;
            noteTxt.gameObject.SetActive(true);

            for (i = 1; i < iTotalItem; i++)
            {
                listRankItems[i].gameObject.SetActive(false);
            }
            return;
        }
        noteTxt.gameObject.SetActive(false);

        cfgInfo = listCfgItem[iChoose];

        // Once PreloadPrefab has filled the pool, this branch does the refresh and resets the list
        // container's local position to zero; the code below only builds rows when the pool is
        // empty.
        if (iTotalItem > 0)//每个玩家只加载一次,以后相同类型排行的数据通过刷新处理
        {
            ChangeItemInfo(iCount, iTotalItem, cfgInfo, iChoose != 2);
            rankParentObj.transform.localPosition = Vector3.zero;
            return;
        }

        // The spacer keeps its object but hides its UI, so data rows start at slot 1.
        var first = Instantiate(rankItem);
        first.UIObj.SetActive(false);
        listRankItems.Add(first);
        InitRankItem(first.gameObject, 0);

        i = 0;
        for (i = 0; i < iCount; i++)
        {
            var item = Instantiate(rankItem);
            if (listCfgItem[iChoose].GasParam < 4)
            {
                item.ShowInfo(listInfos[i].Index, listInfos[i].iPlayerID, listInfos[i].sName, listInfos[i].iLevel, listInfos[i].iOther, listInfos[i].iPhoto,
                    listInfos[i].iTitle, cfgInfo.Content, i, iChoose != 2);
            }
            else
            {
                item.ShowInfo(listPVP[i].m_Rank, listPVP[i].m_ID, listPVP[i].m_Name, listPVP[i].m_Lv, listPVP[i].m_Attack,
                    listPVP[i].m_HeadIcon, 0, cfgInfo.Content, i, iChoose != 2);
            }
            listRankItems.Add(item);
            InitRankItem(item.gameObject, i + 1);
        }
    }

    //排行榜英雄信息设置为排行榜子对象
    private void InitRankItem(GameObject ItemObj, int nIndex)
    {
        nIndex--;
        // SetParent keeps the world transform by default, so the scale is reset to one after the
        // row moves under the list.
        ItemObj.transform.SetParent(rankParentObj.transform);
        ItemObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 读取基本信息
    /// </summary>
    public void ReadBaseData(ByteBuffer data)
    {
        // Parses a rank reply, and the reads must follow the server's field order exactly.
        // Clearing the lists first makes each reply replace the last one instead of adding to it.
        Connecting.GetInst().ForceHide();
        listInfos.Clear();
        listPVP.Clear();
        listClanInfos.Clear();//氏族也可能需要刷新
        dic_PlayerArmyInfo.Clear();
        // The type arrives one-based, so 6 in the buffer becomes 5, the clan type.
        int iRankType = data.readInt() - 1;
        int iOther = 0;
        int iCompare = -1;
        int iOldIndex = 0;
        if (iRankType == 5)//5:氏族类型
        {
            selfClan.sOther = data.readUTF();
            // "-1" means no own-clan fields follow; otherwise rank, old rank, state id, clan name
            // and leader name are read in that order.
            if (!selfClan.sOther.Equals("-1"))
            {
                selfClan.Index = data.readInt(); ;                  // 第几名
                selfClan.iOld = data.readInt();                    // 之前第几名
                selfClan.StateId = data.readInt(); ;                 // 州Id
                selfClan.FamilayName = data.readUTF();          // 氏族名称
                selfClan.FamilayLeaderName = data.readUTF(); ;   // 族长名称
            }
        }
        else
        {
            // For other types, -1 here means the compare and old-index fields are absent, and
            // iCompare stays -1.
            iOther = data.readInt();        //当前与第一名差距或玩家伤害最高
            if (iOther != -1)
            {
                iCompare = data.readInt();      //是否比较<0:不比较>=0比较
                iOldIndex = data.readInt();     //变更前的Index
            }
        }

        // 1 selects the PVP layout, 2 the clan layout, and any other value the player layout
        // below.
        int iBaseCount = data.readInt();        //数据类型
        if (iBaseCount == 1)
        {
            ReadPVPData(data, iCompare, iOldIndex);
            ChangeTabState(iRankType);
            return;
        }
        else if (iBaseCount == 2)
        {
            // sOther is parsed as the own-clan value here, so it must be numeric text such as
            // "-1".
            ReadClanData(data, selfClan.Index, selfClan.iOld, int.Parse(selfClan.sOther));
            ChangeTabState(iRankType);
            return;
        }

        // Each player brings id, level, name, photo, title, value and rank, then a hero count and
        // an id for each hero; CreateHeroInfo is handed the buffer to read a hero's further fields
        // when the id is positive.
        int iCount = data.readInt();        //玩家数量
        if (iCount > 0)//初次进入
        {
            for (var i = 0; i < iCount; i++)
            {
                RItemInfo info = new RItemInfo();
                info.iPlayerID = data.readInt();    //玩家Id
                info.iLevel = data.readInt();       //等级
                info.sName = data.readUTF();        //名称
                info.iPhoto = data.readInt();       //头像
                info.iTitle = data.readInt();       //称号
                info.iOther = data.readInt();       //其他数据
                info.Index = data.readInt();        //排名

                info.m_DefendHeros = new int[5];
                info.m_DefendHeroInfos = new HeroInfo[5];
                int iIndex = data.readInt();
                for (int k = 0; k < iIndex; k++)
                {
                    int heroID = data.readInt();
                    if (heroID > 0)
                    {
                        HeroInfo info2 = HeroService.CreateHeroInfo(heroID, data, false, false);

                        //英雄信息拷入玩家信息
                        int iPositionID = k;
                        // Non-soldier heroes take slot 3, or 4 once 3 is used; soldiers take the
                        // first empty slot of 0 to 2. Soldier, soldier, other lands in slots 0, 1
                        // and 3.
                        if (info2.iType != (int)HerosType.HEROS_TYPE_SOLDIER)     //副将
                        {
                            if (info.m_DefendHeros[3] == 0)
                            {
                                iPositionID = 3;
                            }
                            else
                            {
                                iPositionID = 4;
                            }
                        }
                        else
                        {
                            for (int p = 0; p < 3; p++)
                            {
                                if (info.m_DefendHeros[p] == 0)
                                {
                                    iPositionID = p;
                                    break;
                                }
                            }
                        }

                        info.m_DefendHeroInfos[iPositionID] = info2;
                        info.m_DefendHeros[iPositionID] = heroID;
                    }
                }

                listInfos.Add(info);
            }
        }
        UpdateItem(iCompare, iOldIndex, iOther);

        ChangeTabState(iRankType);
    }

    /// <summary>
    /// 读取氏族数据
    /// </summary>
    private void ReadClanData(ByteBuffer data, int iNowindex, int iOldIndex, int iOther)
    {
        // Each clan brings rank, state id, clan name, leader name and a text value.
        int iCount = data.readInt();
        if (iCount > 0)//初次进入
        {
            for (var i = 0; i < iCount; i++)
            {
                RClanInfo info = new RClanInfo();
                info.Index = data.readInt();        //排名
                info.StateId = data.readInt();      //州Id
                info.FamilayName = data.readUTF();              //氏族名称
                //族长名字
                info.FamilayLeaderName = data.readUTF();
                info.sOther = data.readUTF();        //氏族主将

                listClanInfos.Add(info);
            }
        }

        UpdateItem(iNowindex, iOldIndex, iOther);
    }

    /// <summary>
    /// The struct arrives as a copy, so the filled values reach the caller only through the
    /// returned value; the arrays inside are shared references, so writes to their slots land in
    /// the caller's arrays too.
    /// </summary>
    private PVPBaseInfo HandlePVPRobot(PVPBaseInfo info)
    {
        ConfigRow payBaseRow = ConfigData.GetValue("PVPRobot_Common", info.m_ID.ToString());
        info.m_HeadIcon = int.Parse(payBaseRow.GetValue("RobotIcon"));
        info.m_TitleID = int.Parse(payBaseRow.GetValue("TitleId"));

        info.m_Lv = int.Parse(payBaseRow.GetValue("RobotLevel"));
        info.m_Attack = int.Parse(payBaseRow.GetValue("RobotPower"));
        info.m_RobQuality = int.Parse(payBaseRow.GetValue("Quality"));
        info.m_RobStarLevel = int.Parse(payBaseRow.GetValue("StarLevel"));

        info.m_RobATKDifficulty = float.Parse(payBaseRow.GetValue("ATKDifficulty"));
        info.m_RobDEFDifficulty = float.Parse(payBaseRow.GetValue("DEFDifficulty"));
        info.m_RobHPDifficulty = float.Parse(payBaseRow.GetValue("HPDifficulty"));
        for (int i = 0; i < 5; i++)
        {
            int iNPCID = int.Parse(payBaseRow.GetValue("RobotHero" + (i + 1)));
            // An empty slot (NPC id 0) stays empty, as the arena panel reads it.
            if (iNPCID == 0)
            {
                continue;
            }
            // Each robot NPC is mapped to its hero id, and the local hero info then takes the
            // robot's level, quality and star level.
            int iHeroID = int.Parse(ConfigData.GetValue("NPC_Common", iNPCID.ToString(), "HeroID"));
            info.m_DefendNPCs[i] = iNPCID;
            info.m_DefendHeros[i] = iHeroID;
            info.m_DefendHeroInfos[i] = HeroData.GetLocalHeroInfo(iHeroID, true);
            info.m_DefendHeroInfos[i].iLevel = info.m_Lv;
            info.m_DefendHeroInfos[i].iQuality = info.m_RobQuality;
            info.m_DefendHeroInfos[i].iStarLevel = info.m_RobStarLevel;
            info.m_DefendHeroInfos[i].sIconBgName = HeroData.QualityColor(info.m_RobQuality);
            info.m_DefendHeroInfos[i].sFrameTit = HeroData.FrameTit(info.m_RobQuality);
        }
        return info;
    }

    /// <summary>
    /// 读取PVP数据
    /// </summary>
    private void ReadPVPData(ByteBuffer data, int iNowindex, int iOldIndex)
    {
        // Each entry brings id, rank, win count, a robot flag where 1 means robot, and a name.
        // Robots are completed from config; real players add title, icon, level and power, a hero
        // list, batman level and count, and batman entries of six integers each.
        int iCount = data.readInt();
        Debug.Log(iCount);
        if (iCount > 0)
        {
            for (var i = 0; i < iCount; i++)
            {
                PVPBaseInfo info = new PVPBaseInfo();
                info.m_ID = data.readInt();         //玩家Id
                info.m_Rank = data.readInt();       //排名
                info.m_WinCount = data.readInt();   //胜率
                info.m_IsRobot = data.readInt() == 1 ? true : false;       //是否是机器人
                info.m_DefendHeros = new int[5];
                info.m_DefendNPCs = new int[5];
                info.m_DefendHeroInfos = new HeroInfo[5];
                info.m_BatmanDic = new Dictionary<int, BatmanInfo>();
                if (info.m_IsRobot)
                {
                    info.m_Name = data.readUTF();
                    info = HandlePVPRobot(info);//机器人数据处理
                }
                else
                {
                    info.m_Name = data.readUTF();        //名称
                    Debug.Log(info.m_Name);
                    info.m_TitleID = data.readInt();       //称号id
                    info.m_HeadIcon = data.readInt();   //头像ID
                    info.m_Lv = data.readInt();         //玩家等级
                    info.m_Attack = data.readInt();     //玩家战力
                    info.m_RobQuality = 0;      //阵容品质
                    info.m_RobStarLevel = 0;    //阵容品质
                    info.m_RobATKDifficulty = 0;//难度系数
                    info.m_RobDEFDifficulty = 0;//难度系数
                    info.m_RobHPDifficulty = 0; //难度系数


                    for (int k = 0; k < 5; k++)
                    {
                        info.m_DefendHeroInfos[k] = null;
                        info.m_DefendHeros[k] = 0;
                    }

                    int iIndex = data.readInt();
                    for (int k = 0; k < iIndex; k++)
                    {
                        int heroID = data.readInt();
                        if (heroID > 0)
                        {
                            HeroInfo info2 = HeroService.CreateHeroInfo(heroID, data, false, false);

                            //英雄信息拷入玩家信息
                            int iPositionID = k;
                            // Non-soldier heroes go to slot 3, or 4 if 3 is taken; soldiers keep
                            // their position k in the list.
                            if (info2.iType != (int)HerosType.HEROS_TYPE_SOLDIER)     //副将
                            {
                                if (info.m_DefendHeros[3] == 0)
                                {
                                    iPositionID = 3;
                                }
                                else
                                {
                                    iPositionID = 4;
                                }
                            }

                            info.m_DefendHeroInfos[iPositionID] = info2;
                            info.m_DefendHeros[iPositionID] = heroID;
                        }
                    }

                    info.m_BatmanLv = data.readInt();
                    info.m_BatmanNum = data.readInt();
                    iIndex = data.readInt();
                    for (int k = 0; k < iIndex; k++)
                    {
                        int batmanLv;
                        int iSocreATK;
                        int iSocreDEF;
                        int iSocreHP;
                        int iSocreSpeed;
                        int iSocreTotal;
                        batmanLv = data.readInt();
                        iSocreATK = data.readInt();
                        iSocreDEF = data.readInt();
                        iSocreHP = data.readInt();
                        iSocreSpeed = data.readInt();
                        iSocreTotal = data.readInt();
                    }
                }

                listPVP.Add(info);
            }
        }

        UpdateItem(iNowindex, iOldIndex, 0);
    }

    /// <summary>
    /// 打开排行榜说明
    /// </summary>
    private void ShowRule()
    {
        // Toggles the rule view; the text is built on the first open only, and the main view is
        // hidden while the rules show.
        isShow = !isShow;
        if (!isInit)
        {
            ShowDes();
            isInit = true;
        }
        baseObj.SetActive(!isShow);
        ruleCon.SetActive(isShow);
    }

    /// <summary>
    /// 关闭排行榜说明
    /// </summary>
    private void CloseRule(GameObject go)
    {
        // Resetting isShow makes the next ShowRule open the rules again instead of toggling them
        // shut.
        isShow = false;
        baseObj.SetActive(true);
        ruleCon.SetActive(false);
    }

    /// <summary>
    /// 排行榜玩法说明
    /// </summary>
    private void ShowDes()
    {
        // Reads rows by the keys "1" up to the row count and skips rows with an empty Note.
        // Numbers come from the key, so with notes only on rows 1 and 3 the text lists "1." and
        // "3.".
        string rule = string.Empty;
        for (int i = 1; i <= ConfigData.GetValue("Rank_Common").m_Data.Count; i++)
        {
            if (ConfigData.GetValue("Rank_Common", i.ToString(), "Note") != string.Empty)
            {
                rule += i + ". " + ConfigData.GetValue("Rank_Common", i.ToString(), "RankName") + ": " +
                        ConfigData.GetValue("Rank_Common", i.ToString(), "Note") + "\n";
            }
        }
        ruleDesTxt.text = rule;
    }
}
