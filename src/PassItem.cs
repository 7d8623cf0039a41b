/*
 * Shows a stage node on the battle map. ShowInfo picks the config table from
 * SceneInit.m_iBattleType: 0 uses City_Common and any other value uses EliteBattle_Common. It then
 * sets the effect, star icons and sign sprite from that row and from the player's ChaperInfo
 * record for the stage. OnClickFun reads the same fields to either open PassBattlePanel or name
 * the stage that must be cleared first, so ShowInfo must run before any click. ShowDriect, with
 * GetSmallPosX and GetPosX, computes label offsets from stage type, battle type and name length.
 */
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine.UI;
using UnityEngine;
using Assets.Code.UI.Common;
using Assets.Code.Load;

public class PassItem : MonoBehaviour
{
    public Image[] m_StarCon;
    public Image m_PassSign;
    public GameObject m_PassCon;
    public Transform m_EffectCon;
    private GameObject m_Effect;
    private int m_PassId;
    private int m_ZoneId;
    /// <summary>
    /// Config row of the current stage in m_DicName, stored by ShowInfo.
    /// </summary>
    private ConfigRow m_BattleInfoCfg;
    /// <summary>
    /// The player's progress record for this stage; null means the stage is not open yet.
    /// </summary>
    private ChaperInfo m_chaperInfo;
    public int m_StarNum = 1;
    public int m_PassType = 1;
    /// <summary>
    /// Character count of the stage name; GetSmallPosX treats 2 as short and any other length as
    /// long.
    /// </summary>
    public int m_NameCount = 2;
    /// <summary>
    /// Table used by all lookups; ShowInfo switches it by battle type.
    /// </summary>
    private string m_DicName = "City_Common";

    void Awake()
    {
        EventTriggerListener.Get(gameObject).onClick = OnClickFun;
    }

    /// <summary>
    /// Runs one second after a click and sets the shared flag back to true.
    /// </summary>
    private void ChangePassState()
    {
        BaseData.m_bPassItemState = true;
        CancelInvoke("ChangePassState");
    }

    private void OnClickFun(GameObject Obj)
    {
        // Clears the shared flag for one second after each click; ChangePassState restores it.
        BaseData.m_bPassItemState = false;
        Invoke("ChangePassState", 1);

        AudioHelper.GetInst().PlayEffect(20);
        int preId = 0;
        string tip;
        if (SceneInit.m_iBattleType == 0)
        {

            // In normal mode, a small stage (type 1) with any stars is finished and cannot be
            // opened again.
            if (m_PassType == 1 && m_chaperInfo != null && m_chaperInfo.iStar != 0)
            {
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80299"), null, 2);
                return;
            }
            // No record means the stage is locked. The tip names the stage from PrePassId, or
            // searches the linked zone when PrePassId is negative.
            if (m_chaperInfo == null)
            {
                preId = int.Parse(ConfigData.GetValue(m_DicName, m_PassId.ToString(), "PrePassId"));
                if (preId > -1)
                {
                    tip = string.Format(ConfigData.GetStaticText("30107"), ConfigData.GetValue(m_DicName, preId.ToString(), "PassName"));
                    MsgBoxPanel.GetInst().ShowInfo(tip, null, 1);
                    return;
                }
                else
                {
                    List<int> List = new List<int>();
                    // Collects stages whose ZoneId is over 1000 and equals this zone minus 1000;
                    // for example, m_ZoneId 2005 matches rows with ZoneId 1005.
                    foreach (KeyValuePair<string, ConfigRow> kvp in ConfigData.GetValue(m_DicName).m_Data)
                    {
                        int zoneid = int.Parse(kvp.Value.GetValue("ZoneId"));
                        if (zoneid > 1000)
                        {
                            if (zoneid == (m_ZoneId - 1000))
                            {
                                List.Add(int.Parse(kvp.Key));
                            }
                        }
                    }
                    // With no match a fixed text is shown; otherwise the last collected key, in
                    // the table's enumeration order, names the stage to clear.
                    if (List.Count == 0)
                    {
                        tip = string.Format(ConfigData.GetStaticText("80031"));
                    }
                    else
                    {
                        tip = string.Format(ConfigData.GetStaticText("30107"), ConfigData.GetValue(m_DicName, List[List.Count - 1].ToString(), "PassName"));
                    }
                    MsgBoxPanel.GetInst().ShowInfo(tip, null, 1);
                    return;
                }
            }
            // To open the stage: save UI state, hide PassInfoPanel and record it as closed with
            // CSUISkipMgr, then show PassBattlePanel and the money bar.
            CSUISkipMgr.f_instance.BeginSaveUIState();
            PassInfoPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().gameObject);
            // Stages 1001 to 1003 also lock the pass item guide on PassInfoPanel.
            if (m_PassId == 1001 || m_PassId == 1002 ||m_PassId == 1003)
            {
                PassInfoPanel.GetInst().LockPassItemGuide();
            }
            PassBattlePanel.GetInst().ShowInfo(m_ZoneId, m_PassId, m_chaperInfo, true);
            PlayerMoneyInfo.f_instance.IsShow(true);
        }
        else if (SceneInit.m_iBattleType == 1)
        {
            // Elite mode first requires the same stage id to be cleared in normal mode (battle
            // type 0) with at least one star.
            ChaperInfo preChaperInfo = BattleData.GetChaperInfo(m_PassId, 0);
            preId = int.Parse(ConfigData.GetValue(m_DicName, m_PassId.ToString(), "PrePassId"));

            if (preChaperInfo != null && preChaperInfo.iStar > 0)
            {
                // Together, the first two branches open the battle panel whenever this elite stage
                // has a record, whatever PrePassId holds.
                if (preId < 0 && m_chaperInfo != null)
                {
                    CSUISkipMgr.f_instance.BeginSaveUIState();
                    PassInfoPanel.GetInst().gameObject.SetActive(false);
                    CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().gameObject); 
                    PassBattlePanel.GetInst().ShowInfo(m_ZoneId, m_PassId, m_chaperInfo, true);
                    PlayerMoneyInfo.f_instance.IsShow(true);
                }
                else if (m_chaperInfo != null)
                {
                    CSUISkipMgr.f_instance.BeginSaveUIState();
                    PassInfoPanel.GetInst().gameObject.SetActive(false);
                    CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().gameObject);
                    PassBattlePanel.GetInst().ShowInfo(m_ZoneId, m_PassId, m_chaperInfo, true);
                    PlayerMoneyInfo.f_instance.IsShow(true);
                }
                else if (preId > -1)
                {
                    tip = string.Format(ConfigData.GetStaticText("30107"), ConfigData.GetValue(m_DicName, preId.ToString(), "PassName"));
                    MsgBoxPanel.GetInst().ShowInfo(tip, null, 1);
                    return;
                }
                else
                {
                    // Runs the same zone search as normal mode, against the elite table.
                    List<int> List = new List<int>();
                    foreach (KeyValuePair<string, ConfigRow> kvp in ConfigData.GetValue(m_DicName).m_Data)
                    {
                        int zoneid = int.Parse(kvp.Value.GetValue("ZoneId"));
                        if (zoneid > 1000)
                        {
                            if (zoneid == (m_ZoneId - 1000))
                            {
                                List.Add(int.Parse(kvp.Key));
                            }
                        }
                    }
                    if (List.Count == 0)
                    {
                        //error
                        tip = string.Format(ConfigData.GetStaticText
                           ("80031"));
                    }
                    else
                    {
                        tip = string.Format(ConfigData.GetStaticText("30107"), ConfigData.GetValue(m_DicName, List[List.Count - 1].ToString(), "PassName"));
                    }
                    MsgBoxPanel.GetInst().ShowInfo(tip, null, 1);
                    return;
                }
            }
            else
            {
                // When the normal stage has no stars, the message names it from City_Common, even
                // though m_DicName is the elite table here.
                tip = string.Format(ConfigData.GetStaticText
                   ("30084"), ConfigData.GetValue("City_Common", m_PassId.ToString(), "PassName"));
                MsgBoxPanel.GetInst().ShowInfo(tip, null, 1);
            }
        }
        else
        {
            // Any other battle type only shows a fixed message.
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30125"), null, 1);
        }
    }

    public void ShowInfo(int iPassId)
    {
        // Hides all stars first, so a reused node does not keep stars from its previous stage.
        MaskStar();

        if (SceneInit.m_iBattleType == 0)
        {
            m_DicName = "City_Common";
        }
        else
        {
            m_DicName = "EliteBattle_Common";
        }

        m_PassId = iPassId;
        bool hasOpen = false;

        // Destroys the previous stage's effect, so repeated ShowInfo calls do not stack effects.
        if (m_Effect != null)
        {
            Destroy(m_Effect.gameObject);
            m_Effect = null;
        }

        // Only rows with a non-empty EffectPath get an effect, placed under m_EffectCon at unit
        // scale and zero local position.
        if (ConfigData.GetValue(m_DicName,iPassId.ToString(), "EffectPath") != string.Empty)
        {
            m_Effect = CSPrefabMgr.f_instance.CreateGameObject(ConfigData.GetValue(m_DicName, iPassId.ToString(), "EffectPath"));
            m_Effect.transform.SetParent(m_EffectCon);

            m_Effect.transform.localScale = Vector3.one;
            m_Effect.transform.localPosition = Vector3.zero;
        }

        m_BattleInfoCfg = ConfigData.GetValue(m_DicName, iPassId.ToString());
        m_PassType = int.Parse(m_BattleInfoCfg.GetValue("PassType"));

        m_ZoneId = int.Parse(m_BattleInfoCfg.GetValue("ZoneId"));
        // The record is looked up under the current battle type.
        m_chaperInfo = BattleData.GetChaperInfo(iPassId, SceneInit.m_iBattleType);

        // Small stages (type 1) hide the star container. Other stages show the first iMaxStar
        // stars, or none when there is no record.
        if (m_PassType == 1)
        {
            m_PassCon.SetActive(false);
        }
        else
        {
            m_PassCon.SetActive(true);

            for (int i = 0; i < m_StarCon.Length; i++)
            {
                if (m_chaperInfo != null)
                {
                    if (i < m_chaperInfo.iMaxStar)
                    {
                        m_StarCon[i].gameObject.SetActive(true);
                    }
                }
            }
        }

        if (m_chaperInfo != null)
        {
            hasOpen = true;
            // m_StarNum changes only when a record exists, so otherwise it keeps the value from an
            // earlier stage.
            m_StarNum = m_chaperInfo.iMaxStar;
        }

        m_NameCount = m_BattleInfoCfg.GetValue("PassName").Length;

        // In normal mode, type 1 uses the small sign and other types the big one; elite mode
        // always uses the big sign. Each sign is lit when a record exists.
        if (SceneInit.m_iBattleType == 0)
        {
            if (m_PassType == 1)
            {
                m_PassSign.sprite = CSLoadAtlas.f_instance.LoadSprite(hasOpen ? "BattleUI/xiaoguanqiao_liang" : "BattleUI/xiaoguanqiao_hui");
                if (m_chaperInfo != null && m_chaperInfo.iStar > 0)
                {
                    m_PassSign.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xiaoguanqiao_liang");
                }
            }
            else
            {
                m_PassSign.sprite = CSLoadAtlas.f_instance.LoadSprite(hasOpen ? "BattleUI/daguanqia_liang" : "BattleUI/daguanqia_hui");
            }
        }
        else
        {
            m_PassSign.sprite = CSLoadAtlas.f_instance.LoadSprite(hasOpen ? "BattleUI/daguanqia_liang" : "BattleUI/daguanqia_hui");
        }
    }
    
    /// <summary>
    /// With false, hides every star; with true, shows the first iMaxStar stars when a record exists
    /// and leaves the rest unchanged.
    /// </summary>
    public void MaskStar(bool bState = false)
    {
        for (int i = 0; i < m_StarCon.Length;i++ )
        {
            if (!bState)
            {
                m_StarCon[i].gameObject.SetActive(false);
            }
            else
            {
                if (m_chaperInfo != null)
                {
                    if (i < m_chaperInfo.iMaxStar)
                    {
                        m_StarCon[i].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 1 top, 2 bottom, 3 left 4 right
    /// </summary>
    /// <param name="nType"></param>
    private void ShowDriect(int nPassType, int nType)
    {
        // Sets tPos for small stages (type 1) and sPos for other stages, by direction 1 to 4; any
        // other direction leaves both at zero.
        Vector3 tPos = Vector3.zero;
        Vector3 sPos = Vector3.zero;
        if (nPassType == 1)
        {
            if (nType == 1)
            {
                tPos = new Vector3(0, 60, 0);
            }
            else if (nType == 2)
            {
                tPos = new Vector3(0, 5, 0);
            }
            else if (nType == 3)
            {
                tPos = new Vector3(GetSmallPosX(nType), 13, 0);
            }
            else if (nType == 4)
            {
                tPos = new Vector3(GetSmallPosX(nType), 13, 0);
            }
        }
        else
        {
            if (SceneInit.m_iBattleType == 0)
            {
                if (nType == 1)
                {
                    sPos = new Vector3(-10, 63, 0);
                }
                else if (nType == 2)
                {
                    sPos = new Vector3(-10, -25, 0);
                }
                else if (nType == 3)
                {
                    sPos = new Vector3(GetPosX(0, nType), 5, 0);
                }
                else if (nType == 4)
                {
                    sPos = new Vector3(GetPosX(0, nType), 5, 0);
                }
            }
            else
            {
                if (nType == 1)
                {
                    sPos = new Vector3(-20, 105, 0);
                }
                else if (nType == 2)
                {
                    sPos = new Vector3(-10, -25, 0);
                }
                else if (nType == 3)
                {
                    sPos = new Vector3(GetPosX(1, nType), 20, 0);
                }
                else if (nType == 4)
                {
                    sPos = new Vector3(GetPosX(1, nType), 20, 0);
                }
            }
        }
    }

    /// <summary>
    /// Left (3) and right (4) x offsets for small stages, wider when the name is not 2 characters:
    /// -40 or -55 on the left, 45 or 57 on the right. Any other direction gets 40.
    /// </summary>
    private float GetSmallPosX(int nType)
    {
        float x = 40;
        if (nType == 3)
        {
            if (m_NameCount == 2)
            {
                x = -40;
            }
            else
            {
                x = -55;
            }
        }
        else if (nType == 4)
        {
            if (m_NameCount == 2)
            {
                x = 45;
            }
            else
            {
                x = 57;
            }
        }

        return x;
    }

    /// <summary>
    /// Left and right x offsets for big stages by battle type: normal gives -90 left and 75 right,
    /// elite gives -114 and 72. Any other direction gets 40.
    /// </summary>
    private float GetPosX(int nBattleType, int nType)
    {
        float x = 40;
        if (nType == 3)
        {
            if (nBattleType == 0)
            {
                x = -90;
            }
            else
            {
                x = -114;
            }
        }
        else if (nType == 4)
        {
            if (nBattleType == 0)
            {
                x = 75;
            }
            else
            {
                x = 72;
            }
        }

        return x;
    }
}
