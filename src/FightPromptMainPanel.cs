/*
 * Battle story panel with two parts: a black screen whose text Update reveals one segment at a
 * time, and a talk list filled row by row from the FightTalk_Common table. With m_type 1 it shows
 * the talk and closes; with m_type 2 it shows the talk first and then the stored black text. Time
 * stays paused while the panel is up and resumes on close only when m_bRecoverPause is set. Close
 * and ClosePanel move the flow on, and the panel destroys itself when done.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class FightPromptMainPanel : MonoBehaviour
{
    public GameObject BlackPanel;
    public Text BlackText;
    public GameObject TalkPanel;
    public ScrollRect TalkScroll;
    public Scrollbar TalkBar;
    public FightPromptPanel FightPromptItem;
    public Transform Content;
    public float TextAniTime = 3;
    private string blacktext = string.Empty;
    /// <summary>
    /// Passed to ShowBlackPanel. FirstTalk reveals the text and then the talk (or shows the talk
    /// alone); FirstBlackText shows the talk before the text.
    /// </summary>
    public enum TypeOrder
    {
        FirstTalk = 1,
        FirstBlackText = 2,
    }

    public UGUIList TalkList;
    public GameObject CloseAll;
    public GameObject MaskBlackBtn;
    public Text MaskText;
    public Text CloseAllText;

    private List<string> lstText = new List<string>();
    /// <summary>
    /// Keys of the talk-table rows whose TaldId matches the current talk, in table order; talkNum
    /// counts how many of them have been shown.
    /// </summary>
    private List<int> lstTemp = new List<int>();

    private int textNum = 0;
    private int talkNum = 0;
    private float colorNum = 0;
    private bool isgoTalk = true;
    private bool isColor = false;
    bool blackTextAni = true;
    public ConfigTable m_FightTalkCfg;
    public int m_talkId;
    private static FightPromptMainPanel _Inst;
    public static FightPromptMainPanel GetInst()
    {
        return _Inst;
    }
    /// <summary>
    /// Either 1 or 2, as described for TypeOrder; ShowTalkPanel only ever changes it to 2.
    /// </summary>
    int m_type = 1;

    bool m_bRecoverPause = true;
    void Awake()
    {
        _Inst = this;
        lstText.Clear();
        lstText.Clear();
        CloseAll.SetActive(false);
        // The mask button acts on a double click through Close; the close-all button advances the
        // talk through ClosePanel.
        EventTriggerListener.Get(MaskBlackBtn).onClick = Close;
        EventTriggerListener.Get(CloseAll).onClick = ClosePanel;
        m_FightTalkCfg = ConfigData.GetValue("FightTalk_Common");
        MaskBlackBtn.SetActive(false);
        MaskText.text = ConfigData.GetStaticText("80046");
        CloseAllText.text = ConfigData.GetStaticText("80047");
    }

    private bool click = false;

    private float timerc;
    private float time;
    /// <summary>
    /// 显示黑幕面板
    /// </summary>
    public void ShowBlackPanel(int talkId, string Text, TypeOrder type = TypeOrder.FirstTalk, bool bRecoverPause = true)
    {
        m_bRecoverPause = bRecoverPause;
        if (type == TypeOrder.FirstBlackText)
        {
            // With talkId 0 this order does nothing further, although m_bRecoverPause has already
            // been updated.
            if (talkId == 0) return;
            ShowTalkPanel(talkId, 2);
            BlackPanel.gameObject.SetActive(false);
            CloseAll.gameObject.SetActive(true);
            // Stops Update from revealing text until ClosePanel restarts it after the talk.
            blackTextAni = false;
            CSTimeScaleMgr.f_instance.IsPauseTime(true);
            m_talkId = talkId;
            textNum = 0;
            BlackText.text = string.Empty;
            CloseAllText.gameObject.SetActive(false);
            blacktext = Text;
            m_type = 2;
        }
        else
        {
            // Null or empty text with a talk goes straight to the talk, and null text without a
            // talk closes. An empty string with talkId 0 matches no branch and leaves the panel as
            // it is.
            if ((Text == null || Text.Equals(string.Empty)) && talkId != 0)
            {
                CSTimeScaleMgr.f_instance.IsPauseTime(true);
                BlackPanel.gameObject.SetActive(false);
                CloseAll.SetActive(false);
                ShowTalkPanel(talkId, 1);
            }
            else if (Text == null && talkId == 0)
            {
                ClosePanel(null);
            }
            else if (Text != null && !Text.Equals(string.Empty))
            {
                m_talkId = talkId;
                textNum = 0;
                BlackText.text = string.Empty;
                BlackPanel.gameObject.SetActive(true);
                MaskBlackBtn.SetActive(false);
                CloseAll.SetActive(false);
                CloseAllText.gameObject.SetActive(false);
                CSTimeScaleMgr.f_instance.IsPauseTime(true);
                SeparateText(Text);
            }
        }
    }
    /// <summary>
    /// 显示对话面板
    /// </summary>
    public void ShowTalkPanel(int TalkId, int type = 1)
    {
        lstTemp.Clear();
        TalkList.Clear();
        // Rows are read by keys 1 to Count, so the table's keys must be consecutive from 1. If no
        // row matches, lstTemp[0] below throws.
        for (int i = 1; i <= m_FightTalkCfg.m_Data.Count; i++)
        {
            if (TalkId == int.Parse(m_FightTalkCfg.GetValue(i.ToString(), "TaldId")))
            {
                lstTemp.Add(i);
            }
        }
        FightPromptPanel item = Instantiate(FightPromptItem);
        item.ShowFightPanel(m_FightTalkCfg.GetValue(lstTemp[0].ToString(), "TitleImg"), int.Parse(m_FightTalkCfg.GetValue(lstTemp[0].ToString(), "TitScale")), m_FightTalkCfg.GetValue(lstTemp[0].ToString(), "TalkText"));
        item.gameObject.transform.SetParent(Content);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        this.gameObject.SetActive(true);
        // The first row is shown here, so talkNum starts at 1.
        talkNum = 1;
        FightPromptPanel.GetInst().isCanNxet = false;
        CloseAll.gameObject.SetActive(true);
        // Type 1 leaves m_type unchanged, so a panel already in type 2 stays in type 2.
        if (type == 2)
        {
            m_type = type;
        }
    }

    private void Close(GameObject go)
    {
        print(m_type);
        // A click acts only if another came within 0.4 time units. The first click just arms the
        // click flag, and Update disarms it once the window passes.
        timerc = time;
        if (click)
        {
            // Destroy takes effect at the end of the frame, so the branch below still runs in this
            // call.
            if (m_type == 2)
            {
                if (m_bRecoverPause)
                {
                    CSTimeScaleMgr.f_instance.IsPauseTime(false);
                }
                TalkList.Clear();
                Destroy(this.gameObject);
            }
            if (m_talkId != 0)
            {
                BlackPanel.gameObject.SetActive(false);
                ShowTalkPanel(m_talkId, 1);
            }
            else
            {
                ClosePanel(null);
            }
            click = false;
        }
        else
        {
            click = true;
        }
    }
    void Update()
    {
        // Advances by the fixed timestep each frame, not by the real frame time.
        time += Time.fixedDeltaTime;
        if (timerc + 0.4f < time)
        {
            click = false;
        }
        TalkBar.value = 0.0f;
        if (lstText == null) return;

        //奇葩的判断
        if (time >= 10f)
        {
            MaskBlackBtn.SetActive(false);
        }
        if (blackTextAni == false) return;
        // A segment is added only on frames where time lands within 0.02 of a multiple of
        // TextAniTime, so roughly once per TextAniTime.
        if (time % TextAniTime <= 0.02)
        {
            if (textNum >= lstText.Count)
            {
                // After the last segment, type 2 ends the panel and, for a battle show, also
                // leaves the scene. Otherwise the panel moves on once to the talk or closes;
                // isgoTalk is only ever set to false, so this hand-off happens once per panel.
                if (m_type == 2 && textNum != 0)
                {
                    if (m_bRecoverPause)
                    {
                        CSTimeScaleMgr.f_instance.IsPauseTime(false);
                    }
                    CloseAll.SetActive(false);
                    TalkList.Clear();
                    Destroy(this.gameObject);
                    if (SceneBase.m_bBattleShow)
                    {
                        MainSceneLoader.ResetState();//reset
                        SceneBase.m_bBattleShow = false;
                        LoadingScene.m_bContinueLoading = false;
                        MainController.ExitScene();
                        MainScenePanel.ShowHeroRun = true;
                        MainSceneLoader.IsShowMap = false;
                    }
                }
                else if (isgoTalk && textNum != 0)
                {
                    isgoTalk = false;
                    if (m_talkId != 0)
                    {
                        BlackPanel.gameObject.SetActive(false);
                        ShowTalkPanel(m_talkId, 1);
                    }
                    else
                    {
                        ClosePanel(null);
                    }
                }
                return;
            }
            else
            {
                BlackText.text += lstText[textNum];
                textNum++;
            }
        }
        if (MaskBlackBtn.activeSelf)
        {
            // Moves colorNum back and forth between 0 and 255 by 200 per step, and the text's
            // alpha is colorNum out of 255.
            if (colorNum <= 0)
            {
                colorNum = 0;
                isColor = false;
            }
            if (colorNum >= 255)
            {
                colorNum = 255;
                isColor = true;
            }
            if (isColor)
            {
                colorNum -= Time.fixedDeltaTime * 200;
            }
            else
            {
                colorNum += Time.fixedDeltaTime * 200;
            }
            MaskText.color = new Color(255, 255, 255, (colorNum) / 255);
        }
        // Shares colorNum and isColor with the block above, so while both objects are active the
        // pulse is stepped twice per frame.
        if (CloseAll.activeSelf)
        {
            if (colorNum <= 0)
            {
                colorNum = 0;
                isColor = false;
            }
            if (colorNum >= 255)
            {
                colorNum = 255;
                isColor = true;
            }
            if (isColor)
            {
                colorNum -= Time.fixedDeltaTime * 200;
            }
            else
            {
                colorNum += Time.fixedDeltaTime * 200;
            }
            CloseAllText.color = new Color(255, 255, 255, (colorNum) / 255);
        }
    }

    private void ClosePanel(GameObject go)
    {
        // Branches in order: show the next row if the current one allows it, otherwise let the
        // current row finish. Once every row is shown and FightPromptPanel reports isOver, type 1
        // closes and type 2 switches to the black text.
        if (FightPromptPanel.GetInst().isCanNxet && talkNum < lstTemp.Count)
        {
            ClickNextBtn();
        }
        else if (!FightPromptPanel.GetInst().isCanNxet && talkNum <= lstTemp.Count)
        {
            FightPromptPanel.GetInst().ClickTextBg(null);
        }
        else if (talkNum >= lstTemp.Count && FightPromptPanel.GetInst().isOver && m_type == 1)
        {
            if (m_bRecoverPause)
            {
                CSTimeScaleMgr.f_instance.IsPauseTime(false);
            }
            CloseAll.SetActive(false);
            TalkList.Clear();
            Destroy(this.gameObject);
        }
        else if (talkNum >= lstTemp.Count && FightPromptPanel.GetInst().isOver && m_type == 2)
        {
            TalkPanel.SetActive(false);
            // The black text stored by ShowBlackPanel now starts revealing; with none stored, the
            // panel closes instead.
            if (blacktext != null && !blacktext.Equals(string.Empty))
            {
                BlackPanel.gameObject.SetActive(true);
                blackTextAni = true;
                SeparateText(blacktext);
                CloseAll.SetActive(false);
            }
            if (blacktext == null || blacktext.Equals(string.Empty))
            {
                if (m_bRecoverPause)
                {
                    CSTimeScaleMgr.f_instance.IsPauseTime(false);
                }
                CloseAll.SetActive(false);
                TalkList.Clear();
                Destroy(this.gameObject);
            }
            // Called on both type 2 paths, whether the black text starts or the panel closes.
            SceneInit.GetInst()._sceneBase.BattleEndHeroMove();
        }
    }

    private void OnDestroy()
    {
        _Inst = null;
    }

    /// <summary>
    /// 分割需要显示的文本；
    /// </summary>
    private void SeparateText(string Text)
    {
        lstText.Clear();
        // "#r" becomes a line break and ';' separates segments, each given a trailing newline, so
        // "A;B#rC" gives "A\n" and "B\nC\n".
        Text = Text.Replace("#r", "\n");
        string[] Temp = Text.Split(';');
        for (int i = 0; i < Temp.Length; i++)
        {
            lstText.Add(Temp[i] + "\n");
        }
    }
    /// <summary>
    /// 下一句
    /// </summary>
    public void ClickNextBtn()
    {
        // talkNum is the index in lstTemp of the next row to show.
        if (talkNum < lstTemp.Count)
        {
            FightPromptPanel.GetInst().isCanNxet = false;
            FightPromptPanel item = Instantiate(FightPromptItem);
            item.ShowFightPanel(m_FightTalkCfg.GetValue(lstTemp[talkNum].ToString(), "TitleImg"), int.Parse(m_FightTalkCfg.GetValue(lstTemp[talkNum].ToString(), "TitScale")), m_FightTalkCfg.GetValue(lstTemp[talkNum].ToString(), "TalkText"));
            item.gameObject.transform.SetParent(Content);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            talkNum++;
        }
        // Once the last row is shown and finished, the close-all hint text is hidden.
        if (talkNum >= lstTemp.Count && FightPromptPanel.GetInst().isOver)
        {
            CloseAllText.gameObject.SetActive(false);
        }
    }
}
