/*
 * Drives one chapter tile on the chapter map. ShowInfo loads the State_Common row for m_ZoneID and
 * fills in the labels, the image and the previous chapter id; InitChapterState grays and locks the
 * tile; the click handlers check prerequisites before opening the next panel. The m_YanFaBtn,
 * m_ZhiLiBtn and m_ZhengShouBtn handlers first hand this tile to PassLittleGame.m_Inst.ZoneItem,
 * so the shared handler acts on the tile that was clicked. ShowInfo must run before OnClickFun,
 * because OnClickFun reads m_AreaInfoCfg and m_PurZoneId without checking for null.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Code.UI.Common;
using UnityEngine.EventSystems;
using GameLogic.Load;
public class ZoneItem : MonoBehaviour {

	public Image m_ZoneImg;
    public Image m_CurZoneImg;
	public Animator m_CurAni;
	public Text m_ZoneIndexName;
	public Text m_ZoneName;
	private Image m_ZoneSp;
	public int m_ZoneID = 1000;

	/// <summary>
	/// Position passed to SCR_ChapterPanel.OnClickFun when the tile is clicked; it is set through
	/// _Index.
	/// </summary>
	private int m_uIndex;
    
	public Button m_YanFaBtn;
	public GameObject m_YanFaTxt;
    public Text m_YanFaTips;
	public Button m_ZhiLiBtn;
	public Button m_ZhengShouBtn;
	public GameObject m_ZhengShouTxt;
	public GameObject m_ZhengShouMask;
	public Text m_StarInfoTxt;
    public Button m_AwardConBtn;
    public Animation m_AwardConEffect;
	
	ConfigRow m_AreaInfoCfg;
	private int m_PurPassId;
	/// <summary>
	/// Previous chapter id from PreChaperId. A value of 0 or less lets the type-1 click skip the
	/// cleared-prerequisite check.
	/// </summary>
	private int m_PurZoneId;

    public Image[] GrayImg;
    public Text[] GrayTxt;

    public GameObject m_LockImg;
    public Text m_Text1;
    public Text m_Text2;
    public Text m_Text3;
    public Text m_Text4;
    /// <summary>
    /// Award state from the last UpdataStarAwardEffect call: 0 not met, 1 ready, 2 opened.
    /// ChangeEleteAwardBoxState compares against it.
    /// </summary>
    int iState1;

	Button ChapterBtn;
    Color gray = new Color(0.6f, 0.6f, 0.6f, 1);
	/// <summary>
	/// Cleared by the first Start, which does the AwardInit itself; until then, ShowInfo leaves
	/// that call to Start.
	/// </summary>
	bool isFirstStart = true;
    /// <summary>
    /// Value that OnAward hands to AwardInit and ShowAwardInfo. UpdataStarAwardEffect and
    /// ChangeEleteAwardBoxState set it from the two award states.
    /// </summary>
    bool isNormal = true;

    private int m_LvLimit = 1;	//章节等级上限

	void Awake () {
		m_ZoneSp = GetComponent<Image>();

		ChapterBtn = GetComponent<Button>();
		// A Button on this object is needed here, and its click goes to ShowPassinfo.
		ChapterBtn.onClick.AddListener (ShowPassinfo);
        
        m_AwardConBtn.onClick.AddListener(OnAward);

        m_YanFaBtn.onClick.AddListener(OnYanFa);
        m_ZhiLiBtn.onClick.AddListener(OnZhiLi);
        m_ZhengShouBtn.onClick.AddListener(OnZhengShou);
        
        m_Text1.text = ConfigData.GetStaticText("40139");
        m_Text2.text = ConfigData.GetStaticText("30104");
        m_Text3.text = ConfigData.GetStaticText("80079");
        m_Text4.text = ConfigData.GetStaticText("61025");
	}

	void Start()
    {
        if (isFirstStart && this.gameObject.activeSelf)
        {
			PassLittleGame.m_Inst.AwardInit(this);
			isFirstStart = false;
		}
	}

    void OnAward()
    {
        // Both calls get the isNormal value left by the last chest refresh.
        PassLittleGame.m_Inst.AwardInit(this,isNormal);
        PassLittleGame.m_Inst.ShowAwardInfo(isNormal);

		AudioHelper.GetInst().PlayEffect( 90 );
    }

	void OnYanFa(){
        PassLittleGame.m_Inst.ZoneItem = this;
        PassInfoPanel.GetInst().bIsWorldMapToEquipDetails = true;
		PassLittleGame.m_Inst.OnYanFaBtn(null);
		AudioHelper.GetInst ().PlayEffect (5);
	}

	void OnZhiLi(){
        PassLittleGame.m_Inst.ZoneItem = this;
        PassLittleGame.m_Inst.OnZhiLiBtn(null);

        AudioHelper.GetInst ().PlayEffect (5);
	}

	void OnZhengShou(){
        PassLittleGame.m_Inst.ZoneItem = this;
        PassLittleGame.m_Inst.OnZhengShouBtn(null);

        AudioHelper.GetInst ().PlayEffect (5);
	}

	void ShowPassinfo()
    {
		SCR_ChapterPanel.inst.OnClickFun( m_uIndex );
        
		// Index 0 also runs the chapter guide lock and PassInfoPanel's pass-item lock check.
		if (m_uIndex == 0) {
			SCR_ChapterPanel.GetInst().LockGuide();
			PassInfoPanel.GetInst ().CheckPassItemLock ();
		}

		AudioHelper.GetInst ().PlayEffect (90);
	}

	public void ShowInfo(){
		// Before the first Start, Start itself calls AwardInit, so this call only covers later
		// refreshes.
		if (!isFirstStart)
        {
			PassLittleGame.m_Inst.AwardInit(this);
		}
		m_AreaInfoCfg = ConfigData.GetValue("State_Common",m_ZoneID.ToString());
		if(m_AreaInfoCfg != null)
        {
			m_ZoneIndexName.text = m_AreaInfoCfg.GetValue("ChaperIndex");
			m_ZoneName.text = m_AreaInfoCfg.GetValue("ChaperName");
			m_PurZoneId = int.Parse(m_AreaInfoCfg.GetValue("PreChaperId"));//前置章节id
			m_ZoneImg.sprite = CSLoadAtlas.f_instance.LoadSprite (m_AreaInfoCfg.GetValue("StateDesImg"));
		}
	}

	public void InitChapterState(bool bCanOpen)
    {
        // Locked tiles tint each listed image and text to 0.6 gray, and open tiles reset them to
        // white.
        for (int i = 0; i < GrayImg.Length; ++i)
        {
            if (!bCanOpen)
            {
                GrayImg[i].color = gray;
            }
            else
                GrayImg[i].color = Color.white;
        }

        for (int i = 0; i < GrayTxt.Length; ++i)
        {
            if (!bCanOpen)
            {
                GrayTxt[i].color = gray;
            }
            else
                GrayTxt[i].color = Color.white;
        }

        m_LockImg.gameObject.SetActive(!bCanOpen);
        if (ChapterBtn != null)
            ChapterBtn.interactable = bCanOpen;
        m_AwardConBtn.interactable = bCanOpen;
        
        // Award data and chest visuals are refreshed after the lock state changes.
        PassLittleGame.m_Inst.AwardInit(this);      
        UpdataStarAwardEffect();
    }

	public int _Index{
		get{
			return m_uIndex;
		}
		set{
			m_uIndex = value;
		}
	}

	public void ShowLabelState(bool bState = true)
    {
		// A duration of 0 applies the alpha at once: 1 when active, 0.6 when not.
		m_ZoneName.GetComponent<Graphic>().CrossFadeAlpha(bState ? 1f : 0.6f,0,false);
	    m_ZoneName.GetComponent<Outline> ().effectColor = new Color (0, 0, 0);
        m_ZoneName.GetComponent<Outline>().effectDistance = new Vector2(2, 2);
        m_ZoneName.color = bState ? new Color(1, 1, 1) : new Color(156/255.0f, 156/255.0f, 156/255.0f);
	}

	public void OnClickFun(GameObject obj)
    {
		// With m_Type 1, the chapter passes open after a prerequisite check and a level check.
		// Otherwise, battle types 2 and 3 each check one prerequisite pass before opening their
		// panel, and any other type does nothing.
		if(SCR_ChapterPanel.m_Type == 1)
		{
			// Battle type 0 reads the normal condition and level columns; any other type reads the
			// elite ones.
			if (SceneInit.m_iBattleType == 0)
            {
				m_PurPassId = int.Parse(m_AreaInfoCfg.GetValue ("ChaperConditions"));//前置关卡阻挡玩家战斗
                m_LvLimit = int.Parse(m_AreaInfoCfg.GetValue ("LvLimit"));//章节等级上限
			}
			else
            {
				m_PurPassId = int.Parse(m_AreaInfoCfg.GetValue("EliteChaperConditions"));//精英前置关卡阻挡玩家战斗
                m_LvLimit = int.Parse(m_AreaInfoCfg.GetValue ("EliteLvLimit"));//章节等级上限
			}

			ChaperInfo tChaperInfo= BattleData.GetChaperInfo(m_PurPassId, SceneInit.m_iBattleType);
			string strTmp;
			string strPassName;
			// The prerequisite counts as unmet when no ChaperInfo exists or it has 0 stars, but
			// only when a previous chapter is set (m_PurZoneId > 0). The message then names that
			// previous chapter.
			if((tChaperInfo == null || (tChaperInfo != null && tChaperInfo.iStar == 0)) && m_PurZoneId > 0)
            {
				strPassName = ConfigData.GetValue("State_Common", m_PurZoneId.ToString(), "ChaperName");
				strTmp = string.Format(ConfigData.GetStaticText("30084"), strPassName);
				MsgBoxPanel.GetInst().ShowInfo(strTmp, null, MsgBoxPanel.eBtnType.Single, 100, null);

			}
            else if (RoleData.RoleLv < m_LvLimit)
            {
                // Reached only once the prerequisite passes. For example, RoleLv 12 with m_LvLimit
                // 15 shows the 30086 text formatted with 15.
                strTmp = string.Format(ConfigData.GetStaticText("30086"), m_LvLimit);
				MsgBoxPanel.GetInst().ShowInfo(strTmp, null, MsgBoxPanel.eBtnType.Single2, 100, null);
            }
			else
            {
                // The chapter panel is hidden and recorded as closed inside a saved UI state
                // before PassInfoPanel opens for this zone.
                CSUISkipMgr.f_instance.BeginSaveUIState();
				SCR_ChapterPanel.GetInst().gameObject.SetActive(false);
                CSUISkipMgr.f_instance.RecordClosedUI(SCR_ChapterPanel.GetInst().gameObject);
				PassInfoPanel.GetInst().m_IsShowArrowByPassId = false;
				PassInfoPanel.GetInst().ShowInfo(m_ZoneID);
			}
		}
		else if(SceneInit.m_iBattleType == 2)
		{
			int iPassIDTmp = int.Parse(m_AreaInfoCfg.GetValue("OutputConditions"));//前置关卡
			ChaperInfo tChaperInfo = null;
			// A non-positive OutputConditions means there is no prerequisite, so tChaperInfo stays
			// null and CapitalPanel opens directly. Otherwise, the pass needs at least one star.
			if (iPassIDTmp > 0)
            {
                tChaperInfo = BattleData.GetChaperInfo(iPassIDTmp);
			}

            if ((iPassIDTmp > 0 && tChaperInfo != null && tChaperInfo.iStar > 0) || iPassIDTmp <= 0)//关卡已通关
            {
                CapitalPanel.GetInst().ShowInfo(m_ZoneID);
			}
            else
            {
                String strPassName = ConfigData.GetValue ("City_Common", iPassIDTmp.ToString(), "PassName");
                string strTmp = string.Format(ConfigData.GetStaticText("30105"), strPassName);
                MsgBoxPanel.GetInst().ShowInfo(strTmp, null, MsgBoxPanel.eBtnType.Single2, 100, null);
			}
		}
		else if(SceneInit.m_iBattleType == 3)	// 重点关卡
        {
			// Same check as battle type 2, but with ForceConditions and the 30119 text.
			int iPassIDTmp = int.Parse(m_AreaInfoCfg.GetValue("ForceConditions"));//前置关卡
			ChaperInfo tChaperInfo = null;
			if (iPassIDTmp > 0)
            {
                tChaperInfo = BattleData.GetChaperInfo(iPassIDTmp);
            }
            
			if ((iPassIDTmp > 0 && tChaperInfo != null  && tChaperInfo.iStar > 0) || iPassIDTmp <= 0)//关卡已通关
            {
                // PassBattlePanel gets this zone id and the next one, for example 1000 and 1001.
                PassBattlePanel.GetInst().ShowInfo(m_ZoneID, m_ZoneID + 1);
				PlayerMoneyInfo.f_instance.IsShow(true);
			}
            else
            {
                String strPassName = ConfigData.GetValue("City_Common", iPassIDTmp.ToString(), "PassName");
                string strTmp = string.Format(ConfigData.GetStaticText("30119"), strPassName);
                MsgBoxPanel.GetInst().ShowInfo(strTmp, null, MsgBoxPanel.eBtnType.Single2, 100, null);
			}
		}
	}

    //刷新章节宝箱信息
    public void UpdataStarAwardEffect()
    {
        // State 1 shows the ready chest and sets isNormal to true without reading the second
        // state. States 0 and 2 defer to ChangeEleteAwardBoxState, which may overwrite the sprite
        // and effect set here.
        iState1 = PassLittleGame.m_Inst.ChangeAwardInfo(m_ZoneID);
        switch (iState1)
        {
            case 0://条件不满足
                m_AwardConEffect.enabled = false;
                // The effect object needs a child named Fx, since Find returns null otherwise.
                m_AwardConEffect.transform.Find("Fx").gameObject.SetActive(false);
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangweikai");
                ChangeEleteAwardBoxState();
                break;
            case 1://条件满足
                m_AwardConEffect.enabled = true;
                m_AwardConEffect.Play("ANI_AwardBox");
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangkai");
                isNormal = true;
                break;
            case 2://已打开
                m_AwardConEffect.Stop();
                m_AwardConEffect.enabled = false;
                m_AwardConEffect.transform.Find("Fx").gameObject.SetActive(false);
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangyiling");
                ChangeEleteAwardBoxState();              

                break;
        }
    }

    private void ChangeEleteAwardBoxState()
    {
        // Reads the state with the false flag and sets isNormal from both states. Normal 0 with
        // second 0 gives true, and normal 2 with second 0 gives false. Any second 1 gives false,
        // and second 2 gives true only when normal is also 2.
        switch (PassLittleGame.m_Inst.ChangeAwardInfo(m_ZoneID,false))
        {
            case 0://条件不满足
                m_AwardConEffect.enabled = false;
                m_AwardConEffect.transform.Find("Fx").gameObject.SetActive(false);
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangweikai");
                isNormal = iState1 == 0;
                break;
            case 1://条件满足
                m_AwardConEffect.enabled = true;
                m_AwardConEffect.Play("ANI_AwardBox");
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangkai");
                isNormal = false;
                break;
            case 2://已打开
                m_AwardConEffect.Stop();
                m_AwardConEffect.enabled = false;
                m_AwardConEffect.transform.Find("Fx").gameObject.SetActive(false);
                m_AwardConBtn.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/baoxiangyiling");
                isNormal = iState1 == 2;
                break;
        }
    }
}
