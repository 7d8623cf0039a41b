/*
 * Shows the YanFa panel for one zone. A static per-zone record, holding a DateTime and a state
 * flag, is filled from server buffers by InitData and AddData, and CheckState classifies each zone
 * from it. When the panel opens, it counts down the remaining MingShi_Common CD, shows the
 * configured hero and five MingShiItem materials, and sends C2S_MING_SHI on OK. GetHeroCallBack
 * applies the reply's role and item changes, marks the zone so later checks return 4, closes the
 * panel and rechecks PassLittleGame and PassInfoPanel. ShowPanel needs the zone to be present in
 * the static record already.
 */
using GameLogic.Load;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

public class YanFaPanel : MonoBehaviour
{
	public Image TimeLimit;
	public GameObject m_BackBtn;
	public Button m_OKBtn;
	public BagItem m_HeroItem;
	public Text m_TimeLb;
	public MingShiItem[] m_MingShiItems;
	public GameObject[] m_Stars;
	public Text m_Text1;
	public Text m_Text2;
	public Text m_Text3;
	public Text m_Text4;
	public Text m_Text5;

	private int m_ZoneId;
	/// <summary>
	/// Seconds left on the countdown; CountDown lowers it by one each second.
	/// </summary>
	private int m_CD;
	/// <summary>
	/// Set in ShowPanel from ComposeItem_Common and used in the message GetHeroCallBack shows.
	/// </summary>
	private string m_HeroName;

	/// <summary>
	/// Set in Awake to the latest instance; GetInst returns null until some instance has woken.
	/// </summary>
	public static YanFaPanel m_Inst;

	// MingShi_Common表的引用
	ConfigTable cfg;

	public static YanFaPanel GetInst()
	{
		return m_Inst;
	}

	void Awake()
	{
		m_Inst = this;
		m_Text1.text = ConfigData.GetStaticText("80072");
		m_Text2.text = ConfigData.GetStaticText("80073");
		m_Text3.text = ConfigData.GetStaticText("80074");
		m_Text4.text = ConfigData.GetStaticText("40013");
		m_Text5.text = ConfigData.GetStaticText("40067");
		TimeLimit.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/xianshi");
	}

	// Use this for initialization
	void Start()
	{
		EventTriggerListener.Get(m_BackBtn).onClick = OnBackBtn;
		EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
	}

	void OnBackBtn(GameObject go)
	{
        AudioHelper.GetInst().PlayEffect(9);
        CSUISkipMgr.f_instance.ToLastUIState();
	}

	void OnOKBtn(GameObject go)
	{
        AudioHelper.GetInst().PlayEffect(19);
        ArrayList m_C2SList = new ArrayList() { RoleData.m_iRoleId, m_ZoneId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MING_SHI, m_C2SList, true, false);
	}

	/// <summary>
	/// Per zone, index 0 holds the DateTime parsed from the server and index 1 the int state flag;
	/// CheckState treats a flag above 0 as done, and GetHeroCallBack sets it to 1.
	/// </summary>
	static Dictionary<int, ArrayList> m_LockedList = new Dictionary<int, ArrayList>();

	/// <summary>
	/// Reads a count, then that many zone id, time string and state entries; a count of 0 or less
	/// reads nothing more. Dictionary.Add throws on a zone id already stored, so a repeated id
	/// fails unless InitData cleared the record first.
	/// </summary>
	public static void AddData(ByteBuffer data)
	{
		int cnt = data.readInt();
		if (cnt <= 0)
			return;

		for (int i = 0; i < cnt; i++)
		{
			int zoneId = data.readInt();
			string time = data.readUTF();
			int state = data.readInt();
			ArrayList list = new ArrayList();
			// ParseExact throws FormatException if the string does not match
			// TimeManager.TimeFormatStr.
			list.Add(DateTime.ParseExact(time, TimeManager.TimeFormatStr, null));
			list.Add(state);
			m_LockedList.Add(zoneId, list);
		}
	}

	public static void InitData(ByteBuffer data)
	{
		m_LockedList.Clear();
		AddData(data);
	}

	/// <summary>
	/// Returns 0 when MingShi_Common has no row for the zone, 1 when the zone has no stored entry,
	/// 4 when its flag is above 0, 2 when the stored time is at most CD minutes ago, and 3
	/// otherwise. Msg reacts to 1, 3 and 4; QuestLink and GetHeroIdInYanFaTable act only on 2.
	/// </summary>
	public int CheckState(int zoneId)
	{
		if (ConfigData.GetValue("MingShi_Common", zoneId.ToString()) == null)
			return 0;

		if (m_LockedList.ContainsKey(zoneId))
		{
			if ((int)m_LockedList[zoneId][1] > 0)
				return 4;
			else
			{
				if (CheckTime(zoneId))
					return 2;
				else
					return 3;
			}
		}
		else
			return 1;
	}

	/// <summary>
	/// True while the time since the stored DateTime is within CD minutes; with CD 30, 29.5 elapsed
	/// minutes gives true and 31 gives false. double.Parse throws if the CD cell is empty or not
	/// numeric.
	/// </summary>
	bool CheckTime(int zoneId)
	{
		DateTime date = (DateTime)m_LockedList[zoneId][0];
		double cd = double.Parse(ConfigData.GetValue("MingShi_Common", zoneId.ToString(), "CD"));
		TimeSpan ts = TimeManager.GetInst().ServerNowTime - date;
		return ts.TotalMinutes <= cd;
	}

	/// <summary>
	/// Each pass shows m_CD as hh:mm:ss (3725 gives 01:02:05), then waits one second. The loop runs
	/// while m_CD is 0 or more, so 00:00:00 stays for a full second; a negative start goes straight
	/// to the recheck and close.
	/// </summary>
	IEnumerator CountDown()
	{
		while (m_CD >= 0)
		{
			int hour = m_CD / 3600;
			int minute = (m_CD - hour * 3600) / 60;
			m_TimeLb.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, m_CD % 60);
			m_CD--;
			yield return new WaitForSeconds(1);
		}

		// 倒计时结束
		// 无论是否通过了研发，都recheck一遍，这样有不会开启研发panel的情况
		PassLittleGame.GetInst().CheckYanFa();
		ClosePanel();
	}

	public void ShowPanel(int zoneId)
	{
		m_ZoneId = zoneId;

		gameObject.SetActive(true);
		CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
		// 倒计时至
		m_CD = int.Parse(ConfigData.GetValue("MingShi_Common", m_ZoneId.ToString(), "CD")) * 60;
		m_CD -= (int)(TimeManager.GetInst().ServerNowTime - (DateTime)m_LockedList[m_ZoneId][0]).TotalSeconds;
		// Stopping by name first keeps a reopened or UpdateInfo-refreshed panel from running two
		// countdowns at once.
		StopCoroutine("CountDown");
		StartCoroutine("CountDown");

		// 英雄
		string heroData = ConfigData.GetValue("MingShi_Common", m_ZoneId.ToString(), "Hero");
		// The Hero cell is a JSON object whose keys are item ids and whose values are the count
		// passed to SetInfo. Each key overwrites m_HeroItem, m_HeroName and the stars, so with
		// several keys the last one decides.
		Hashtable jsData = MiniJSON.jsonDecode(heroData) as Hashtable;
		foreach (DictionaryEntry entry in jsData)
		{
			int itemId = ItemData.GetItemType(int.Parse(entry.Key.ToString()));
			ConfigTable cfg = ItemData.ConfigLists[itemId - 1];
			ConfigRow row = cfg.GetRow(entry.Key.ToString());
			// An empty StarValue counts as 0 stars.
			int star = row.GetValue("StarValue") == string.Empty ? 0 : int.Parse(row.GetValue("StarValue"));
			string icon = row.GetValue("BigIcon");
			
			var item = ItemData.GetLocalItemInfo(int.Parse(entry.Key.ToString()));

			m_HeroItem.Info = item;
			m_HeroItem.SetInfo(item.iListID, icon, item.sIconBg, item.iQuality, int.Parse(entry.Value.ToString()), 
				item.iFormatIndex);
			m_HeroName = ConfigData.GetValue("ComposeItem_Common", item.iListID.ToString(), "Note");
			
			// Star 3 turns on markers 0 to 2 and hides 3 and 4.
			for(int i = 0; i < 5; i++)
			{
				m_Stars[i].SetActive(i < star);
			}
		}
		// 材料
		bool bAllEnough = true;
		for (int i = 1; i <= 5; i++)
		{
			// Init is called before the && so all five items get set up even after one returns
			// false; OK is enabled only if every one returned true.
			bAllEnough = m_MingShiItems[i - 1].Init(m_ZoneId, i) && bAllEnough;
		}
		m_OKBtn.interactable = bAllEnough;
	}

	public void UpdateInfo()
	{
		ShowPanel(m_ZoneId);
	}

	void ClosePanel()
	{
		StopCoroutine("CountDown");
		CSUISkipMgr.f_instance.ToLastUIState();
	}

	/// <summary>
	/// Reads in a fixed order: success flag, a count read only to move past it, role info, deleted
	/// items, added items, then quest counters. A false flag returns with nothing else read or
	/// changed.
	/// </summary>
	public void GetHeroCallBack(ByteBuffer data)
	{
		bool bSuccess = data.readBoolean();
		if (bSuccess == false)
			return;

		int tempCnt = data.readInt();
		RoleService.UpdateRoleInfo(data);
		// 需要扣掉的
		tempCnt = data.readInt();
		for (int i = 0; i < tempCnt; i++)
		{
			ItemService.DeleteItemInfo(data, false);
		}
		// 下发的
		tempCnt = data.readInt();
		for (int i = 0; i < tempCnt; i++)
		{
			ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
		}

		// 更新每日任务记数
		QuestPanel.UpdateAllQuests(data);

		// From now on CheckState returns 4 for this zone.
		m_LockedList[m_ZoneId][1] = 1;

		ClosePanel();
		// 重新check
		PassLittleGame.GetInst().CheckYanFa();
		PassInfoPanel.GetInst().CheckYanFaBtn();

        // [您获得了#r【白金兵法】]弹框
        String heroName = String.Format(ConfigData.GetStaticText("61000").Replace( "#r", "\n"), m_HeroName);
		MsgBoxPanel.GetInst().ShowInfo(heroName, null, (int)MsgBoxPanel.MsgType.SHOW, 100);
    }

	/// <summary>
	/// Gives feedback for a CheckState result. For 1 it passes the zone's BattleID to
	/// Lock.LockRemindMsg, with "0" as the second argument when showType is true and the zone id
	/// otherwise. For 3 and 4 it shows OK boxes, and for 0 and 2 it shows nothing.
	/// </summary>
	public static void Msg(int state, string zoneId, bool showType = true)
	{
		if (state == 1)
		{
			if (showType)
				Lock.LockRemindMsg(ConfigData.GetValue("MingShi_Common", zoneId, "BattleID"),"0");
			else
				Lock.LockRemindMsg(ConfigData.GetValue("MingShi_Common", zoneId, "BattleID"), zoneId);
		}
		else if (state == 3)
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61001"), null, (int)MsgBoxPanel.MsgType.OK, 100);
		else if (state == 4)
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61002"), null, (int)MsgBoxPanel.MsgType.OK, 100);
	}

	public void HeroLink(string zoneId)
	{
		int state = CheckState(int.Parse(zoneId));
		Msg(state, zoneId, false);
	}

	public void QuestLink(int zoneId)
	{
		// When feature check 27 returns 0, only a lock reminder is shown.
		if (Lock.CheckLockState(27) == 0)
		{
			Lock.LockRemindMsg("0", "0");
			return;
		}
				
		int state = CheckState(zoneId);
		if (state == 2)
		{
			SCR_ChapterPanel.GetInst().ShowInfo(1, true);
			SceneInit.m_iBattleType = 0;
			PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
			ShowPanel(zoneId);
		}
		else
			Msg(state, zoneId.ToString(), false);
	}

	/// <summary>
	/// Row i is read with key (i + 2) * 1000, so a 3-row table checks 2000, 3000 and 4000. A hero
	/// matches the JSON key iHeroId + 900000, so 15 matches 900015. The first match is returned
	/// only when CheckState gives 2; otherwise, or with no match, the result is 0.
	/// </summary>
	public int GetHeroIdInYanFaTable(int iHeroId)
	{
		int iReturnBattleZoneId = 0;
        // The table is looked up once and cached in cfg.
        if (cfg == null)
			cfg = ConfigData.GetValue("MingShi_Common");
		for (int i = 0; i < cfg.m_Data.Count; i++)
		{
			string heroData = cfg.m_Data[((i + 2) * 1000).ToString()].GetValue("Hero");
			Hashtable jsData = MiniJSON.jsonDecode(heroData) as Hashtable;
			foreach (DictionaryEntry entry in jsData)
			{
				if (int.Parse(entry.Key.ToString()) == (iHeroId + 900000))
				{
					iReturnBattleZoneId = (i + 2) * 1000;

					// 先判断能不能打此关卡,不能打就不显示
					int state = CheckState(iReturnBattleZoneId);
					if (state != 2)
					{
						iReturnBattleZoneId = 0;
					}

					return iReturnBattleZoneId;
				}
			}
		}

		return iReturnBattleZoneId;
	}
}
