/*
 * Drives the pre-battle panel for one stage. ShowInfo picks a config table from
 * SceneInit.m_iBattleType and the bFight flag, fills the star, enemy-hero, drop-item, cost and
 * count widgets, and stores the values it derives in fields. The button handlers then read those
 * fields: OnSweepFun checks tickets, strength and remaining count before sending a sweep request,
 * and OnWarFun and OnAgeWarClick check strength and counts before writing SceneInit and opening
 * HeroChoice. OnAddFun, BuyPassLimit and BuyCount price and request extra attempts, and
 * RefreshInfo recomputes ticket and count state after sweeps and purchases. One live instance is
 * reached through the static inst, which Awake sets and OnDestroy clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Assets.Code.RefreshSoldier;
using System.Collections.Generic;
using Assets.Code;
using Assets.Code.UI.Common;

public class PassBattlePanel : MonoBehaviour
{
	public Image MainPanel;
	public BagItem m_BagItem;
	public RawImage   m_PassRawImg;
	/// <summary>
	/// Awake replaces this with five clones of m_BagItem. Drop display fills these slots from index
	/// 0 and stops once all five are used.
	/// </summary>
	public List<BagItem> m_BagItemArr;
	public GameObject m_ParentObj;
	public GameObject m_PanelCon;
	public Text m_PassNameL;
	public Text m_PassDesL;
	public Text m_CostL;
	public Text m_CostValue;
	public Text m_PassNumL;
	public Text m_PassNumValue;
	public Text m_SweepTicketL;
	public Text m_SweepTicketValue;
	public Button m_OnceBtn;
	public Button m_TenBtn;
	public Button m_AddBtn;
	public Button m_WarBtn;
	public Button m_BackBtn;
	public Button m_ExitBtn;
	public Button m_HelpBtn;
	public GameObject m_StarCon;
	public GameObject m_CountCon;
	public GameObject m_SweepCon;
	public GameObject m_DisSweepCon;
	public Text m_DisSweepDes;
	public Image[] m_StarIcons;
	public HeroInfoItem m_HeroInfoItem;
	/// <summary>
	/// Awake replaces this with five clones of m_HeroInfoItem, with slot i parented to m_Pos[i].
	/// ShowInfo shows the first five entries of lstNpcId here.
	/// </summary>
	public  HeroInfoItem[] m_HeroItems;


	/// <summary>
	/// Awake indexes entries 0 to 4, so this array needs at least five transforms.
	/// </summary>
	public Transform[] m_Pos = new Transform[5];
	/// <summary>
	/// Enemy NPC ids gathered by ShowInfo or InitBattle and cleared at the start of each. Their
	/// order decides which enemies land in the five display slots.
	/// </summary>
	public List<int> lstNpcId = new List<int>();
	private ConfigRow mZoneInfoCfg;
	private ConfigRow m_PassInfoCfg;
	private int m_PassId = 0;
	private int m_HelpId = 0;
	private int m_ZoneId = 0;
	/// <summary>
	/// Copy of SceneInit.m_iBattleType taken in ShowInfo. ShowStar reads this copy, while most
	/// other methods read SceneInit directly.
	/// </summary>
	private int m_iBattleType = 0;
	/// <summary>
	/// Set only on the bFight path of ShowInfo. OnSweepFun, OnAddFun, BuyPassLimit and BuyCount
	/// read its members, so those paths require it to be non-null.
	/// </summary>
	private ChaperInfo m_ChaperInfo = null;
	private bool _move;
	private ConfigRow m_HeroCampCfg;
	/// <summary>
	/// Number of sweeps the ten-sweep button asks for. It is the smaller of remaining attempts and
	/// owned tickets, or 10 when the stage has no limit.
	/// </summary>
	private int m_WarCount;
	/// <summary>
	/// Attempt limit from the LimitCount column. RefreshInfo treats -1 as no limit, and the
	/// non-fight path forces 10.
	/// </summary>
	private int m_iLimitCount;
	/// <summary>
	/// Owned sweep tickets, refreshed by RefreshInfo.
	/// </summary>
	private int m_iSweepNum;
	/// <summary>
	/// CostStrength plus EnterCost for one attempt. A sweep of N needs N times this amount.
	/// </summary>
	private int m_iStrengthCost;
	/// <summary>
	/// Price computed in BuyPassLimit and compared with RoleData.GoldNum in BuyCount, so BuyCount
	/// relies on BuyPassLimit having run first.
	/// </summary>
	private int m_BuyCost;

	/// <summary>
	/// ShowLabel replaces this with a comma split of a static text. RefreshInfo indexes it by the
	/// remaining count, so that count must stay within the number of entries.
	/// </summary>
	private string[] m_CountStr = new string[11];
	/// <summary>
	/// Non-fight stages force 2, which makes ShowStar show the sweep area.
	/// </summary>
	private int m_PassType = 1;//1.普通副本 2.精英副本
	private bool m_bFight = true;

	public Text m_Text1;
	public Text m_Text2;
	public Text m_Text3;
	public Text m_Text4;
	public Text m_Text5;
	public Text m_Text6;
	public Text m_Text7;
	/// <summary>
	/// Config table chosen in ShowInfo. It also decides whether drops are parsed as a comma list or
	/// as JSON.
	/// </summary>
	private string m_DicName = "City_Common";
	/// <summary>
	/// Debounce flag. Sending a sweep clears it, and ChangeBtnState sets it back after 0.4 s or 1.0
	/// s, so taps inside that window are ignored.
	/// </summary>
	private bool m_bClickState = true;
	/// <summary>
	/// Remaining attempts. Any value at or below 0 sends the player to BuyPassLimit instead of
	/// battle.
	/// </summary>
	private int m_PassHaveCount = 1;
	/// <summary>
	/// Value of the BattleScene column, copied into SceneInit.m_sceneObjName by DealWarFun.
	/// </summary>
	private string m_BattleSceneName = "1001";

	private Text _tenBtnLbl;
	public static bool b_ToAcquire = false;
	private Transform _transform;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInst returns null before the panel wakes or
	/// after it is destroyed.
	/// </summary>
	public static PassBattlePanel inst;
	public static PassBattlePanel GetInst()
	{
		return inst;
	}
    #region 初始化
    private void OnDestroy()
    {
        inst = null;
    }
    /// <summary>
    /// Runs once. It caches references, hides the panel, wires the buttons and builds the five item
    /// and hero slots that ShowInfo later fills.
    /// </summary>
    void Awake()
    {
		inst = this;
		_transform = transform;

		_tenBtnLbl = m_TenBtn.GetComponentInChildren<Text>();

		// The panel starts hidden and ShowInfo activates it.
		transform.gameObject.SetActive(false);
		// Both sweep buttons share OnSweepFun, which tells them apart by comparing the clicked
		// object with m_TenBtn.
		EventTriggerListener.Get(m_OnceBtn.gameObject).onClick = OnSweepFun;
		EventTriggerListener.Get(m_TenBtn.gameObject).onClick = OnSweepFun;
		EventTriggerListener.Get(m_WarBtn.gameObject).onClick = OnWarFun;
		EventTriggerListener.Get(m_AddBtn.gameObject).onClick = OnAddFun;
		m_BackBtn.onClick.AddListener(OnBackFun);
		m_ExitBtn.onClick.AddListener(OnExitFun);

		m_BagItemArr = new List<BagItem>();
		m_HeroItems = new HeroInfoItem[5];
		for (int i = 0; i < 5; i++)
		{
			BagItem nBagItem = GameObject.Instantiate<BagItem>(m_BagItem);
			m_BagItemArr.Add(nBagItem);
			nBagItem.gameObject.SetActive(false);
			nBagItem.transform.SetParent(m_ParentObj.transform);
			nBagItem.transform.localScale = Vector3.one;
			// The LayoutElement gives each clone a fixed 100 by 100 preferred size inside the
			// parent layout.
			var layoutElement = nBagItem.gameObject.AddComponent<LayoutElement>();
			layoutElement.preferredWidth = 100;
			layoutElement.preferredHeight = 100;

			HeroInfoItem nHeroInfoItem = GameObject.Instantiate<HeroInfoItem>(m_HeroInfoItem).GetComponent<HeroInfoItem>();
			nHeroInfoItem.gameObject.SetActive(false);
			nHeroInfoItem.transform.SetParent(m_Pos[i]);
			nHeroInfoItem.transform.localScale = Vector3.one;
			nHeroInfoItem.transform.localPosition = Vector3.zero;
			m_HeroItems[i] = nHeroInfoItem;
		}
		ShowLabel();

		MainPanel.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/quwangjidi");
	}
	/// <summary>
	/// Opens the help panel for the HardInfoId that ShowInfo stored in m_HelpId.
	/// </summary>
	void OnHelpFun(GameObject go)
	{
		BattleHelpPanel.GetInst().OpenPanel(m_HelpId);
	}
	private void ShowLabel()
	{
		m_Text1.text = ConfigData.GetStaticText("80052");
		m_Text2.text = ConfigData.GetStaticText("80053");
		m_Text3.text = ConfigData.GetStaticText("80054");
		m_Text4.text = ConfigData.GetStaticText("80055");
		m_Text5.text = ConfigData.GetStaticText("80056");
		m_Text7.text = ConfigData.GetStaticText("30037");
		m_PassNumL.text = ConfigData.GetStaticText("30037");
		m_CountStr = ConfigData.GetStaticText("81055").Split(',');
	}
	#endregion
    public static List<HeroInfo> Enmeys = new List<HeroInfo>();
	/// <summary>
	/// 关卡
	/// </summary>
	/// <param name="bFight">是否出战</param>
	public void ShowInfo(int iZoneId, int iPassId = 0, ChaperInfo nChaperInfo = null, bool bFight = true)
	{
		// Calling this again rebuilds the whole panel, because lstNpcId, Enmeys, the item slots,
		// pending invokes and the click flag are all reset below.
		transform.gameObject.SetActive(true);
		CheckGuide();
        CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
		lstNpcId.Clear();
		// Cancels any pending ChangeBtnState from the previous stage; m_bClickState is then set to
		// true directly.
		CancelInvoke();
		mZoneInfoCfg = ConfigData.GetValue("State_Common", iZoneId.ToString());
		// Cleared for every stage. Only the type 3 path sets it again, through ShowCountry.
		SceneInit.m_PassCitys = null;
		m_PassId = iPassId;
		m_ZoneId = iZoneId;
		m_bClickState = true;
		m_bFight = bFight;
		int i = 0;
		m_iBattleType = SceneInit.m_iBattleType;
		// Fight stages use City_Common for type 0 and EliteBattle_Common for any other type.
		if (bFight)
		{
			if (SceneInit.m_iBattleType == 0)
			{
				m_DicName = "City_Common";
			}
			else
			{
				m_DicName = "EliteBattle_Common";
			}
			m_PassInfoCfg = ConfigData.GetValue(m_DicName, iPassId.ToString());
			// Read before ShowStar below, which uses it to decide whether the star and sweep areas
			// appear.
			m_PassType = int.Parse(m_PassInfoCfg.GetValue("PassType"));

			m_ChaperInfo = nChaperInfo;
			if (nChaperInfo == null)
			{
				ShowStar(0);
			}
			else
			{
				ShowStar(nChaperInfo.iMaxStar);
			}
		}
		else//资源副本或城池战
		{
			// For type 2 the star count comes from the capital's source list at the index whose id
			// equals iPassId. If the capital exists but no id matches, ShowStar is not called, and
			// the star widgets keep their previous state.
			if (SceneInit.m_iBattleType == 2)
			{
				m_DicName = "OutputGame_Common";
				CapitalInfo iCapitalInfo = ZoneData.GetCapitalInfo(iZoneId);
				int iMaxStar = 0;
				if (iCapitalInfo != null)
				{
					for (i = 0; i < iCapitalInfo.iSourceIDArr.Count; i++)
					{
						if (iPassId == iCapitalInfo.iSourceIDArr[i])
						{
							iMaxStar = iCapitalInfo.iStarArr[i];
							ShowStar(iMaxStar);
							break;
						}
					}
				}
				else
				{
					ShowStar(0);
				}
			}
			else
			{
				m_DicName = "CountryGame_Common";
				ZoneWarInfo iZoneWarInfo = ZoneData.GetZoneWarInfo(iZoneId);
				if (iZoneWarInfo != null && iZoneWarInfo.iStar > 0)
				{
					ShowStar(iZoneWarInfo.iStar);
				}
				else
				{
					ShowStar(0);
				}
			}
			// ShowStar has already run on this path; for types 2 and 3 it only hides the star
			// area, so forcing m_PassType afterwards does not change what it showed.
			m_PassInfoCfg = ConfigData.GetValue(m_DicName, iPassId.ToString());
			m_PassType = 2;
		}
		// The "as Texture" cast yields null if the loaded asset is not a Texture.
		m_PassRawImg.texture = Resources.Load(m_PassInfoCfg.GetValue("PassDesImg")) as Texture;
		m_HelpId = int.Parse(m_PassInfoCfg.GetValue("HardInfoId"));

		// Type 3 skips enemy collection. lstNpcId stays empty from the clear above, so every hero
		// slot is hidden.
		if (SceneInit.m_iBattleType != 3)
		{
			string m_HeroIdArrStr = m_PassInfoCfg.GetValue("PassHero");
			string m_TwoHeroIdArrStr = m_PassInfoCfg.GetValue("PassHeroTwo");
			string m_StartSpawnHeroOne = m_PassInfoCfg.GetValue("StartSpawnHeroOne");
			string m_StartSpawnHeroTwo = m_PassInfoCfg.GetValue("StartSpawnHeroTwo");

			// An empty column becomes null, and its loop below is skipped.
			string[] m_HeroIdArr = m_HeroIdArrStr == string.Empty ? null : m_HeroIdArrStr.Split(',');
			string[] m_TwoHeroIdArr = m_TwoHeroIdArrStr == string.Empty ? null : m_TwoHeroIdArrStr.Split(',');
			string[] m_StartSpawnHeroOneArr = m_StartSpawnHeroOne == string.Empty ? null : m_StartSpawnHeroOne.Split(',');
			string[] m_StartSpawnHeroTwoArr = m_StartSpawnHeroTwo == string.Empty ? null : m_StartSpawnHeroTwo.Split(',');

			// Collection order is: side-two heroes, side-two start spawns, invoked spawns (inner
			// list 1, then 0), side-one heroes, side-one start spawns. Non-positive and duplicate
			// ids are skipped, except for invoked spawns, which are appended as given. Example:
			// PassHeroTwo "5,0,5" adds only 5.
			if (m_TwoHeroIdArr != null)
			{
				for (i = 0; i < m_TwoHeroIdArr.Length; i++)
				{
					if (int.Parse(m_TwoHeroIdArr[i]) > 0 && !lstNpcId.Contains(int.Parse(m_TwoHeroIdArr[i])))
					{
						lstNpcId.Add(int.Parse(m_TwoHeroIdArr[i]));
					}
				}
			}

			if (m_StartSpawnHeroTwoArr != null)
			{
				for (i = 0; i < m_StartSpawnHeroTwoArr.Length; i++)
				{
					// Each start-spawn id looks up a CityStartSpawnHero_Client row. Only rows with
					// SpawnSide "Enemy" contribute their SpawnHeroID.
					m_HeroCampCfg = ConfigData.GetValue("CityStartSpawnHero_Client", m_StartSpawnHeroTwoArr[i]);
					if (int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID")) > 0 && !lstNpcId.Contains(int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID"))))
					{
						if (m_HeroCampCfg.GetValue("SpawnSide") == "Enemy")
						{
							lstNpcId.Add(int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID")));
						}
					}
				}
			}
			// Stays -1 when the column is empty, and is passed as -1 to GetInvokeSpawnHero.
			int HeroOneInvokeId = -1;
			int HeroTwoInvokeId = -1;
			string m_InvokeSpawnHero = m_PassInfoCfg.GetValue("InvokeSpawnHero");
			string m_InvokeSpawnHeroTwo = m_PassInfoCfg.GetValue("InvokeSpawnHeroTwo");
			if (!m_InvokeSpawnHero.Equals(string.Empty))
			{
				HeroOneInvokeId = int.Parse(m_InvokeSpawnHero);
			}
			if (!m_InvokeSpawnHeroTwo.Equals(string.Empty))
			{
				HeroTwoInvokeId = int.Parse(m_InvokeSpawnHeroTwo);
			}
			// The returned list must contain at least two inner lists, because indexes 1 and 0 are
			// both read.
			List<List<int>> invokeTotalList = CSCitySpawnHeroMgr.GetInvokeSpawnHero(HeroOneInvokeId, HeroTwoInvokeId);
			for (int k = 0; k < invokeTotalList[1].Count; k++)
			{
				lstNpcId.Add(invokeTotalList[1][k]);
			}
			for (int n = 0; n < invokeTotalList[0].Count; n++)
			{
				lstNpcId.Add(invokeTotalList[0][n]);
			}

			if (m_HeroIdArr != null)
			{
				for (i = 0; i < m_HeroIdArr.Length; i++)
				{
					if (int.Parse(m_HeroIdArr[i]) > 0 && !lstNpcId.Contains(int.Parse(m_HeroIdArr[i])))
					{
						lstNpcId.Add(int.Parse(m_HeroIdArr[i]));
					}
				}
			}

			if (m_StartSpawnHeroOneArr != null)
			{
				for (i = 0; i < m_StartSpawnHeroOneArr.Length; i++)
				{
					m_HeroCampCfg = ConfigData.GetValue("CityStartSpawnHero_Client", m_StartSpawnHeroOneArr[i]);
					if (int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID")) > 0 && !lstNpcId.Contains(int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID"))))
					{
						if (m_HeroCampCfg.GetValue("SpawnSide") == "Enemy")
						{
							lstNpcId.Add(int.Parse(m_HeroCampCfg.GetValue("SpawnHeroID")));
						}
					}
				}
			}
		}

		// Slot i shows lstNpcId[i] when it exists and is positive, mapping the NPC id to a HeroID
		// through NPC_Common. Ids beyond the fifth are neither shown nor added to Enmeys.
		int m_HeroId = 0;
		HeroInfo nHeroInfo;
		Enmeys.Clear();
		for (i = 0; i < m_HeroItems.Length; i++)
		{
			if (i < lstNpcId.Count && lstNpcId[i] > 0)
			{
				m_HeroId = int.Parse(ConfigData.GetValue("NPC_Common", lstNpcId[i].ToString(), "HeroID"));
				nHeroInfo = HeroData.GetLocalHeroInfo(m_HeroId, true);
				Enmeys.Add(nHeroInfo);
				m_HeroItems[i].gameObject.SetActive(true);
				m_HeroItems[i].ShowInfo(nHeroInfo, 2, m_PassId, true, true, true, false);
			}
			else
			{
				m_HeroItems[i].gameObject.SetActive(false);
			}
		}
		// Every item slot is hidden first, so drops from a previously shown stage do not linger.
		for (i = 0; i < m_BagItemArr.Count; i++)
		{
			m_BagItemArr[i].gameObject.SetActive(false);
		}
		String str_passFallItem = m_PassInfoCfg.GetValue("PassFallItem");
		// "-1" means the stage has no drops. OutputGame_Common stores drops as JSON handled by
		// SetItemInfo; other tables store a comma list of item ids. In the list, slot i matches
		// entry i, so an unknown id leaves a gap. Example: "101,999,102" with 999 unknown shows
		// slots 0 and 2.
		if (str_passFallItem != "-1")
		{
			if (m_DicName != "OutputGame_Common")
			{
				string[] m_PassFallItemArr = str_passFallItem.Split(',');
				for (i = 0; i < m_PassFallItemArr.Length; i++)
				{
					if (i >= m_BagItemArr.Count)
					{
						break;
					}
					ItemInfo nItemInfo = ItemData.GetLocalItemInfo(int.Parse(m_PassFallItemArr[i]));
					if (nItemInfo != null)
					{
						BagItem nBagItem = m_BagItemArr[i];
						nBagItem.gameObject.SetActive(true);
						nBagItem.Info = nItemInfo;
						nBagItem.SetInfo(nItemInfo.iListID, nItemInfo.sIcon, nItemInfo.sIconBg, nItemInfo.iQuality, null,nItemInfo.iFormatIndex);
						nBagItem.background.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(nItemInfo.sIconBg);
					}
				}
			}
			else
			{
				SetItemInfo(str_passFallItem);
			}
		}

		m_PassNameL.text = m_PassInfoCfg.GetValue("PassName");
		m_PassDesL.text = m_PassInfoCfg.GetValue("PassDes");
		// Example: CostStrength 6 and EnterCost 0 give 6, so a sweep of ten needs 60 strength.
		m_iStrengthCost = int.Parse(m_PassInfoCfg.GetValue("CostStrength")) + int.Parse(m_PassInfoCfg.GetValue("EnterCost"));
		m_DisSweepDes.text = ConfigData.GetStaticText("30031");
		m_CostL.text = ConfigData.GetStaticText("30004");
		m_CostValue.text = m_iStrengthCost.ToString();
		if (bFight)
		{
			m_iLimitCount = int.Parse(m_PassInfoCfg.GetValue("LimitCount"));
		}
		else
		{
			m_iLimitCount = 10;
		}
		m_BattleSceneName = m_PassInfoCfg.GetValue("BattleScene");
		// Type 2 hides the count area but keeps the add button, and reads its count from
		// CAPITAL_COUNT. Type 3 shows the VIP limit minus used attempts; a limit of 5 with 2 used
		// shows "3/5", while m_PassHaveCount takes the full 5. All other types go through
		// RefreshInfo.
		if (SceneInit.m_iBattleType == 2)
		{
			ShowCountCon(false, true);
			m_PassHaveCount = int.Parse(ConfigData.GetValue("InitValues_Common", "CAPITAL_COUNT", "Value"));
		}
		else if (SceneInit.m_iBattleType == 3)
		{
			ShowCountCon(true, false);
			int iMaxLimiCount=  VipLevel.GetVIPLevelLimit("PowerBattleCount");
			m_PassNumValue.text = string.Format("{0}/{1}",   iMaxLimiCount - RoleData.m_iZoneWarCount, iMaxLimiCount);
			m_PassHaveCount = iMaxLimiCount;
			ShowCountry();
		}
		else
		{
			RefreshInfo();
		}

		m_WarBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("80054");//出战

		// For type 0, a saved hero selection whose first entry is non-zero switches the label to
		// the continue text.
		if (SceneInit.m_iBattleType == 0)
		{
			List<int> heroList = SceneBase.GetSelectHero(m_PassId, true);
			if (heroList[0] != 0)
			{
				m_WarBtn.GetComponentInChildren<Text>().text = ConfigData.GetStaticText("80069");//继续出战
			}
		}
	}

	/// <summary>
	/// Decodes a JSON object whose keys are item ids and whose values are counts, for example
	/// {"101":5}. Each key fills the next slot and passes its count as display text. iPos advances
	/// even for unknown ids, leaving that slot hidden. Slot order follows Hashtable enumeration,
	/// which does not keep the string's order.
	/// </summary>
	public void SetItemInfo(string fallItemStr)
	{
		Hashtable FallItemTable = MiniJSON.jsonDecode(fallItemStr) as Hashtable;
		ItemInfo nItemInfo;
		int iPos = 0;
		foreach (DictionaryEntry item in FallItemTable)
		{
			if (iPos >= m_BagItemArr.Count)
			{
				break;
			}
			nItemInfo = ItemData.GetLocalItemInfo(int.Parse(item.Key.ToString()));
			if (nItemInfo != null)
			{
				BagItem nBagItem = m_BagItemArr[iPos];
				nBagItem.gameObject.SetActive(true);
				nBagItem.Info = nItemInfo;
				nBagItem.SetInfo(nItemInfo.iListID, nItemInfo.sIcon, nItemInfo.sIconBg, nItemInfo.iQuality, item.Value.ToString(),nItemInfo.iFormatIndex);
				nBagItem.background1.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(nItemInfo.sIconBg);
			}
			iPos++;
		}
	}



	//用于城池战初始化 
	public void InitBattle(int iZoneId)
	{
		// Prepares lstNpcId for a city battle without showing the panel. It reads the
		// CountryGame_Common row for the zone id, updates the stars and collects positive, unique
		// PassHero ids. It leaves the hero slots and Enmeys untouched, and ShowStar uses
		// m_iBattleType from the last ShowInfo.
		lstNpcId.Clear();
		m_DicName = "CountryGame_Common";
		m_PassInfoCfg = ConfigData.GetValue(m_DicName, iZoneId.ToString());
		ZoneWarInfo iZoneWarInfo = ZoneData.GetZoneWarInfo(iZoneId);
		if (iZoneWarInfo != null && iZoneWarInfo.iStar > 0)
		{
			ShowStar(iZoneWarInfo.iStar);
		}
		else
		{
			ShowStar(0);
		}

		int i = 0;

		string m_HeroIdArrStr = m_PassInfoCfg.GetValue("PassHero");
		string[] m_HeroIdArr = m_HeroIdArrStr == string.Empty ? null : m_HeroIdArrStr.Split(',');
		if (m_HeroIdArr != null)
		{
			for (i = 0; i < m_HeroIdArr.Length; i++)
			{
				if (int.Parse(m_HeroIdArr[i]) > 0 && !lstNpcId.Contains(int.Parse(m_HeroIdArr[i])))
				{
					lstNpcId.Add(int.Parse(m_HeroIdArr[i]));
				}
			}
		}
	}

	private void ShowCountCon(bool bState, bool bBtnState = true)
	{
		m_CountCon.SetActive(bState);
		m_AddBtn.gameObject.SetActive(bBtnState);
	}

	/// <summary>
	/// Splits the LimitHero column into SceneInit.m_PassCitys, which ShowInfo cleared earlier.
	/// </summary>
	private void ShowCountry()
	{
		string cityStr = m_PassInfoCfg.GetValue("LimitHero");
		string[] cityArr = cityStr.Split(',');
		SceneInit.m_PassCitys = cityArr;
	}

	/// <summary>
	/// The star area appears only for types 0 and 1. Normal stages (m_PassType 1) hide both the
	/// star and sweep areas. Other stages show them and enable the sweep buttons only at exactly 3
	/// stars with feature lock 14 open. The first Num icons are then shown; Num 2 with three icons
	/// shows two.
	/// </summary>
	private void ShowStar(int Num)
	{
		bool state = m_iBattleType <= 1;
		m_StarCon.SetActive(state);
		if (!state)
		{
			return;
		}
		if (m_PassType == 1)
		{
			m_StarCon.SetActive(false);
			m_SweepCon.SetActive(false);
		}
		else
		{
			m_StarCon.SetActive(true);
			m_SweepCon.SetActive(true);
			// activeInHierarchy is also false when a parent is inactive, and in that case the
			// buttons keep their current interactable state.
			if (m_SweepCon.gameObject.activeInHierarchy)
			{
				//3星 且 功能锁开放
				if (Num == 3 && Lock.CheckLockState(14) > 0)
				{
					m_OnceBtn.interactable = true;
					m_TenBtn.interactable = true;
				}
				else
				{
					m_OnceBtn.interactable = false;
					m_TenBtn.interactable = false;
				}
			}
		}

		for (int i = 0; i < m_StarIcons.Length; i++)
		{
			if (i < Num)
			{
				m_StarIcons[i].gameObject.SetActive(true);
			}
			else
			{
				m_StarIcons[i].gameObject.SetActive(false);
			}
		}
	}



    /// <summary>
    /// Re-enables sweep taps. The explicit CancelInvoke also drops any other pending call to this
    /// method.
    /// </summary>
    void ChangeBtnState()
    {
        this.m_bClickState = true;
        CancelInvoke("ChangeBtnState");
    }

	#region 扫荡
	/// <summary>
	/// Checks run in a fixed order, and the first failing check shows its message and returns:
	/// feature lock, chapter stars, VIP for the ten-sweep, then resources.
	/// </summary>
	void OnSweepFun(GameObject obj)
	{
		AudioHelper.GetInst().PlayEffect(71, 0, null);
		int SweepNum = 1;
		string msg = string.Empty;
        if (Lock.CheckLockState(14) <= 0)
        {
			Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "14", "BattleID"), "0");
            return;
        }
        // The three-star rule is read from m_ChaperInfo here, even though ShowStar already
        // disabled the buttons below 3 stars.
        if (m_ChaperInfo.iMaxStar < 3)
        {
            msg = string.Format(ConfigData.GetStaticText("30033"), 3);
            MsgBoxPanel.GetInst().ShowInfo(msg, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
            return;
        }
		// The VIP requirement applies only when ApplicationEntry.bVip is set. The ten-sweep
		// actually requests m_WarCount, which can be fewer than ten.
		if (obj == m_TenBtn.gameObject)
		{
			int vipLv = int.Parse(ConfigData.GetValue("InitValues_Common", "WIPE_VIP", "Value"));
			if (vipLv > RoleData.VipLv && ApplicationEntry.bVip)
			{
				msg = string.Format(ConfigData.GetStaticText("30034"), vipLv);
				MsgBoxPanel.GetInst().ShowInfo(msg, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
			SweepNum = m_WarCount;
		}
		else
		{
			SweepNum = 1;
		}
		
		// Example: 4 tickets, 30 strength, a cost of 6 and 3 remaining give m_WarCount 3. The
		// ten-sweep then needs 18 strength and sends a count of 3. If only m_WarCount is 0, none
		// of the branches below match and the tap does nothing.
		if (m_iSweepNum >= SweepNum && RoleResData.GetCount(ResType.STRENTH) >= SweepNum * m_iStrengthCost && m_PassHaveCount > 0 && m_WarCount > 0)
		{//扫荡
            // A tap during the debounce window returns here silently.
            if (!m_bClickState)
            {
                return;
            }
            m_bClickState = false;
            if (SweepNum == 1)
            {
                Invoke("ChangeBtnState", 0.4f);
            }
            else
            {
                Invoke("ChangeBtnState", 1.0f);
            }
			// Payload order is role id, zone id, pass id, sweep count, battle type.
			ArrayList msgData = new ArrayList();
			msgData.Add(RoleData.m_iRoleId);
			msgData.Add(m_ZoneId);
			msgData.Add(m_PassId);
			msgData.Add(SweepNum);
			msgData.Add(SceneInit.m_iBattleType);
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_SWEEP, msgData);
		}
		else if (m_iSweepNum < SweepNum || m_iSweepNum <= 0)
		{
			// Ticket shortage is tested before strength, so it wins when both are short.
			msg = ConfigData.GetStaticText("30035");//扫荡券不足, 无法扫荡
			MsgBoxPanel.GetInst().ShowInfo(msg, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
		}
		else if (RoleResData.GetCount(ResType.STRENTH) < SweepNum * m_iStrengthCost)
		{
			msg = ConfigData.GetStaticText("30036");
			// The confirm callback BuyStrength opens the strength purchase.
			MsgBoxPanel.GetInst().ShowInfo(msg, BuyStrength, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
		}
		else if (m_PassHaveCount <= 0)
		{
			BuyPassLimit();
		}
    }

	/// <summary>
	/// Shows the result for iCount, then recomputes ticket and count fields from current data.
	/// </summary>
	public void ReSweepResultFun(int iCount)
	{
		ResultPanel.GetInst().ShowInfo(iCount);
		RefreshInfo();
	}
	#endregion

	/// <summary>
	/// 根据实际 道具数量  最高扫荡次数（ vip  剩余次数   10次）来判断是否可以扫荡
	/// </summary>
	public void RefreshInfo()
	{
		// Types 2 and 3 keep the counts that ShowInfo set directly.
		if (SceneInit.m_iBattleType == 2 || SceneInit.m_iBattleType == 3)
		{
			return;
		}
		int iItemHaveNum = 0;
		// A missing ticket item counts as 0 owned.
		if (ItemData.GetItemInfo(BaseData.iSweepId, false) == null)
		{
			iItemHaveNum = 0;
		}
		else
		{
			iItemHaveNum = ItemData.GetItemInfo(BaseData.iSweepId, false).iHaveNum;
		}
		m_iSweepNum = iItemHaveNum;

        // An unlimited stage hides the count area and add button, and sets m_WarCount to 10 and
        // m_PassHaveCount to 1.
        if (m_iLimitCount == -1)
		{
			ShowCountCon(false, false);
			_tenBtnLbl.text = string.Format(ConfigData.GetStaticText("30038"),m_CountStr[10]);
            m_WarCount = 10;
            m_PassHaveCount = 1;
		}
		else
		{
			ShowCountCon(m_bFight, true);
			int nChapterCount = 0;
			if (m_ChaperInfo != null)
			{
				nChapterCount = m_ChaperInfo.iLimitCount;
			}
            // Example: limit 10 with 7 used shows "3/10" and hides the add button. With 2 tickets,
            // m_WarCount is 2, m_PassHaveCount is 3 and the label uses m_CountStr[3].
            int k_iLimitCount = m_iLimitCount - nChapterCount;
			m_PassNumValue.text = string.Format("{0}/{1}", k_iLimitCount, m_iLimitCount);

			if (m_iLimitCount - nChapterCount <= 0)
			{
				m_AddBtn.gameObject.SetActive(true);
			}
			else
			{
				m_AddBtn.gameObject.SetActive(false);
			}

            if (k_iLimitCount <= iItemHaveNum)
            {
                m_WarCount = k_iLimitCount;
            }
            else
            {
                m_WarCount = iItemHaveNum;
            }
			m_PassHaveCount = m_iLimitCount - nChapterCount;

			if (m_SweepCon.activeSelf && m_bFight)
			{
				if (k_iLimitCount == 0)
				{
					_tenBtnLbl.text = ConfigData.GetStaticText("81059");
				}
				else
				{
					_tenBtnLbl.text = string.Format(ConfigData.GetStaticText("30038"), m_CountStr[k_iLimitCount]);
				}
			}
			else
			{
				_tenBtnLbl.text = string.Format(ConfigData.GetStaticText("30038"),m_CountStr[10]);
			}
	    }
		m_SweepTicketL.text = ConfigData.GetStaticText("30039");
		m_SweepTicketValue.text = iItemHaveNum.ToString();
	}

	#region 出战
	/// <summary>
	/// 出战
	/// </summary>
	/// <param name="obj">出战按钮</param>
	public void OnWarFun(GameObject obj)
	{
        // For type 0 with a saved selection, the checks below are skipped. The selection is copied
        // into HeroChoice.Select, which must be at least as long as heroList, and
        // HeroChoice.OnWarBtn starts the battle directly.
        if (SceneInit.m_iBattleType == 0)
        {
            List<int> heroList = SceneBase.GetSelectHero(m_PassId, false);
            if (heroList[0] != 0)//重新选将
            {
                SceneInit.m_ZoneId = m_ZoneId;
                SceneInit.m_PassId = m_PassId;
                SceneInit.m_sceneObjName = ConfigData.GetValue("City_Common", m_PassId.ToString(), "BattleScene");
                SceneInit.m_PassType = int.Parse(ConfigData.GetValue("City_Common", m_PassId.ToString(), "PassType"));

                for (int k = 0; k < heroList.Count; k++)
                {
                    HeroChoice.Select[k] = heroList[k];
                }
                SceneBase.ms_bChangeHero = true;
                HeroChoice.GetInst().OnWarBtn();
                return;
            }
        }

        // All other cases go through the attempt and strength checks before DealWarFun.
        AudioHelper.GetInst().PlayEffect(98, 1.0f, null);
        string str = string.Empty;
        if (SceneInit.m_iBattleType == 3)//英雄远征剩余中继列表
        {
            int VIPlimit = VipLevel.GetVIPLevelLimit("PowerBattleCount");
            // The type 3 check compares the VIP limit minus used attempts against exactly 0.
            if ((VIPlimit - RoleData.m_iZoneWarCount) == 0)//英雄中继次数为0
            {
                str = ConfigData.GetStaticText("30114");
                MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
                return;
            }
        }
        else if (SceneInit.m_iBattleType == 2)//资源远征剩余中继列表
        {
            if (!ZoneData.GetCapitalCourceInfo(SceneInit.m_SourceType))
            {
                str = ConfigData.GetStaticText("30140");
                // The callback DealReturnFun goes back to the previous UI state through OnBackFun.
                MsgBoxPanel.GetInst().ShowInfo(str, DealReturnFun, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
                return;
            }
        }
        // If DiamondToRes has no instance, the method returns without any message.
        if (RoleResData.GetCount(ResType.STRENTH) < m_iStrengthCost)
        {
            if (DiamondToRes.GetInst() != null)
            {
                str = ConfigData.GetStaticText("30036");
                MsgBoxPanel.GetInst().ShowInfo(str, BuyStrength, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
                return;
            }
            return;
        }
        else if (m_PassHaveCount <= 0 && SceneInit.m_iBattleType != 2)//资源远征没有此扩散
        {
            BuyPassLimit();
            return;
        }
        // Guide locks are marked as clicked before the panel is hidden and HeroChoice opens.
        LockGuide();
        DealWarFun();
	}

	/// <summary>
	/// 跳转战斗界面
	/// </summary>
	/// <param name="m_ZoneID"></param>
	public void OnAgeWarClick(int m_ZoneID)
	{
		// Runs the same checks as OnWarFun, but type 3 reads the remaining count from
		// BattleNewPanel._iHaveCount, and the strength and count checks reuse fields from the last
		// ShowInfo. It then sets SceneInit for a city battle with pass id equal to zone id plus 1,
		// so zone 7 uses CountryGame_Common row 8.
		string str = string.Empty;
		if (SceneInit.m_iBattleType == 3)//英雄远征剩余中继列表
		{
			if (BattleNewPanel.GetInst()._iHaveCount <= 0)//英雄中继次数为0
			{
				str = ConfigData.GetStaticText("30114");
				MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
		}
		else if (SceneInit.m_iBattleType == 2)//资源远征剩余中继列表
		{
			if (!ZoneData.GetCapitalCourceInfo(SceneInit.m_SourceType))
			{
				str = ConfigData.GetStaticText("30140");
				MsgBoxPanel.GetInst().ShowInfo(str, DealReturnFun, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
		}
		if (RoleResData.GetCount(ResType.STRENTH) < m_iStrengthCost)
		{
			if (DiamondToRes.GetInst() != null)
			{
				str = ConfigData.GetStaticText("30036");
				MsgBoxPanel.GetInst().ShowInfo(str, BuyStrength, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
			return;
		}
		else if (m_PassHaveCount <= 0 && SceneInit.m_iBattleType != 2)//资源远征没有此扩散
		{
			BuyPassLimit();
			return;
		}

		SceneInit.m_ZoneId = m_ZoneID;
		SceneInit.m_PassId = m_ZoneID + 1;
		SceneInit.m_iBattleType = 3;
		SceneInit.m_PassType = 2;
		SceneInit.m_ReWarState = false;//true 重新出战

		SceneInit.m_sceneObjName = ConfigData.GetValue("CountryGame_Common", (m_ZoneID + 1).ToString(), "BattleScene");
		HeroChoice.GetInst().Open(HeroChoice.EnterType.Normal, MainBattleNewPanel.type);
		MainScenePanel.GetInst().SetResouceDepth(0, false, 25);
	}

	void DealReturnFun()
	{
		OnBackFun();
	}

	/// <summary>
	/// 处理出战
	/// </summary>
	void DealWarFun()
	{
		// Copies this panel's stage state into SceneInit. The UI-state save begins before the
		// panel is hidden and recorded as closed, and HeroChoice opens last.
		SceneInit.m_ZoneId = m_ZoneId;
		SceneInit.m_PassId = m_PassId;
		SceneInit.m_iBattleType = m_iBattleType;
		SceneInit.m_PassType = m_PassType;
        SceneInit.m_ReWarState = false;//true 重新出战
        SceneInit.m_sceneObjName = m_BattleSceneName;
        CSUISkipMgr.f_instance.BeginSaveUIState();
        gameObject.SetActive(false);
        CSUISkipMgr.f_instance.RecordClosedUI(gameObject);

		HeroChoice.GetInst().Open(HeroChoice.EnterType.Normal, 0);
	}
	#endregion

	#region 扩展次数
	/// <summary>
	/// 扩展次数
	/// </summary>
	void OnAddFun(GameObject obj)
	{
		// Elite stages (type 1) refuse once iBuyCount reaches the VIP ResetElite limit.
		if (SceneInit.m_iBattleType == 1)
		{
            var canUse = VipLevel.GetVIPLevelLimit("ResetElite");

            if (m_ChaperInfo.iBuyCount >= canUse)
			{
				string str = ConfigData.GetStaticText("30141");
				MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
				return;
			}
		}
		BuyPassLimit();
	}
	/// <summary>
	/// Returns at once for types 2 and 3. Otherwise the price comes from the Rebuy_Common row
	/// numbered iBuyCount + 1, or row "66" once iBuyCount reaches 20. Example: 2 purchases made
	/// reads row 3.
	/// </summary>
	private void BuyPassLimit()
	{
		if (SceneInit.m_iBattleType == 2 || SceneInit.m_iBattleType == 3)
		{
			return;
		}
		if (m_ChaperInfo.iBuyCount >=20)
		{
			m_BuyCost = int.Parse(ConfigData.GetValue("Rebuy_Common", "66", "BattleCount"));

		}
		else
		{
			m_BuyCost = int.Parse(ConfigData.GetValue("Rebuy_Common", (m_ChaperInfo.iBuyCount+1).ToString(), "BattleCount"));
		}
		// Confirming the message runs BuyCount, which uses the m_BuyCost just stored.
		string msg = string.Format(ConfigData.GetStaticText("30040"), m_BuyCost, m_ChaperInfo.iBuyCount);
		//购买本关卡出不次数需要 XX 钻石, 现在已购买 XX 次, 是否确定继续
		MsgBoxPanel.GetInst().ShowInfo(msg, BuyCount, 0, 100, null, string.Empty, string.Empty, true, "white", 30);
	}
	/// <summary>
	/// 购买次数
	/// </summary>
	private void BuyCount()
	{
        
		// The elite limit is checked again because this runs later, as the confirm callback.
		if (SceneInit.m_iBattleType == 1)
		{
            var canUse = VipLevel.GetVIPLevelLimit("ResetElite");
            if (m_ChaperInfo.iBuyCount >= canUse)
            {
                string str = ConfigData.GetStaticText("30141");
                MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
                return;
            }
       	}
		// Without enough gold, the insufficient-gold message appears only when
		// ApplicationEntry.bPay is set; otherwise the method returns silently.
		if (m_BuyCost > RoleData.GoldNum)
		{
			if (!ApplicationEntry.bPay)
			{
				return;
			}
			string msg = ConfigData.GetStaticText("30041");
			MsgBoxPanel.GetInst().ShowInfo(msg, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
		}
		else
		{
			// Payload order is role id, zone id, pass id, battle type.
			ArrayList msgData = new ArrayList();
			msgData.Add(RoleData.m_iRoleId);
			msgData.Add(m_ZoneId);
			msgData.Add(m_PassId);
			msgData.Add(SceneInit.m_iBattleType);
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_BATTLE_COUNT, msgData,false);
		}
	}

	/// <summary>
	/// 购买体力
	/// </summary>
	void BuyStrength()
	{
		// Opens the diamond-to-resource panel for strength; it is used as the confirm callback of
		// strength-shortage messages.
		DiamondToRes.GetInst().ShowByType("Strenth");
	}
	void BuyDiamondFun()
	{
		BuyDiamond.GetInst().ShowPanel(null, 0);
	}

	//购买成功后刷新信息
	public void ReBuyCount()
	{
		// RefreshInfo recomputes from m_ChaperInfo, so the shown count changes only once that
		// object's counts have been updated.
		RefreshInfo();
	}
	public void BackSelectFun()
	{
		MainScenePanel.GetInst().SetResouceDepth(25, true, 0);
	}
	#endregion
	public void OnBackFun()
	{
		// Restores whatever UI state CSUISkipMgr last saved, then plays the close sound.
		CSUISkipMgr.f_instance.ToLastUIState();
		AudioHelper.GetInst().PlayEffect(9, 0);//通用关闭音效
	}
	public void OnExitFun()
	{
		// Clears EquipAcquire.ToAcqure and resets the UI to MainScenePanel's hero panel state
		// instead of the last saved state.
		EquipAcquire.ToAcqure = false;
    CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);

		AudioHelper.GetInst().PlayEffect(9, 0);//通用关闭音效
	}
	public void DoClosePanel()
	{
		// Cancelling mid-window can leave m_bClickState false until the next ShowInfo resets it.
		CancelInvoke();
		transform.gameObject.SetActive(false);
	}


    /// <summary>
    /// Runs on every ShowInfo and attaches guide checks 82, 87 and 92 to the war button.
    /// </summary>
    public void CheckGuide()
    {
        Lock.CheckLock(82, this.m_WarBtn.gameObject, Vector3.zero, 0,null,null);
        Lock.CheckLock(87, this.m_WarBtn.gameObject, Vector3.zero, 0, null, null);
        Lock.CheckLock(92, this.m_WarBtn.gameObject, Vector3.zero, 0, null, null);
    }

    /// <summary>
    /// Marks the same three guide locks as clicked, then passes the war button to
    /// SCR_GuideUIEffect.ShowGuide.
    /// </summary>
    public void LockGuide()
    {
        Lock.OnClickCheckLock(82);
        Lock.OnClickCheckLock(87);
        Lock.OnClickCheckLock(92);

        SCR_GuideUIEffect.ShowGuide(this.m_WarBtn.gameObject, false,true, GuideType.eGT_Normal);
    }
}
