/*
 * Shows a freshly recruited hero as a card and then hands off to the recruit reward flow.
 * CreateCardItemLater must run first: it adopts the spawned CardItem and takes its confirm button,
 * which LoadModel, ShowModel and the close handlers all use. LoadModel picks which hero id to show
 * (in advance mode, from the matching ZoneData.m_RecruitArr entry) and ShowModel fills the card
 * from config. ShowModel also starts a button-reveal coroutine and a 9-second auto close. Closing
 * by click, by timeout or by confirm stops those timers, then either opens RecruitAwardPanel
 * through ShowItemFun or clears ZoneData.m_RecruitArr.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecruitShowPanel : MonoBehaviour {
	public Transform m_HeroCon;
	public Text m_FormationTxt;
	public Button m_BackBtn;
	Button m_ConfirmBtn;
	public Image m_MaskSp;
	public GameObject m_Mask2;
	public List<GameObject> m_AllAnimationArr;
	public CardItem CardItem;
	public bool m_bToCompose;
    public bool m_bToActivity;
    bool m_bIsInit = false;
    /// <summary>
    /// Single live instance, set in Awake and cleared in OnDestroy; GetInst returns null when no
    /// panel exists.
    /// </summary>
    public static RecruitShowPanel inst = null;

    public int m_nQualityCount;
    private bool m_bOneRecruit = false;

    private bool m_bGuideRecruit = false;

    /// <summary>
    /// Both ids start as the id passed to LoadModel; in advance mode with a hero result,
    /// m_ShowHeroId is replaced by that hero's list id.
    /// </summary>
    private int m_OldHeroId = -1;
	public int m_ShowHeroId = -1;
	private int m_NewItemId = 0;

    /// <summary>
    /// 1 means the advance result is a hero (or there is no advance); 2 means it is an item, which
    /// hides the confirm button and later runs ShowAdvanceFun.
    /// </summary>
    private int m_AdvanceType = 1;

    private RecruitInfo m_RecruitInfo = null;

	private string m_NameResource = string.Empty;

    Vector3 ModelScale = new Vector3(0.55f, 0.55f, 0.55f);
    /// <summary>
    /// Set true by each close path and false once _ShowBtnFun reveals the button, so the delayed
    /// ShowAdvanceFun is skipped if the card was already closed.
    /// </summary>
    bool bClickF = false;

    public static RecruitShowPanel GetInst()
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
        m_FormationTxt.text = ConfigData.GetStaticText("81065");
    }

	void Start()
	{
		Init();
	}

	private void Init()
	{
        // Init does its work only while m_bIsInit is false and m_ConfirmBtn is already set, and
        // m_ConfirmBtn is only set by CreateCardItemLater.
        if (m_bIsInit) { return; }
		if(m_ConfirmBtn != null)
		{
            EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;

            if (ZoneData.m_RecruitArr.Count > 0)
            {
                RecruitAwardPanel.GetInst().ShowInfo(ZoneData.m_RecruitArr.Count);
            }
            else
            {//对玩家指引的判断
                Guide.GetInst().ShowForceGuide();
            }
        }
	}
	//创建出来的游戏物体的时
	public void CreateCardItemLater(GameObject go)
	{
		// Reparents the spawned card under m_HeroCon and resets its scale to 1. It also stores the
		// card's confirm button, which every later show and close path dereferences.
		CardItem = go.GetComponent<CardItem>();
		CardItem.transform.SetParent(m_HeroCon);
        CardItem.transform.localScale = Vector3.one;
        m_ConfirmBtn = CardItem.m_ConfirmBtn;
        if (m_ConfirmBtn != null)
        {
            m_ConfirmBtn.gameObject.SetActive(false);
            m_BackBtn.gameObject.SetActive(false);
            m_MaskSp.gameObject.SetActive(false);
        }
        m_AllAnimationArr = new List<GameObject>();
        m_bIsInit = true;
	}

	public void ShowRecruitEffect()
	{
	}

	public void ShowEffectFun(Vector3 nPos, int nIndex = 0, int nQualityCount = 0, int nType = 0)
	{
	}
		
	public void DestoryEffect()
	{
		// Only swaps in a new empty list; any GameObjects held by the old list are not destroyed
		// here.
		m_AllAnimationArr = new List<GameObject>();
	}
		
	public void ShowEffectState(bool bState = true)
	{
		if(bState)
		{
		
			for(int i = 0; i < m_AllAnimationArr.Count; i++)
			{
				m_AllAnimationArr[i].SetActive(true);
			}
		}
		else
		{
			for(int i = 0; i < m_AllAnimationArr.Count; i++)
			{
				m_AllAnimationArr[i].SetActive(false);
			}			
		}
	}

	private string GetHeroName(int nId)
	{
		string sName = string.Empty;
		HeroInfo nHeroInfo = HeroData.GetLocalHeroInfo(nId);
		if(nHeroInfo != null)
		{
			sName = nHeroInfo.sHeroName;
		}
		return sName;
	}

	/// <summary>
	/// Must run after CreateCardItemLater, because it touches m_ConfirmBtn. Advance mode looks up
	/// the entry with iIndex == nIndex: if it holds a hero, that hero is shown with type 1; if it
	/// holds an item, type 2 keeps showing nId and records the item id.
	/// </summary>
	public void LoadModel(int nId = 1002, bool bAdvance = false, int nIndex = 0, bool bOneRecruit = false, bool bGuideRecruit = false)
	{
		m_OldHeroId = nId;
		m_ShowHeroId = nId;
        m_FormationTxt.gameObject.SetActive(false);
        // A zero-duration fade sets the text alpha straight to 0, so the later CrossFadeAlpha(1,
        // 0.3) in ShowAdvanceFun fades in from invisible.
        m_FormationTxt.CrossFadeAlpha(0, 0, false);
        m_ConfirmBtn.gameObject.SetActive(false);
        m_bOneRecruit = bOneRecruit;

        m_bGuideRecruit = bGuideRecruit;
		if(bAdvance)
		{
            m_RecruitInfo = FindReplaceInfo(nIndex);
            if (m_RecruitInfo.nHeroInfo != null)
            {
                m_AdvanceType = 1;
                m_ShowHeroId = m_NewItemId = m_RecruitInfo.nHeroInfo.iListID;
            }
            else if (m_RecruitInfo.nItemInfo != null)
            {
                m_AdvanceType = 2;
                m_NewItemId = m_RecruitInfo.nItemInfo.iListID;
            }
		}
		else
		{
            m_AdvanceType = 1;
		}

        ShowModel(m_ShowHeroId, bAdvance);
	}

	public void ShowMaskState(bool bState)
	{
		m_MaskSp.gameObject.SetActive(bState);
	}

	private void ShowAdvanceFun()
	{
		// Over 0.3 s, shrinks the card to 0.9 and raises it 40 units to make room for the
		// formation text. ShowModel resets both the scale and the position for the next card.
		CardItem.m_Card.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
        CardItem.m_Card.transform.DOLocalMoveY(40, 0.3f);
        CardItem.m_CardBg.gameObject.SetActive(false);
        m_FormationTxt.gameObject.SetActive(true);
        m_FormationTxt.CrossFadeAlpha(1.0f, 0.3f, true);
	}

	/// <summary>
	/// Returns the first ZoneData.m_RecruitArr entry whose iIndex matches, or null when none
	/// matches.
	/// </summary>
	private RecruitInfo FindReplaceInfo(int nIndex)
	{
		RecruitInfo nReplace = null;
		RecruitInfo nInfo = null;
		for(int i = 0; i < ZoneData.m_RecruitArr.Count; i++)
		{
			nInfo = ZoneData.m_RecruitArr[i];
			if(nInfo.iIndex == nIndex)
			{
				nReplace = nInfo;
				break;
			}
		}
		return nReplace;
	}

    void ShowHeroScale()
    {
        CancelInvoke("ShowHeroAlpha");
    }

    void ShowHeroFun()
    {
        CancelInvoke("ShowHeroFun");
    }

    /// <summary>
    /// Click handler for the confirm button and the card image. It matches the parameterless
    /// CloseCard except that the compose path also resets the UI camera depth to 0.
    /// </summary>
    void CloseCard(GameObject go)
    {
        CancelInvoke("CloseCard");
        CardItem.gameObject.SetActive(false);
        m_FormationTxt.gameObject.SetActive(false);
        StopAllCoroutines();

        bClickF = true;
        AudioHelper.GetInst().PlayEffect(AudioSet.COTA, 1f);

        m_ConfirmBtn.gameObject.SetActive(false);

        // In activity mode, or when RecruitPanel is not showing items, the recruit results are
        // dropped instead of being handed to RecruitAwardPanel.
        if (RecruitPanel.GetInst().m_IsShowItem && !m_bToActivity)
        {
            ShowItemFun();
        }
        else
        {
            ZoneData.m_RecruitArr.Clear();
        }

        if (m_bToCompose)
        {
            var instance = Assets.Code.UI.Common.CSUISkipMgr.f_instance;
            instance.ToLastUIState();
            MainUIManager.f_instance.m_UICamera.depth = 0;
            m_bToCompose = false;
        }

      
        if (m_bToActivity)
        {
            var instance = Assets.Code.UI.Common.CSUISkipMgr.f_instance;
            instance.ToLastUIState();
            GameAwardPanel.GetInst().ShowInfo(null);
            m_bToActivity = false;
        }
    }
      
    public GameObject ShowModel(int nId = 1002, bool bAdvance = false)
    {

        // Wires the confirm button to close the card. The texture path, the quality sprite and the
        // rare-order sprite all come from the "Hero_Common" config row for nId. int.Parse throws
        // if the Quality value is not numeric.
        EventTriggerListener.Get(m_ConfirmBtn.gameObject).onClick = CloseCard;
        var sprName = ConfigData.GetValue("Hero_Common", nId.ToString(), "LuckCardPhoto");
        var nTexture = Assets.Code.Load.CSAssetsMgr.f_instance.LoadTexture("NewRes/Textures/UITex/CardSkill/" + sprName);
        CardItem.m_CardImg.texture = nTexture;
        var nQuality = int.Parse(ConfigData.GetValue("Hero_Common", nId.ToString(), "Quality"));
        var nQualitySpr = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.NewQualityColor(nQuality));
        CardItem.m_QualityImg.sprite = nQualitySpr;
        var nItemRareOrderInfo = HeroData.GetRareOrderByHeroID(nId);
        var nRareSpr = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroItem.GetPathByRareOrder(nItemRareOrderInfo));
        CardItem.m_RareOrder.sprite = nRareSpr;
        CardItem.gameObject.SetActive(true);

        // Registers the card with the skip manager so the ToLastUIState calls in the close paths
        // have it on record.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI((CardItem.gameObject));

        CardItem.m_Card.transform.localScale = Vector3.one;
        CardItem.m_Card.transform.localPosition = Vector3.zero;
        CardItem.m_CardBg.gameObject.SetActive(true);

        // Timeline from this call: the button appears at 2 s; for an item advance, ShowAdvanceFun
        // runs at 3.5 s; at 9 s the card auto-closes through the parameterless CloseCard.
        StartCoroutine(_ShowBtnFun(bAdvance));
        Invoke("CloseCard", 9);
        CardItem.GetComponent<AudioSource>().Play();
        return CardItem.gameObject;
    }
	//关闭卡牌的功能的
	private void CloseCard()
	{
		CancelInvoke("CloseCard");
		CardItem.gameObject.SetActive(false);
		m_FormationTxt.gameObject.SetActive(false);
		StopAllCoroutines();
				
		bClickF = true;
		AudioHelper.GetInst().PlayEffect(AudioSet.COTA, 1f);

		m_ConfirmBtn.gameObject.SetActive(false);

		if (RecruitPanel.GetInst().m_IsShowItem && !m_bToActivity)
		{
			ShowItemFun();
		}
		else
		{
			ZoneData.m_RecruitArr.Clear();
		}
		
		if(m_bToCompose) 
		{
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
            m_bToCompose = false;
		}

        if (m_bToActivity)
        {
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
            GameAwardPanel.GetInst().ShowInfo(null);
            m_bToActivity = false;
        }
	}
	
	/// <summary>
	/// Only for a hero advance does it wait 0.5 s and then make the card image itself clickable to
	/// close. Either way it builds the name effect path from nId and waits 1 s more.
	/// </summary>
	private IEnumerator _ShowHeroName(int nId, bool bAdvance)
	{
		if(bAdvance && m_AdvanceType == 1)
		{
			yield return new WaitForSeconds(0.5f);
            EventTriggerListener.Get(CardItem.m_CardImg.gameObject).onClick = CloseCard;
        }
		m_NameResource = string.Format("Effect/wjming/{0}", nId);

        yield return new WaitForSeconds(1.0f);
    }
    /// <summary>
    /// The confirm button appears only for type 1. An item advance (type 2) instead waits another
    /// 1.5 s and runs ShowAdvanceFun, unless a close set bClickF in between.
    /// </summary>
    private IEnumerator _ShowBtnFun(bool bAdvance)
    {
        yield return new WaitForSeconds(2.0f);
        if (m_ConfirmBtn != null)
        {
            if (m_AdvanceType == 1)
            {
                m_ConfirmBtn.gameObject.SetActive(true);
            }
        }
        bClickF = false;

        if (bAdvance && m_AdvanceType != 1)
        {
            yield return new WaitForSeconds(1.5f);
            //检测一下它的状态
            if (!bClickF)
            {
                ShowAdvanceFun();
            }
        }
    }

    void OnBackFun(GameObject obj)
    {
        // Cancels every pending Invoke on this panel, including the auto close, and clears the
        // recruit list before returning to the main scene.
        CancelInvoke();
        ZoneData.m_RecruitArr.Clear();
        LoadingScene.LoadScene("MainInterface", true);
    }
    public void OnConfirmFun(GameObject obj)
    {
        // Unlike the CloseCard handlers, this does not deactivate CardItem and ignores
        // m_bToActivity. On the compose path it reopens the hero panel's last clicked entry.
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
        CancelInvoke("CloseCard");
        m_FormationTxt.gameObject.SetActive(false);
        StopAllCoroutines();
        
        bClickF = true;
        AudioHelper.GetInst().PlayEffect(AudioSet.COTA, 1f);
        m_ConfirmBtn.gameObject.SetActive(false);
        
        if (RecruitPanel.GetInst().m_IsShowItem)
        {
            ShowItemFun();
        }
        else
        {
            ZoneData.m_RecruitArr.Clear();
        }

        if (m_bToCompose)
        {
            HeroBasicPanel.f_instance.OnNormalClick(HeroBasicPanel.ClickedOne);
            m_bToCompose = false;
        }
    }

    private void ShowHeroList()
    {
        // Each call shifts the hero list one unit left from wherever it currently is.
        HeroBasicPanel.f_instance.m_goHeroList.transform.localPosition += Vector3.left;
    }

    private void OnGuideRecruitFun(GameObject obj)
    {
        AudioHelper.GetInst().PlayEffect(AudioSet.COTA);
        // Request payload: role id, then 3, then 0, sent with the coin recruit command.
        ArrayList list1 = new ArrayList { RoleData.m_iRoleId, 3, 0 };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RECRUIT_COIN, list1);
    }
    
    /// <summary>
    /// Opens RecruitAwardPanel, records it with the skip manager and shows the stored effects. A
    /// guide recruit shows the guide-indexed item without the default flag, a single recruit shows
    /// item 0, and any other recruit continues the reward sequence.
    /// </summary>
    void ShowItemFun()
	{
        RecruitAwardPanel.GetInst().gameObject.SetActive(true);
        Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordOpenedUI((RecruitAwardPanel.GetInst().gameObject));
        ShowMaskState(false);
		ShowEffectState(true);
		if(!m_bGuideRecruit)
		{
			if(!m_bOneRecruit)
			{
                RecruitAwardPanel.GetInst().OnContinueFun();
			}
			else
			{
				RecruitAwardPanel.GetInst().ShowOneItemFun(0);
			}
		}
		else
		{
			RecruitAwardPanel.GetInst().ShowOneItemFun(RecruitAwardPanel.GetInst().m_GuideCount, false);
		}
	}

}
