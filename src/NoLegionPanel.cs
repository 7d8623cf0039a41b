/*
 * Runs the panel for a player without a legion, with three tabs: a list of legions to join, a
 * creation form and a lookup by legion id. Awake registers the singleton, hides the panel, wires
 * every button and fills the icon picker from the hero-title table. ShowPanel rebuilds the legion
 * list and resets the tab, join type, minimum level and icon. The creation form keeps its choices
 * in m_bFoundType, m_iFoundJoinValue and m_iFoundIncon, which OnFoundBtn sends after checking the
 * name. The lookup sends a request and expects an outside caller to report back through
 * ShowFindResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;

public class NoLegionPanel : MonoBehaviour
{
    public Image MainPanel;
    public Text m_DesTxt;
    public GameObject m_BackBtn;
    public GameObject m_ExitBtn;

    public Image[] m_BtnArr;
    public Text[] m_BtnTxtArr;
    public GameObject[] m_PanelArr;

    public UGUIList m_UListJoin;
    public Text[] m_DesTxtArr;
    //创建界面
    public Image m_FoundIconImg;
    public Button m_FoundReIconBtn;
    public Text m_FoundReIconBtnTxt;
    public Text m_FoundJoinTypeTxt;
    /// <summary>
    /// Both toggle buttons flip the same join-type flag.
    /// </summary>
    public GameObject[] m_ChangeTypeBtnArr = new GameObject[2];
    public Text m_FoundJoinLvTxt;
    /// <summary>
    /// Element 0 lowers and element 1 raises the minimum-level index.
    /// </summary>
    public GameObject[] m_ChangeJoinLvBtnArr = new GameObject[2];
    public Text m_FoundNeedMoneyTxt;
    public InputField m_FoundInputName;
    public Text m_PlaceholderTxt1;
    public Button m_FoundBtn;
    public Text m_FundBtnTxt;
    /// <summary>
    /// Holds a position in m_IconList, not a title key; ShowPanel resets it to 0.
    /// </summary>
    public int m_iFoundIncon = 1;
    public GameObject m_SelectIconCon;
    public UGUIList m_UListIcon;
    public List<LegionIconItem> m_IconList = new List<LegionIconItem>();
    public bool m_bFoundType;
    /// <summary>
    /// Minimum level sent with the create request, always one of m_LvArr's values.
    /// </summary>
    public int m_iFoundJoinValue;
    /// <summary>
    /// Ten steps, matching the 0 to 9 bounds in ChangeJoinLv.
    /// </summary>
    private int[] m_LvArr = new int[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90 };

    //查找界面
    public Button m_FindBtn;
    public Text m_FindBtnTxt;
    public LegionInfoItem m_InfoItem;
    public Text m_FindDesTxt;
    public Text m_LegionIdTxt;
    public Text m_PlaceholderTxt2;
    public GameObject m_NoFindTips;
    public Text m_NoFindTipsTxt;
    public InputField m_InputId;
    public Button m_RechargeBtn;



    /// <summary>
    /// Index into m_LvArr that the step buttons move from.
    /// </summary>
    private int m_JoinLvIndex = 0;
    private static NoLegionPanel _inst;

    public static NoLegionPanel f_instance
    {
        get { return _inst; }
    }

    void Awake()
    {
        // The singleton is set in Awake, which runs even though the object is hidden straight
        // afterwards.
        _inst = this;
        this.gameObject.SetActive(false);
        m_FoundNeedMoneyTxt.text = ConfigData.GetValue("InitValues_Common", "CREATELEGION_COST", "Value");
        EventTriggerListener.Get(m_BackBtn).onClick = OnBack;
        EventTriggerListener.Get(m_ExitBtn).onClick = OnExit;
       
        m_FindBtn.onClick.AddListener(OnFindBtn);
      

        m_FoundBtn.onClick.AddListener(OnFoundBtn);
        m_FoundReIconBtn.onClick.AddListener(OnReIconBtn);
        m_RechargeBtn.onClick.AddListener(OnRechargeBtn);

        EventTriggerListener listener;
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            listener = EventTriggerListener.Get(m_BtnArr[i].gameObject);
            // The tab index is stored on the listener, and OnSelectBtn casts it back to int.
            listener.parameter = i;
            listener.onClick = OnSelectBtn;
        }

        // The loop count is fixed at 2, so each of these arrays needs two entries.
        for (int i = 0; i < 2; i++)
        {
            listener = EventTriggerListener.Get(m_ChangeTypeBtnArr[i]);
            listener.onClick = OnChangeTypeBtn;
        }

        for (int i = 0; i < 2; i++)
        {
            listener = EventTriggerListener.Get(m_ChangeJoinLvBtnArr[i].gameObject);
            listener.parameter = i;
            listener.onClick = OnChangeJoinLvBtn;
        }

        ConfigTable table = HeroData.GetHeroTitleDic();
        LegionIconItem item;

        int iIndex = 0;
        foreach (KeyValuePair<string, ConfigRow> pair in table.m_Data)
        {
            // Every table key must parse as an int, or Awake throws.
            int iTitleID = int.Parse(pair.Key);
            item = m_UListIcon.Append().GetComponent<LegionIconItem>();
            item.m_IconImg.sprite = CSLoadAtlas.f_instance.LoadSprite(pair.Value.GetValue("SpriteName"));
            // Positions count from 0 in the order the table enumerates, so m_IconList[i].m_iIndex
            // equals i, which ChangeIcon depends on.
            item.m_iIndex = iIndex;
            m_IconList.Add(item);
            iIndex++;
        }

        m_DesTxt.text = ConfigData.GetStaticText("80025");
        // Indexes 0 to 2 here and 0 to 4 below mean the text arrays need at least that many
        // elements.
        m_BtnTxtArr[0].text = ConfigData.GetStaticText("80169");
        m_BtnTxtArr[1].text = ConfigData.GetStaticText("80170");
        m_BtnTxtArr[2].text = ConfigData.GetStaticText("80171");
        m_DesTxtArr[0].text = ConfigData.GetStaticText("80142");
        m_DesTxtArr[1].text = ConfigData.GetStaticText("80008");
        m_DesTxtArr[2].text = ConfigData.GetStaticText("80009");
        m_DesTxtArr[3].text = ConfigData.GetStaticText("80010");
        m_DesTxtArr[4].text = ConfigData.GetStaticText("80011");
        m_FoundReIconBtnTxt.text = ConfigData.GetStaticText("80143");
        m_PlaceholderTxt1.text = ConfigData.GetStaticText("80172");
        m_FundBtnTxt.text = ConfigData.GetStaticText("80174");
        m_FindDesTxt.text = ConfigData.GetStaticText("80001");
        m_LegionIdTxt.text = ConfigData.GetStaticText("80184");
        m_FindBtnTxt.text = ConfigData.GetStaticText("80185");
        m_PlaceholderTxt2.text = ConfigData.GetStaticText("80186");
        m_NoFindTipsTxt.text = ConfigData.GetStaticText("80003");
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");

    }

    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
        // The list is rebuilt before the resets, and ChangeIcon(0) needs at least one icon.
        RefreshPanel();
        ChangeType(0);
        ChangeJoinType(false);
        ChangeJoinLv(0);
        ChangeIcon(0);
    }

    /// <summary>
    /// Highlights the chosen tab's button and shows only its panel; the arrays are matched by
    /// index.
    /// </summary>
    private void ChangeType(int iType)
    {
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            m_BtnArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite((iType == i) ? "BattleUI/tongyonganniu04" : "common/tongyonganniu01");
            m_PanelArr[i].SetActive(iType == i);
        }
    }

    private void OnSelectBtn(GameObject obj)
    {
        int iType = (int)EventTriggerListener.Get(obj).parameter;
        AudioHelper.GetInst().PlayEffect(18);
        for (int i = 0; i < m_BtnArr.Length; i++)
        {
            m_BtnArr[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite((iType == i) ? "BattleUI/tongyonganniu04" : "common/tongyonganniu01");
            m_PanelArr[i].SetActive(iType == i);
        }
        // Switching tabs also clears any half-typed legion name.
        m_FoundInputName.text = string.Empty;
    }

    private void RefreshPanel()
    {
        // Clears the old rows so items are not appended again each time the panel opens.
        m_UListJoin.Clear();
        LegionInfoItem item;
        for (int i = 0; i < LegionData.m_LegionList.Count; i++)
        {
            item = m_UListJoin.Append().GetComponent<LegionInfoItem>();
            item.Info = LegionData.m_LegionList[i];
        }
    }

    public void OnBack(GameObject obj)
    {
        this.gameObject.SetActive(false);
        // A null argument marks a call from code, so the click sound is skipped.
        if (obj != null)
        {
            AudioHelper.GetInst().PlayEffect(9);
        }
        CSUISkipMgr.f_instance.ToLastUIState();
        // The lookup id is cleared so the tab opens empty next time.
        m_InputId.text = string.Empty;
    }

    public void OnExit(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
    }

    private void OnFindBtn()
    {
        if (m_InputId.text == string.Empty)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80175"));
            return;
        }
        // The flag is reset before each lookup request.
        LegionData.m_bByPlayerIdResult = false;
        // Payload is the role id followed by the typed legion id.
        ArrayList arrayList = new ArrayList() { (System.Int32)RoleData.m_iRoleId, (System.Int32)int.Parse(m_InputId.text) };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_GETLEGIONBYLEGIONID, arrayList); //查找军团
    }

    public void ShowFindResult(bool bFind, LegionInfo info = null)
    {
        if (bFind)
        {
            m_InfoItem.Info = info;
            m_InfoItem.gameObject.SetActive(true);
            m_FindDesTxt.gameObject.SetActive(false);
        }
        else
        {
            m_NoFindTips.SetActive(true);
            // Invoke finds CloseTipsCon by name, so renaming that method stops the message from
            // closing after 1.5 seconds.
            Invoke("CloseTipsCon", 1.5f);
            m_FindDesTxt.gameObject.SetActive(false);
        }
    }

    public void ShowTipsCon(string sTips)
    {
        m_NoFindTips.SetActive(true);
    }

    public void CloseTipsCon()
    {
        m_NoFindTips.SetActive(false);
        // Closing the message brings the description text back.
        m_FindDesTxt.gameObject.SetActive(true);
    }

    private void OnChangeTypeBtn(GameObject obj)
    {
        // Flips the current value and then routes through ChangeJoinType so the label changes with
        // it.
        m_bFoundType = !m_bFoundType;
        ChangeJoinType(m_bFoundType);
    }

    private void ChangeJoinType(bool bType)
    {
        m_bFoundType = bType;
        m_FoundJoinTypeTxt.text = ConfigData.GetStaticText(m_bFoundType ? "80138" : "80139");
    }

    private void OnChangeJoinLvBtn(GameObject obj)
    {
        int iIndex = (int)EventTriggerListener.Get(obj).parameter;
        // Out-of-range steps are passed on as they are and rejected by ChangeJoinLv.
        ChangeJoinLv(iIndex == 0 ? m_JoinLvIndex - 1 : m_JoinLvIndex + 1);
    }

    private void ChangeJoinLv(int iIndex)
    {
        // Indexes outside 0 to 9 are ignored, so the value stops at the ends: at index 0, pressing
        // down asks for -1 and nothing changes; index 3 gives 30 plus the level suffix.
        if (iIndex >= 0 && iIndex <= 9)
        {
            m_JoinLvIndex = iIndex;
            m_iFoundJoinValue = m_LvArr[iIndex];
            m_FoundJoinLvTxt.text = m_LvArr[iIndex].ToString() + ConfigData.GetStaticText("80173");
        }
    }

    private void OnReIconBtn()
    {
        m_SelectIconCon.SetActive(true);
    }

    public void ChangeIcon(int iIndex)
    {
        // Marks only the icon whose m_iIndex matches and copies its sprite into the preview.
        m_iFoundIncon = iIndex;
        for (int i = 0; i < m_IconList.Count; i++)
        {
            m_IconList[i].m_UseImg.gameObject.SetActive(m_IconList[i].m_iIndex == iIndex);
        }
        m_FoundIconImg.sprite = m_IconList[iIndex].m_IconImg.sprite;
    }

    public void OnRechargeBtn()
    {
        // The UI state is saved before the diamond purchase panel opens.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        BuyDiamond.GetInst().ShowPanel(null, 0);
    }

    private void OnFoundBtn()
    {
        AudioHelper.GetInst().PlayEffect(109);
        // The checks run in order: weighted length, empty, space, then filtered words; the first
        // one that fails shows its message and stops.
        if (GetStringLenth(m_FoundInputName.text) > 16)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80176"));
            return;
        }

        if (m_FoundInputName.text == string.Empty)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80177"));
            return;
        }
        // Only the ASCII space is checked here.
        if (m_FoundInputName.text.IndexOf(" ") > -1)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80178"));
            return;
        }

        if (CheckFilter(m_FoundInputName.text))
        {
            // Payload order is role id, name, icon position, join-type flag, minimum level, then
            // an empty string.
            ArrayList arrayList = new ArrayList() { (System.Int32)RoleData.m_iRoleId, (System.String)m_FoundInputName.text, (System.Int32)m_iFoundIncon, (System.Boolean)m_bFoundType, (System.Int32)m_iFoundJoinValue, (System.String)string.Empty };
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_ADDLEGION, arrayList); //创建军团
        }
        else 
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80179"));
        }
    }

    /// <summary>
    /// 敏感字过滤
    /// </summary>
    public bool CheckFilter(string msg)
    {
        // Returns false as soon as any filter entry appears inside the text; the match is a
        // case-sensitive substring test.
        foreach (KeyValuePair<string, ConfigRow> pair in ConfigData.GetValue("Lan_MsgFilter_Client").m_Data)
        {
            string sFilter = pair.Value.GetValue("Filter");
            if (msg.Contains(sFilter))
                return false;
        }
        return true;
    }

    //获取字符串长度
    public int GetStringLenth(string str)
    {     
        int count = 0;

        for (int i = 0; i < str.Length; i++)
        {
            // Characters strictly between 0x4E00 and 0x9FA5 count as 2 and all others as 1. Eight
            // such characters give 16 and pass the limit; nine give 18 and fail, as do 17 Latin
            // letters.
            if (str[i] > 0x4e00 && str[i] < 0x9fa5)
                count += 2;
            else
                count += 1;
        }
        return count;
    }
}
