using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战场副本入口 (镜中世界): one button per difficulty (type 1 简单, 2 精英, 3 奢侈). A click
/// asks the server whether that battlefield may be entered (C2S_ZHAN_CHANG_PAN_DUAN); the answer
/// (BattleService) comes to CanOpenBattle, which opens BattleNewPanel for the type or says no.
/// The chosen type stays in MainBattleNewPanel.type for the battle panels.
/// </summary>
public class MainBattleNewPanel : MonoBehaviour
{
    /// <summary>
    /// 当前选择的战场难度 (1..3)
    /// </summary>
    public static int type = 1;

    /// <summary>
    /// Button i opens difficulty i + 1.
    /// </summary>
    public Button[] m_TypeBtns;
    public Button m_BackBtn;

    private static MainBattleNewPanel m_Inst;
    private int m_iAskType;

    public static MainBattleNewPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        for (int i = 0; i < m_TypeBtns.Length; i++)
        {
            EventTriggerListener.Get(m_TypeBtns[i].gameObject).parameter = i + 1;
            EventTriggerListener.Get(m_TypeBtns[i].gameObject).onClick = OnTypeBtn;
        }
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (m_Inst == this)
        {
            m_Inst = null;
        }
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
    }

    void OnTypeBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        m_iAskType = (int)EventTriggerListener.Get(go).parameter;
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ZHAN_CHANG_PAN_DUAN, new ArrayList { RoleData.m_iRoleId, m_iAskType });
    }

    /// <summary>
    /// 战场判断的结果
    /// </summary>
    public void CanOpenBattle(bool bOpen)
    {
        if (!bOpen)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("30120"), null, 2);
            return;
        }
        type = m_iAskType;
        SceneInit.m_iBattleType = 3;
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
        BattleNewPanel.GetInst().ShowInfo(type);
    }

    void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }
}
