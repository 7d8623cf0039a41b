/*
 * Shows a capital battle entry for one zone and starts the battle while entry attempts remain.
 * ShowInfo opens the panel, raises the resource bar depth, stores the zone id and loads costs and
 * limits through ShowDes. OnItemClick later compares that limit with RoleData.m_iCapitalCount and,
 * if any attempts remain, sets battle type 2 and opens PassBattlePanel for the zone.
 */
using UnityEngine;

public class CapitalPanel : MonoBehaviour
{
    public GameObject m_PanelCon;
    PanelTween m_pt;
    public GameObject[] m_ClickItemCon;

    public static CapitalPanel inst;
    public static CapitalPanel GetInst()
    {
        return inst;
    }

    void OnDestroy()
    {
        inst = null;
    }

    void Awake()
    {
        inst = this;
        m_pt = new PanelTween(m_PanelCon);
        gameObject.SetActive(false);
    }

    void Start()
    {
        ShowLabel();
    }

    void ShowLabel()
    {

    }

    ConfigRow m_PassInfoCfg = null;
    ConfigRow m_AreaInfoCfg = null;

    public int m_iZoneId;
    int m_totalNum;
    int m_iStrengthCost;

    void OnItemClick(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // m_totalNum is loaded only by ShowDes, so before ShowInfo runs it is 0 and every click is
        // refused.
        if (m_totalNum - RoleData.m_iCapitalCount <= 0)
        {
            string strStaticTxt = ConfigData.GetStaticText("30114");
            MsgBoxPanel.GetInst().ShowInfo(strStaticTxt, null, MsgBoxPanel.MsgBoxStyle.MsgBoxStyle_OK, 100, null, string.Empty, string.Empty, true, "white", LableType.LABELTYPE_CHALLENGE_REPROT);
            return;
        }
        
        SceneInit.m_iBattleType = 2;
        PassBattlePanel.GetInst().ShowInfo(m_iZoneId, SceneInit.m_SourceType, null, false);
        PlayerMoneyInfo.f_instance.IsShow(true);
    }
    public void RefreshFun()
    {
        
    }

    public void ShowInfo(int iZoneId)
    {
        
        gameObject.SetActive(true);
        MainScenePanel.GetInst().SetResouceDepth(DepthType.DEPTH_BATTLE_CAPITAL, true, 0);
        m_iZoneId = iZoneId;

        ShowDes();

        int iZoneCount = 0;
        CapitalInfo capInfo = ZoneData.GetCapitalInfo(m_iZoneId);
        if (capInfo == null)
        {
            return;
        }
        for (iZoneCount = 0; iZoneCount < capInfo.iSourceIDArr.Count; iZoneCount++)
        {
            
        }
    }

    void ShowDes()
    {
        // The output row key is the zone id plus one, so zone 3 reads row 4, while the area row
        // uses the zone id itself. The strength cost is CostStrength plus EnterCost.
        m_PassInfoCfg = ConfigData.GetValue("OutputGame_Common", (m_iZoneId + 1).ToString());
        m_iStrengthCost = int.Parse(m_PassInfoCfg.GetValue("CostStrength")) + int.Parse(m_PassInfoCfg.GetValue("EnterCost"));
        m_totalNum = int.Parse(ConfigData.GetValue("InitValues_Common", "CAPITAL_COUNT", "Value"));
        m_AreaInfoCfg = ConfigData.GetValue("State_Common", m_iZoneId.ToString());
        string strChaperName = m_AreaInfoCfg.GetValue("ChaperName");
    }

    public void OnCloseFun(GameObject obj)
    {
    }

    public void DoClosePanel()
    {
        
        gameObject.SetActive(false);
        MainScenePanel.GetInst().SetResouceDepth(0, false, DepthType.DEPTH_BATTLE_CAPITAL);
    }
}
