/*
 * Runs a per-zone business panel where the player assigns up to three heroes to a zone and
 * collects a coin payout. Static m_Data keeps, for each zone id, four ints: three hero ids (0
 * means an empty slot) and, at index 3, how many slots are unlocked. m_ChoicedHeros maps each
 * assigned hero id to its zone, so a hero can be used in only one zone. ShowPanel sends a type 1
 * request, and ShowPanel_SCB draws the panel when the reply arrives. Picking or removing a hero
 * edits the local data first and then sends it as a type 2 request, whose reply does not redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//商业
public class ShangYePanel : MonoBehaviour 
{
	public WList m_List;
	public ChoiceItem[] m_ChoiceHeros;
	public GameObject[] m_HeroBG;
	public GameObject[] m_HeroLock;
	private Dictionary<int, ChoiceItem> m_ItemDic;

	public static ShangYePanel m_Inst;
	public static ShangYePanel GetInst()
	{
		return m_Inst;
	}
	/// <summary>
	/// Stores the singleton and starts hidden; the panel only becomes visible in DrawPanel after
	/// the server replies.
	/// </summary>
	void Awake()
	{
		m_Inst = this;

		m_ItemDic = new Dictionary<int, ChoiceItem>();

		gameObject.SetActive(false);
	}

	void Start () 
	{
	
	}

	#region 按钮响应
	private void OnBackBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect((int)AudioConfig.Key.SE_ClosePanel);

		gameObject.SetActive(false);
	}
	private void OnOKBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect((int)AudioConfig.Key.SE_Button);

		// m_ResNum comes from the last ShowPanel_SCB reply, and Get_SCB resets it to 0, so a
		// second collect is blocked until new data arrives.
		if(m_ResNum > 0)
		{
			ArrayList data = new ArrayList(){RoleData.m_iRoleId, m_ZoneId};
			CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHANG_YE_GET, data);
		}
	}
	#endregion
	
	/// <summary>
	/// m_Type is remembered so ShowPanel_SCB can tell a type 1 open (redraw) from a type 2 slot
	/// change (no redraw). The request carries the zone's current three hero ids, so callers must
	/// update m_Data before calling this.
	/// </summary>
	private void CallServer(int type)
	{
		m_Type = type;

		ArrayList data = new ArrayList(){RoleData.m_iRoleId, m_ZoneId, type, (int)m_Data[m_ZoneId][0], (int)m_Data[m_ZoneId][1], (int)m_Data[m_ZoneId][2]};
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_SHANG_YE, data);
	}

	public void ShowPanel(int zoneId)
	{
		m_ZoneId = zoneId;

		CallServer(1);
	}

	public void DrawPanel()
	{
		gameObject.SetActive(true);

		m_TotalPolity = 0;

		m_ItemDic.Clear();
		m_List.Clear();
		ArrayList datas = HeroData.SortDataByPolity();
		for(int i = 0; i < datas.Count; i++)
		{
			HeroInfo info = (HeroInfo)datas[i];
			
			GameObject item = m_List.Append();
			
			ShangYeItem script = item.GetComponent<ShangYeItem>();
			
			script.m_ChoiceItem.Info = info;
			// A hero already working in any zone is marked, not just those in this zone.
			script.m_ChoiceItem.MarkCtrl(m_ChoicedHeros.ContainsKey(info.iListID));

			script.m_ChoiceItem.Level.gameObject.SetActive(false);

			m_ItemDic.Add(info.iListID, script.m_ChoiceItem);
		}

		m_List.Show();
		m_List.ResetPosition();

		// Example: with 2 unlocked slots (index 3 = 2), slot 2 passes i > 1 and shows as locked,
		// an unlocked slot holding 0 shows as an empty background, and any other slot shows its
		// hero.
		for(int i = 0; i < 3; i++)
		{
			m_ChoiceHeros[i].Info = null;
			if(i > (int)m_Data[m_ZoneId][3] - 1)
			{
				m_ChoiceHeros[i].gameObject.SetActive(false);
				m_HeroBG[i].gameObject.SetActive(true);
				m_HeroLock[i].gameObject.SetActive(true);
				continue;
			}
			
			int heroId = (int)m_Data[m_ZoneId][i];
			if(heroId == 0)
			{
				m_ChoiceHeros[i].gameObject.SetActive(false);
				m_HeroBG[i].gameObject.SetActive(true);
				m_HeroLock[i].gameObject.SetActive(false);
				continue;
			}

			m_ChoiceHeros[i].gameObject.SetActive(true);
			m_HeroBG[i].gameObject.SetActive(false);
			m_HeroLock[i].gameObject.SetActive(false);
			m_ChoiceHeros[i].Info = m_ItemDic[heroId].Info;
			// Polity plus bonus is floored per hero, e.g. 10 + 2.7 adds 12.
			m_TotalPolity += Mathf.FloorToInt(m_ItemDic[heroId].Info.iPolity + m_ItemDic[heroId].Info.fAddPolity);
		}
		UpdatePolity();

		Hashtable data = MiniJSON.jsonDecode(ConfigData.GetValue("ShangYe_Common", m_ZoneId.ToString(), "Price")) as Hashtable;
		string str = ConfigData.GetStaticText("61009").Replace("#r", "\n");
	}

	private void ClosePanel()
	{
		this.gameObject.SetActive(false);
	}

	private void UpdateOKBtn()
	{
	}
	private int m_TotalPolity;
	private void UpdatePolity()
	{
		// Example: total 100, a VIP BusinessPlus of 1.2 and a zone Ratio of 0.5 give floor(60.0) =
		// 60.
		m_PerResNum = Mathf.FloorToInt(m_TotalPolity * float.Parse(ConfigData.GetValue("VIPLevel_Common", RoleData.VipLv.ToString(), "BusinessPlus")) * float.Parse(ConfigData.GetValue("ShangYe_Common", m_ZoneId.ToString(), "Ratio")));
	}

	private void OnChoiceHero(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect((int)AudioConfig.Key.SE_Button);

		ChoiceItem choiceItem = go.GetComponent<ChoiceItem>();
		// A hero assigned anywhere is refused, and the message names the chapter of the zone that
		// holds it.
		if(m_ChoicedHeros.ContainsKey(choiceItem.Info.iListID))
		{
			string name = ConfigData.GetValue("State_Common", m_ChoicedHeros[choiceItem.Info.iListID].ToString(), "ChaperName");
			name = string.Format(ConfigData.GetStaticText("61015"), name);
			MsgBoxPanel.GetInst().ShowInfo(name, null, 2);
			return;
		}
		// Only unlocked slots are searched; if all are filled, the click does nothing.
		for(int i = 0; i < (int)m_Data[m_ZoneId][3]; i++)
		{
			if((int)m_Data[m_ZoneId][i] == 0)
			{
				m_ChoiceHeros[i].gameObject.SetActive(true);
				m_HeroBG[i].gameObject.SetActive(false);

				choiceItem.MarkCtrl(true);
				m_ChoiceHeros[i].Info = choiceItem.Info;
				m_Data[m_ZoneId][i] = choiceItem.Info.iListID;

				m_TotalPolity += Mathf.FloorToInt(choiceItem.Info.iPolity + choiceItem.Info.fAddPolity);
				UpdatePolity();

				m_ChoicedHeros.Add(choiceItem.Info.iListID, m_ZoneId);

				CallServer(2);

				return;
			}
		}
	}
	private void OnCancelHero(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect((int)AudioConfig.Key.SE_Button);

		ChoiceItem choiceItem = go.GetComponent<ChoiceItem>();
		// The match is found by hero id, so the click may come from either a slot or a list entry.
		for(int i = 0; i < 3; i++)
		{
			if(choiceItem.Info.iListID == (int)m_Data[m_ZoneId][i])
			{
				m_ChoiceHeros[i].gameObject.SetActive(false);
				m_HeroBG[i].gameObject.SetActive(true);
				
				// Looks up the list entry for the hero so its mark is cleared even when the click
				// came from a slot.
				choiceItem = m_ItemDic[m_ChoiceHeros[i].Info.iListID];
				choiceItem.MarkCtrl(false);

				m_TotalPolity -= Mathf.FloorToInt(choiceItem.Info.iPolity + choiceItem.Info.fAddPolity);
				UpdatePolity();

				m_ChoicedHeros.Remove(choiceItem.Info.iListID);
				m_ChoiceHeros[i].Info = null;
				m_Data[m_ZoneId][i] = 0;

				CallServer(2);

				return;
			}
		}
	}

	//state:0尚未开启、1开启未经营、2开启已经营
	public int CheckState(int zoneId)
	{
		if(ConfigData.GetValue("ShangYe_Common", zoneId.ToString()) == null)
		{
			return 0;
		}
		else if(m_Data.ContainsKey(zoneId))
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}

	private int m_ZoneId;
	
	private int m_ResNum;
	private int m_PerResNum;

	private int m_Type;
	private int m_CD;

	static private Dictionary<int, ArrayList> m_Data = new Dictionary<int, ArrayList>();
	static private Dictionary<int, int> m_ChoicedHeros = new Dictionary<int, int>();
	/// <summary>
	/// Reads a zone count, then for each zone its id and four ints. Only the first three positive
	/// values are recorded as assigned heroes, since the fourth is the unlocked slot count.
	/// Dictionary.Add throws on a repeated zone or hero id.
	/// </summary>
	static public void AddData(ByteBuffer data)
	{
		int count = data.readInt();
		if(count <= 0)
		{
			return;
		}
		for(int i = 0; i < count; i++)
		{
			int zoneId = data.readInt();
			ArrayList list = new ArrayList();
			for(int j = 0; j < 4; j++)
			{
				int heroId = data.readInt();
				if(heroId > 0 && j < 3)
				{
					m_ChoicedHeros.Add(heroId, zoneId);
				}
				list.Add(heroId);
			}
			m_Data.Add(zoneId, list);
		}
	}
	/// <summary>
	/// Clearing both maps first lets a full resend replace old data without duplicate keys.
	/// </summary>
	static public void InitData(ByteBuffer data)
	{
		m_Data.Clear();
		m_ChoicedHeros.Clear();

		AddData(data);
	}

	public void ShowPanel_SCB(ByteBuffer data)
	{
		if(data.readBoolean())
		{
			m_ResNum = data.readInt();

			UpdateOKBtn();
			if(m_Type == 1)
			{
				DrawPanel();
			}
		}
	}

	public void Buy_SCB(ByteBuffer data)
	{
		if(data.readBoolean())
		{
			// The reply's new unlocked count replaces index 3, and the lock for that newest slot
			// (count minus one) is hidden.
			m_Data[m_ZoneId][3] = data.readInt();
			RoleResData.SetCount(ResType.DIAMOND,data.readInt());

			m_HeroLock[(int)m_Data[m_ZoneId][3] -1].SetActive(false);

			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);
		}
		else if(ApplicationEntry.bPay)
		{
			// On failure, and only when paying is enabled, the player is offered the diamond shop,
			// which closes this panel.
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"), delegate ()
			{
				BuyDiamond.GetInst().ShowPanel(null);
				ClosePanel();
			}, 0);
		}
	}

	public void Get_SCB(ByteBuffer data)
	{
		if(data.readBoolean())
		{
			m_ResNum = 0;
			int coinCount = data.readInt();
			#region 活动相关-------------------------------------
			// These reads consume activity data from the buffer before the coin award is applied,
			// so their order follows the reply layout.
			QuestActivity.UpdateAllActivities(data);
			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);
			#endregion-------------------------------------------

			RoleResData.AddCount(ResType.COIN, coinCount);

			UpdateOKBtn();

			BattleData.AwardInfoInit();
			BattleData.AwardItemFun(ResType.COIN, coinCount, 0);
			GameAwardPanel.GetInst().ShowInfo();
		}
	}

	public void QuestLink()
	{
		if(Lock.CheckLockState(28) != 0)
		{
			int zoneId = BattleData.GetOpenZoneId(0);
			ChaperInfo chaperInfo = BattleData.GetChaperInfo(zoneId, 0);
			// Steps back 1000 ids at a time to the nearest zone already running a business, e.g.
			// 3000, then 2000, then 1000, stopping at 0 if none is found.
			while(zoneId > 0 && CheckState(zoneId) != 2)
			{
				zoneId -= 1000;
			}
			if(zoneId > 0 && ConfigData.GetValue("ShangYe_Common", zoneId.ToString()) != null)
			{
				SCR_ChapterPanel.GetInst().ShowInfo(1);
				SceneInit.m_iBattleType = 0;
				PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
				ShowPanel(zoneId);
			}
		}
		else
		{
			Lock.LockRemindMsg("0", "0");
		}
	}
}
