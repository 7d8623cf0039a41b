/*
 * Shows the one reminded quest on the main screen as coloured text with start or finish effects,
 * and turns a click into opening the quest panel on that quest. QuestPanel.UpdateRemindQuest
 * pushes the id, text and finished flag through SetInfo, where id 0 hides the panel. ShowPanel
 * only shows it when lock 5 reports a value above 0, and does nothing while no quest is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using GameLogic.Load;
using System.Text.RegularExpressions;

public class QuestRemindPanel : MonoBehaviour
{
    public Text m_TextLb;
    public GameObject m_Title;
    public GameObject m_BG;
    public GameObject m_FXStart;
    public GameObject m_FXFinish;

    GameObject m_goUILayerA;

    /// <summary>
    /// Current reminded quest id; 0 means none.
    /// </summary>
    int m_QuestId;
    string m_NumColor = "ff0000";
    string StartColor = "00ff00";
    string FinishColor = "ffed00";

    Regex m_Regex = new Regex("([0-9]+)");

    public static QuestRemindPanel m_Inst;
    public static QuestRemindPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
        m_Title.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("MainLineUI/mubiao");
    }

    void Start()
    {
        EventTriggerListener.Get(m_BG).onClick = OnQuest;
        // The main-screen layer that SetInfo checks before showing this panel.
        m_goUILayerA = GameObject.Find("UILayerA");
    }

    /// <summary>
    /// Returns at once when no quest is set; otherwise shows or hides and records the change in the
    /// UI history, or just hides when lock 5 is not above 0.
    /// </summary>
    public void ShowPanel(bool isShow)
    {
        if (m_QuestId == 0)
            return;
        if (Lock.CheckLockState(5) > 0)
        {
            gameObject.SetActive(isShow);
            if (isShow)
                CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
            else
                CSUISkipMgr.f_instance.RecordClosedUI(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetInfo(int questId, string text, bool isFinish)
    {
        m_QuestId = questId;

        if (m_QuestId > 0)
        {
            // A finished quest is drawn in 00ff00 and an unfinished one in ffed00.
            string color = isFinish ? StartColor : FinishColor;

            m_TextLb.text = "<color=#" + color + ">" + text + "</color>";

            m_FXStart.SetActive(!isFinish);
            m_FXFinish.SetActive(isFinish);
            // The guide effect on the title is shown only for a finished quest.
            SCR_GuideUIEffect.ShowGuide(m_Title, isFinish,false, GuideType.eGT_Normal);

            if (m_goUILayerA.gameObject.activeSelf)
                gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the UI history to the hero panel state, makes sure layer B and the money bar are
    /// shown and the pass info panel is hidden, then lets QuestPanel open the tab for the quest.
    /// </summary>
    void OnQuest(GameObject go)
    {
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);

        EquipAcquire.ToAcqure = false;
        CSUISkipMgr.f_instance.BeginSaveUIState();

        if (!MainSceneLoader.f_instance._uiLayerB.gameObject.activeSelf)
        {
            MainSceneLoader.f_instance._uiLayerB.gameObject.SetActive(true);
        }

        if (PassInfoPanel.GetInst().gameObject.activeSelf)
        {
            PassInfoPanel.GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(PassInfoPanel.GetInst().gameObject);
        }

        if (!PlayerMoneyInfo.f_instance.gameObject.activeSelf)
        {
            PlayerMoneyInfo.f_instance.gameObject.SetActive(true);
            CSUISkipMgr.f_instance.RecordOpenedUI(PlayerMoneyInfo.f_instance.gameObject);
        }

        QuestPanel.GetInst().OnRemindQuest(m_QuestId);
    }
}
