/*
 * Runs a stage ladder screen. Init builds one pass button and one reward box per
 * EightFigure_Common row, placed at the row's PassPos and AwardBoxPos. ShowInfo repaints them from
 * BattleData.m_EightFigureInfo, where iCpId is the current stage counted from 1 and m_AwardType is
 * 0 while that stage is open to fight, 1 while its box can be claimed and 2 once claimed. Pass
 * buttons open the enemy lineup, which leads to HeroChoice through OnWarClick. Boxes send the
 * claim request, and the award panel's callback calls ShowInfo again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GameLogic.Load;
using Assets.Code.UI.Common;

public class EightFigurePanel : MonoBehaviour
{
	public Button m_RuleBtn;
	public Button m_ShopBtn;
	public Button m_ResetBtn;
	public Button m_BackBtn;
	public Button m_ExitBtn;

	public Image MainPanel;					///< 美工加景观图片
	public Text m_ResetCountTxt;
	public Text m_AnnounceText;

	public Image[] m_PassSpriteCon;			///< 关卡的 Icon 容器

	public Button m_DesCloseBtn;
	public GameObject m_DesCon;

	public Button m_GroupCloseBtn;			///< 军团关闭按钮
	public GameObject m_GroupCon;			///< 军团容器
	public Button m_WarBtn;
	public Text m_ArmyNameTxt;				///< 军团名字
	public Text m_ArmyNumTxt;				///< 人数/总数
	public RoleIconItem m_ArmyIconItem;		///< icon
	public GameObject m_ChoiceHeroBg;		///< 英雄背景
	public GameObject[] m_ArmyHeroBg;		///< 英雄背景对象数组 
	public ChoiceItem m_ChoiceItem;			///< 英雄信息面板
	public ChoiceItem[] m_ArmyHeroItem;		///< 英雄信息面板数组


	public Transform[]	ItemPos = new Transform[5];
	private Vector3 offset = new Vector3(-2.4f, 10.3f, 0);

	public GameObject m_FarPassItem;		
	public GameObject m_AwardBox;			///< 宝箱
	public Transform m_PassCon;				///< 关卡容器
	public GameObject m_ArrowCon;			///< 箭头指引容器

	public Text m_Text1;					///< 常量 100% 伤害获得宝箱
	public Text m_Text2;					///< 常量 重置
	public Text m_Text3;					///< 常量 通过任意关卡，每击杀一个敌将便可获得增加一定生命力
	public Text m_Text4;					///< 常量 攻击强度，初始为 0。每关通过挑战后将会增加下一关敌将的攻击强度。
	public Text m_Text5;					///< 常量 血量强度，初始为 0 。每关通过挑战后将会增加下一关敌将的血量强度。

	///< 属性
	bool isInit;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInst returns null once the panel is destroyed.
	/// </summary>
	public static EightFigurePanel inst;
	Transform _transform;
	public static EightFigurePanel GetInst()
	{
		return inst;
	}

	void OnDestroy()
	{
		inst = null;
	}

	private ConfigTable cfgTable = null;
	public static Dictionary<string, string> DataSigle = null;

	/// <summary>
	/// Static, so it holds the row count from the last Init of any instance.
	/// </summary>
	static int m_MaxCpId = 0;
	private EightFigureInfo m_FigureInfo;				///< 当前数据信息
	ConfigRow m_FigureInfoCfg;
	ConfigData m_FigureInfoData;

	/// <summary>
	/// Zero-based index of the current stage, iCpId minus 1.
	/// </summary>
	int m_PurPassIndex;

	void Awake()
	{
		// The panel registers itself and starts hidden; ShowInfo shows it.
		EightFigurePanel.inst = this;
		this.gameObject.SetActive(false);

		this._transform = this.transform;

		EventTriggerListener.Get(this.m_RuleBtn.gameObject).onClick = this.OnSelectClick;
		EventTriggerListener.Get(this.m_ShopBtn.gameObject).onClick = this.OnSelectClick;
		EventTriggerListener.Get(this.m_ResetBtn.gameObject).onClick = this.OnResetClick;
		EventTriggerListener.Get(this.m_BackBtn.gameObject).onClick = this.OnBackClick;
		EventTriggerListener.Get(this.m_ExitBtn.gameObject).onClick = this.OnExitClick;

		EventTriggerListener.Get(this.m_DesCloseBtn.gameObject).onClick = this.OnCloseClick;
		EventTriggerListener.Get(this.m_GroupCloseBtn.gameObject).onClick = this.OnCloseClick;
		EventTriggerListener.Get(this.m_WarBtn.gameObject).onClick = this.OnWarClick;

		// Five lineup slots are built once, so ItemPos needs at least five entries. Each slot gets
		// a background clone and a ChoiceItem clone under the same anchor, with the hero item
		// lifted by offset.
		m_ArmyHeroBg = new GameObject[5];
		m_ArmyHeroItem = new ChoiceItem[5];
		{
			GameObject cloneObj;
			ChoiceItem cloneIconItem;
			Transform tfm;
			for (int i = 0; i < 5; i++)
			{
				cloneObj = GameObject.Instantiate<GameObject>(m_ChoiceHeroBg);
				m_ArmyHeroBg[i] = cloneObj;
				
				tfm = cloneObj.transform;
				tfm.SetParent(ItemPos[i]);
				tfm.localScale = Vector3.one;
				tfm.localPosition = Vector3.zero;
				
				cloneIconItem = GameObject.Instantiate<ChoiceItem>(m_ChoiceItem).GetComponent<ChoiceItem>();
				m_ArmyHeroItem[i] = cloneIconItem;
				tfm = cloneIconItem.transform;
				tfm.SetParent(ItemPos[i]);
				tfm.localScale = Vector3.one;
				tfm.localPosition = Vector3.zero + offset;
				m_ArmyHeroBg[i].transform.GetChild(1).GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhu");
			}
		}
		
		// Every slot background gets the "zhu" sprite in the loop; the fifth slot's is then
		// replaced with "zhi".
		m_ArmyHeroBg[4].transform.GetChild(1).GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/zhi");

		m_DesCon.SetActive(false);
		m_GroupCon.SetActive(false);

		MaskBox(2);

		this.m_Text1.text = ConfigData.GetStaticText("80060");
		this.m_Text2.text = ConfigData.GetStaticText("40163");
		this.m_Text3.text = ConfigData.GetStaticText("80061");
		this.m_Text4.text = ConfigData.GetStaticText("80062");
		this.m_Text5.text = ConfigData.GetStaticText("80057");

		this.MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
		this.m_WarBtn.gameObject.GetComponent<Image>().sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/YZ_chuzhan");
	}

	void Start()
	{
		this.m_AnnounceText.text = ConfigData.GetStaticText("80063");
	}

	private bool m_bWar = false;				///< 是否是通过挑战后
	//请求打开某一层区王界的请求，如果有挑战的由这个接口调用配开
	//bNext 真代表服务器以通关下一层了，但是区王界的层数还没变，需要根据这个状态加以控制
	//bWar  真代表是闯关后回来的，需要判断宝箱领取状态（需要在领取奖励状态里），假代表是请求打开的需要在显示状态里
	public void ShowInfo(bool bNext = false, bool bWar = false)
	{
		// When lock 50 returns 0, the lock message is shown and nothing else runs.
		if (Lock.CheckLockState(50) == 0)
		{
			Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "50", "BattleID"), "0");
			return;
		}

		//关闭箭头框框
		this.m_ArrowCon.gameObject.SetActive(false);
		this.m_ArrowCon.transform.localScale = Vector3.zero;

		this.m_bWar = bWar;
		this.m_FigureInfo = BattleData.m_EightFigureInfo;

		// With no current stage, the server is asked to start the run and the panel is left as it
		// is.
		if (m_FigureInfo.iCpId <= 0)
		{
			/// 重置信息
			ArrayList list = new ArrayList() { RoleData.m_iRoleId };
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RESET_FIGURE_BEGIN, list);

			return;
		}
		else
		{
			// Init already refreshes the arrow, so only later calls refresh it here. Init must
			// have run before the code below, which reads cfgTable and the item lists.
			if (!isInit)
			{
				Init();
			}
			else
			{
				RefreArrowGuid();
			}
		}

		CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);
		this.gameObject.SetActive(true);

		SceneInit.m_iBattleType = 6;

		this.m_bClickState = true;
		// After a cleared stage, the rules and shop buttons stay locked for two seconds until
		// ShowAnimationFun unlocks them.
		if (bNext)
		{
			this.m_bClickState = false;
			Invoke("ShowAnimationFun", 2.0f);
		}

		// Remaining resets are the VIP limit minus resets used, e.g. limit 3 with 1 used leaves 2.
		// OnResetClick checks this count again and shows text 30138 at zero or below.
		m_ResetCount = VipLevel.GetVIPLevelLimit("EfReset", -1) - RoleData.m_iEBFWarCount;
		this.m_ResetCountTxt.text = string.Format(ConfigData.GetStaticText("30137"), m_ResetCount);

		if (m_ResetCount <= 0)
		{
			this.m_ResetBtn.enabled = false;

		}
		else
		{
			this.m_ResetBtn.enabled = true;
		}

		//关卡类型
		m_PurPassIndex = m_FigureInfo.iCpId - 1;

		//重置开箱子状态图
		for (int i = 1; i <= cfgTable.m_Data.Count; i++)
		{
			// All boxes go back to their not-yet-claimable look first. The lists and row keys "1"
			// to N must line up, with box i-1 belonging to row i.
			m_lstPassAwardCon[i - 1].m_StateImg.sprite = GetAwardBoxIcon(int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")));
		}
		

		// Type 0: only the current stage's button is clickable and lit.
		if (this.m_FigureInfo.m_AwardType == 0)
		{
			//不允许点击箱子
			for (int i = 1; i <= m_lstPassItemCon.Count; i++)
			{
				if (m_lstPassItemCon[i - 1].iCpId == this.m_FigureInfo.iCpId)
				{
					this.m_lstPassItemCon[i - 1].m_ShowBtn.interactable = true;
					m_lstPassItemCon[i - 1].m_PassState.sprite = GetPassIcon( int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")), true);
				}
				else
				{ 
					this.m_lstPassItemCon[i - 1].m_ShowBtn.interactable = false;
					m_lstPassItemCon[i - 1].m_PassState.sprite = GetPassIcon( int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")));
				}
			
			}
		}
		else if (this.m_FigureInfo.m_AwardType == 1)
		{
			// Type 1: the current box becomes claimable.
			ReShowBoxFun();
		}
		else
		{
			// Any other type, such as 2, requests the next stage; OnNextClick sends nothing on the
			// last stage.
			OnNextClick();
		}

		//去前一点开的箱子
		if (this.m_FigureInfo.iCpId - 1 > 0)
		{
			// Boxes of stages before the current one show as claimed: iCpId 5 marks boxes 1 to 4.
			int i;
			for (i = 1; i <= this.m_FigureInfo.iCpId - 1; i++)
			{
				this.m_lstPassAwardCon[i - 1].m_StateImg.sprite = GetAwardBoxIcon(int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")), 2);
			}

			// After the loop i equals iCpId, so with iCpId 12 and type 2 the box at index 11, row
			// "12", is also marked claimed.
			if (this.m_FigureInfo.iCpId == 12 && this.m_FigureInfo.m_AwardType == 2)
			{
				this.m_lstPassAwardCon[11].m_StateImg.sprite = GetAwardBoxIcon(int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")), 2);
			}
		}
	}

	List<FarAwardBox> m_lstPassAwardCon = new List<FarAwardBox>();
	List<FarPassItem> m_lstPassItemCon = new List<FarPassItem>();
	//初始化关卡
	public void Init()
	{
		isInit = true;
		cfgTable = ConfigData.GetValue("EightFigure_Common");
		// The row count sets the last stage for OnNextClick, OnBoxClick and the lineup counter.
		EightFigurePanel.m_MaxCpId = cfgTable.m_Data.Count;
		GameObject cloneObj;
		int iType = 0;
		FarPassItem  itemCon;
		FarAwardBox awardCon;
		string vector2;
		string[] vVector2;

		// Pass items and boxes are added in the same order, so index i-1 in both lists belongs to
		// stage i.
		for (int i = 1; i <= cfgTable.m_Data.Count; i++)
		{
			cloneObj = GameObject.Instantiate<GameObject>(this.m_FarPassItem);
			itemCon = cloneObj.GetComponent<FarPassItem>();
			this.m_lstPassItemCon.Add(itemCon);
			itemCon.iCpId = i;
			iType = int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType"));
			itemCon.m_ShowBtn.interactable = false;
			itemCon.m_PassState.sprite = GetPassIcon(iType);
			//parse pos
			vector2 = cfgTable.m_Data[i.ToString()].GetValue("PassPos");
			// Positions are "x,y" integers, so the string needs a comma; the object keeps its
			// prefab position when either part is empty.
			vVector2 = vector2.Split(',');
			cloneObj.transform.SetParent(this.m_PassCon);
			cloneObj.transform.localScale = Vector3.one;
			if(vVector2[0] != string.Empty && vVector2[1] != string.Empty)
				cloneObj.transform.localPosition = new Vector2(int.Parse(vVector2[0]), int.Parse(vVector2[1]));
			
			cloneObj = null;
			cloneObj = GameObject.Instantiate<GameObject>(this.m_AwardBox);
			awardCon = cloneObj.GetComponent<FarAwardBox>();
			awardCon.m_iCpId = i;
			awardCon.m_GetBtn.interactable = false;
			awardCon.m_StateImg.sprite = this.GetAwardBoxIcon(iType);
			m_lstPassAwardCon.Add(awardCon);
			//Pos
			vector2 = cfgTable.m_Data[i.ToString()].GetValue("AwardBoxPos");
			vVector2 = vector2.Split(',');
			cloneObj.transform.SetParent(this.m_PassCon);
			cloneObj.transform.localScale = Vector3.one;
			if(vVector2[0] != string.Empty && vVector2[1] != string.Empty)
				cloneObj.transform.localPosition = new Vector2(int.Parse(vVector2[0]), int.Parse(vVector2[1]));
		}

		// The arrow moves into the same container so its localPosition matches the stage objects.
		this.m_ArrowCon.transform.localScale = Vector3.zero;
		this.m_ArrowCon.transform.SetParent(this.m_PassCon);
		RefreArrowGuid();
	}

	private void RefreArrowGuid()
	{
		//箭头去刷新,根据当前的 cp 以及领取状态设置箭头框框
		var vector2 = Vector3.zero;

		int i = 0;
		// Finds the current stage: type 0 aims at its pass button, type 1 at its box, and type 2
		// leaves the target at zero.
		for (i = 0; i < m_lstPassItemCon.Count; i++)
		{
			if (m_lstPassItemCon[i].iCpId == m_FigureInfo.iCpId)
			{
				if (m_FigureInfo.m_AwardType == 0)
				{
					vector2 = m_lstPassItemCon[i].transform.localPosition;
				}
				else if (m_FigureInfo.m_AwardType == 1)
				{
					vector2 = m_lstPassAwardCon[i].transform.localPosition;
				}
				break;
			}
		}

		//已经全部通关了，最后一个格子已经领取
		if (i == this.m_lstPassItemCon.Count - 1 && m_FigureInfo.m_AwardType == 2)
		{
			// Reached when the stage found is the last one and its box is claimed, so the arrow is
			// hidden.
			this.m_ArrowCon.transform.localScale = Vector3.zero;
            this.m_ArrowCon.gameObject.SetActive(false);
		}
		else
		{
			this.m_ArrowCon.transform.localScale = Vector3.one;
			// A zero target, including an object placed exactly at the origin, leaves the arrow
			// where it was; otherwise it sits 36 units above the target.
			if (vector2 != Vector3.zero)
			{
				this.m_ArrowCon.transform.localPosition = new Vector3(vector2.x, vector2.y + 36, vector2.z);
				this.m_ArrowCon.gameObject.SetActive(true);
			}
		}
	}

	//通过关卡类型去获取相应的图片
	private Sprite GetPassIcon(int iType, bool isOpen = false)
	{
		// Types 1 to 3 pick a lit or grey sprite; any other type is logged and returns null.
		string image = string.Empty;
		switch (iType)
		{
			case 1:
				image = isOpen ? "JY_liang" : "JY_hui";
				break;

			case 2:
				image = isOpen ? "JY_liang_02" : "JY_liang_02_hui";
				break;

			case 3:
				image = isOpen ? "JY_liang_03" : "JY_liang_03_hui";
				break;

			default:
				Debug.Log("No Pass Type :" + isOpen + "  " + iType);
				break;
		}

		if (image != string.Empty)
		{
			return CSLoadAtlas.f_instance.LoadSprite("BattleUI/" + image);
		}
		return null;
	}

	//通过关卡类型去获取宝箱相应的状态
	//iState  0,未开启可领取 1，可领取 2，已领取
	private Sprite GetAwardBoxIcon(int iType, int iState = 0)
	{
		// Any state other than 0 or 1 uses the claimed sprite, so state 5 looks the same as 2.
		string image = string.Empty;
		switch (iType)
		{
			case 1:
				image = iState == 0 ? "BX_lingbuliao" : (iState == 1 ? "BX_kelingqu" : "BX_yiling");
				break;

			case 2:
				image = iState == 0 ? "BX_lingbuliao_yin" : (iState == 1 ? "BX_kelingqu_yin" : "BX_yiling_yin");
				break;

			case 3:
				image = iState == 0 ? "BX_lingbuliao_jin" : (iState == 1 ? "BX_kelingqu_jin" : "BX_yiling_jin");
				break;

			default:
				Debug.Log("No Award Type :" + iState + "  " + iType);
				break;
		}

		if (image != string.Empty)
		{
			return CSLoadAtlas.f_instance.LoadSprite("BattleUI/" + image);
		}

		return null;
	}
	
	//点击遮罩动画下掉，初始化箱子状态
	public void ShowDownAniFun()
	{
		// Only a claimable box needs re-enabling; the null check covers calls made before ShowInfo
		// has set the info.
		if (this.m_FigureInfo != null && this.m_FigureInfo.m_AwardType == 1)
		{
			ReShowBoxFun();
		}
	}

	void ReShowBoxFun()
	{
		//播放箱子声音
		AudioHelper.GetInst().PlayEffect(16, 0f, null, -1, 1f, 0.5f, 1f, false);

		// Only the current stage's box is made clickable, with its claimable sprite, and the loop
		// stops at the first match.
		for (int i = 1; i <= m_lstPassAwardCon.Count; i++)
		{
			if (m_lstPassAwardCon[i - 1].m_iCpId == m_FigureInfo.iCpId)
			{
				this.m_lstPassAwardCon[i - 1].m_GetBtn.interactable = true;
				//避免特殊关卡取表拿不到的情况
				this.m_lstPassAwardCon[i - 1].m_StateImg.sprite = GetAwardBoxIcon(int.Parse(cfgTable.m_Data[i.ToString()].GetValue("PassType")), 1);
				return;
			}
		}
	}

	//type 0 普通 1 光环 2精英
	void MaskBox(int nType = 0)
	{
		int i = 0;
		if (nType == 0)
		{
			for (i = 0; i < 3; i++)
			{
			}
		}
		else if (nType == 1)
		{
			for (i = 0; i < 3; i++)
			{
			}
		}
		else
		{
			for (i = 0; i < 3; i++)
			{
			}
		}
	}

	public void ReShowAwardFun()
	{
		this.m_ArrowCon.transform.localScale = Vector3.zero;
        this.m_ArrowCon.gameObject.SetActive(false);

		ShowOpenBoxState();
	}

	void ShowOpenBoxState()
	{
		// The award panel calls ReShowOpenBox when done, which reruns ShowInfo with default
		// arguments; clicks are unlocked at once here.
		GameAwardPanel.GetInst().ShowInfo(ReShowOpenBox);
		this.m_bClickState = true;
	}

	void ReShowOpenBox()
	{
		ShowInfo();
	}

	public void ShowModelCamera(bool bState = true)
	{
		if (bState)
		{
			// Only the true case does anything; OnWarClick passes false.
			if (this.m_FigureInfo != null && this.m_FigureInfo.m_AwardType == 1)
			{
				m_bWar = false;
				ReShowBoxFun();
			}
		}
	}

	//刷新军团状态
	void ShowGroupInfo()
	{
		// The counter shows current stage over row count, e.g. "(3/12)".
		string spriteNum = ConfigData.GetValue("PlayerTitle_Common", m_FigureInfo.m_TitleId.ToString(), "SpriteName");
		m_ArmyIconItem.ShowInfo(spriteNum, 0, false);
		m_ArmyNameTxt.text = m_FigureInfo.m_Name;
		m_ArmyNumTxt.text = string.Format("({0}/{1})", m_FigureInfo.iCpId, EightFigurePanel.m_MaxCpId);
		{
			HeroInfo hero, tempHero;
			ChoiceItem cell;
			// m_DefendHeroInfos and m_TempHeroInfos must each hold at least as many entries as the
			// five slots.
			for (int i = 0; i < m_ArmyHeroItem.Length; i++)
			{
				hero = m_FigureInfo.m_DefendHeroInfos[i];
				tempHero = m_FigureInfo.m_TempHeroInfos[i];
				cell = m_ArmyHeroItem[i];
				if (hero != null)
				{
					// When a temp hero exists, its level, stars, quality, HP and power are shown,
					// while Info and the maximum values come from the defending hero.
					HeroInfo showHero = tempHero != null ? tempHero : hero;
					cell.gameObject.SetActive(true);
					this.m_ArmyHeroBg[i].SetActive(false);
					cell.Info = hero;
					cell.IsShowMp = false;
					cell.EnterType = HeroChoice.EnterType.EBFPanel;
					cell.Lv = showHero.iLevel;
					cell.StarCtrl(showHero.iStarLevel);
					cell.Quality = showHero.iQuality;
					cell.IconBg.sprite = CSLoadAtlas.f_instance.LoadSprite(showHero.sIconBgName);
					cell.FrameTit.sprite = CSLoadAtlas.f_instance.LoadSprite(showHero.sFrameTit);
					// The HP bar is current HP over base HP plus the defender's bonus: 500 over
					// 900 plus 100 gives 0.5. A hero at 0 HP or below is marked dead.
					cell.Hp.value = showHero.fResHp * 1.0f / (showHero.iHp + hero.fAddHp);
					if (showHero.fResHp > 0)
					{
						cell.IsDead = false;
					}
					else
					{
						cell.IsDead = true;
					}

					// The MP bar is the shown power over the defender's iMaxPower.
					cell.Mp.value = showHero.fPower * 1.0f / hero.iMaxPower;
				}
				else
				{
					cell.gameObject.SetActive(false);
					this.m_ArmyHeroBg[i].SetActive(true);
				}
			}

		}
	}

	//点击军团跳转界面
	public void OnModelClick(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);

		// Once the current box is claimed, the lineup no longer opens.
		if (this.m_FigureInfo.m_AwardType == 2)
		{
			return;
		}
		
		this.m_GroupCon.SetActive(true);
		ShowGroupInfo();
	}

	//点击直接跳转到下一关
	void OnNextClick()
	{
		// Stops on the last stage: with 12 rows, index 11 sends nothing.
		if (m_PurPassIndex >= m_MaxCpId - 1)
		{
			return ;
		}
		
		// Sends the role id and the current stage id.
		ArrayList list = new ArrayList() { RoleData.m_iRoleId, this.m_FigureInfo.iCpId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RESET_FIGURE_NEXT, list, true);
	}

	//延时取消状态
	void ShowAnimationFun()
	{
		this.m_bClickState = true;
		// CancelInvoke drops any other pending call of this method.
		CancelInvoke("ShowAnimationFun");
	}

	//点击帮助和商店
	bool m_bClickState = true;							///< 点击状态
	private void OnSelectClick(GameObject obj)
	{
		// Locked while a claim or the post-stage delay is pending.
		if (!m_bClickState)
		{
			return;
		}

		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);

		if (obj == this.m_RuleBtn.gameObject)
		{
			this.m_DesCon.SetActive(true);
		}
		else if (obj == this.m_ShopBtn.gameObject)
		{
			// The UI state is saved before the shop opens on page 3, so going back can restore
			// this screen.
			CSUISkipMgr.f_instance.BeginSaveUIState();
			ShopPanel.GetInst().ShowPanel(3);
		}
	}

	//点击返回
	void OnBackClick(GameObject obj)
	{
		// Battle type 0 undoes the 6 set in ShowInfo.
		CSUISkipMgr.f_instance.ToLastUIState();
		SceneInit.m_iBattleType = 0;
		AudioHelper.GetInst().PlayEffect(9, 0f, null, -1, 1f, 0f, 1f, false);

		// When the recruit panel's flag is set, the pass info panel is also hidden and the flag
		// cleared.
		if (RecruitPanel.GetInst().m_bEBFBack)
		{
			PassInfoPanel.GetInst().gameObject.SetActive(false);
			RecruitPanel.GetInst().m_bEBFBack = false;
		}
	}

	//点击退出
	void OnExitClick(GameObject obj)
	{
		CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
		SceneInit.m_iBattleType = 0;
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);
	}

	void OnCloseClick(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(9, 0f, null, -1, 1f, 0f, 1f, false);
		if (obj == this.m_DesCloseBtn.gameObject)
		{
			this.m_DesCon.SetActive(false);
		}
		else if (obj == this.m_GroupCloseBtn.gameObject)
		{
			this.m_GroupCon.SetActive(false);
		}
	}

	int m_ResetCount = 0;

	//区王界重置
	void OnResetClick(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);

		string info;
		if (this.m_ResetCount <= 0)
		{
			info = ConfigData.GetStaticText("30138");
			// With no resets left, only a notice is shown; otherwise a confirm box runs
			// ResetMessage.
			MsgBoxPanel.GetInst().ShowInfo(info, null, 2);
		}
		else
		{
			info = ConfigData.GetStaticText("30139");
			MsgBoxPanel.GetInst().ShowInfo(info, ResetMessage, 0);
		}


	}

	void ResetMessage()
	{
		ArrayList list = new ArrayList() { RoleData.m_iRoleId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_RESET_FIGURE, list);
	}

	/// 点击宝箱
	public void OnBoxClick(GameObject obj)
	{
		// Claiming sends the role id and current stage id. It also locks the rules and shop
		// buttons until ShowOpenBoxState sets m_bClickState again.
		if (this.m_FigureInfo.m_AwardType == 1)	//领奖
		{
			AudioHelper.GetInst().PlayEffect(14, 0f, null, -1, 1f, 0f, 1f, false);

            ArrayList list = new ArrayList() { RoleData.m_iRoleId, this.m_FigureInfo.iCpId };
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_EIGHT_FIGURE_AWARD, list, true);
            this.m_bClickState = false;
		}
		// On the last stage with its box already claimed, notice 61022 is shown instead.
		if (this.m_FigureInfo.m_AwardType == 2 && m_PurPassIndex >= m_MaxCpId - 1)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61022"), null, 2);
		}
	}

	/// 点击出战
	public void OnWarClick(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(19, 0f, null, -1, 1f, 0f, 1f, false);

		this.m_GroupCon.SetActive(false);
		// The scene reads the pass id and battle type 6 to start the fight on the current stage.
		// The UI state is saved and this panel is recorded as closed before HeroChoice opens.
		SceneInit.m_PassId = m_FigureInfo.iCpId;
		SceneInit.m_iBattleType = 6;
		ShowModelCamera(false);
		CSUISkipMgr.f_instance.BeginSaveUIState();
		this.gameObject.SetActive(false);
		CSUISkipMgr.f_instance.RecordClosedUI(this.gameObject);
		//拿阵容，区王界是敌方阵容
		HeroChoice.GetInst().Open(HeroChoice.EnterType.EBFPanel);
	}
}
