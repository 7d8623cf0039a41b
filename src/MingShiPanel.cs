/*
 * Runs a per-zone panel for giving up a hero. A static table, filled from server ByteBuffer data,
 * maps zone id to a lock start time and a state. CheckState combines that table with the
 * MingShi_Common config into codes 0–4. HeroLink and QuestLink turn those codes into messages or
 * into ShowPanel. ShowPanel needs the zone to be in the table; it starts a one-second countdown
 * and fills the hero icon and four requirement rows. OnOKBtn sends the give-up request, and
 * GetHeroCallBack reads the reply, marks the zone as given up and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MingShiPanel : MonoBehaviour {

	public BagItem m_HeroItem;      //武将的头像, 点击头像可以发信连接
	public MingShiItem[] m_MingShiItems;    //放弃该武将的4类所需物品的结构
	
	private int m_ZoneId;           //区域Id
	/// <summary>
	/// Remaining seconds, set in ShowPanel and decremented by CountDown.
	/// </summary>
	private int m_CD;               //武将解除锁定时间
	private string m_HeroName;      //武将名称

	/// <summary>
	/// Set in Awake; GetInst returns null before any instance has woken.
	/// </summary>
	public static MingShiPanel m_Inst;

	/// <summary>
	/// Static, so it outlives the panel. Each value is an ArrayList where [0] is the lock DateTime
	/// and [1] is an int state; a state above 0 means given up.
	/// </summary>
	private static Dictionary<int, ArrayList> m_LockedList = new Dictionary<int, ArrayList>();		//锁定列表

	public static MingShiPanel GetInst()
	{
		return m_Inst;
	}

	void Awake()
	{
		m_Inst = this;
		gameObject.SetActive(false);
	}

	void Start () 
	{

	}

	/// <summary>
	/// 关闭面板
	/// </summary>
	/// <param name="go"></param>
	private void OnBackBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(9, 0, null);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 放弃武将
	/// </summary>
	/// <param name="go"></param>
	private void OnOKBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(19, 0, null);
		// The payload order is role id, then zone id.
		ArrayList parms = new ArrayList() { RoleData.m_iRoleId, m_ZoneId };		//向服务器请求放弃信息
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MING_SHI, parms, true);
	}
	//================================================================================================================
	//
	// 添加武将信息
	//
	public static void AddData( ByteBuffer data )
	{
		// The wire format is a count, then for each entry an int pass id, a UTF time string and an
		// int state. Dictionary.Add throws on a pass id already present, so InitData clears the
		// table before adding.
		int listSize = data.readInt();
		if (listSize <= 0)
		{
			return;
		}
		for (int i = 0; i < listSize; i++)
		{
			int passId = data.readInt();
			string time = data.readUTF();
			int currentState = data.readInt();
			ArrayList timeList = new ArrayList();
			// ParseExact throws FormatException when the string does not match
			// TimeManager.TimeFormatStr.
			timeList.Add(DateTime.ParseExact(time, TimeManager.TimeFormatStr, null));
			timeList.Add(currentState);
			m_LockedList.Add(passId, timeList);
		}
	}
	//
	// 初始化武将信息
	//
	public static void InitData( ByteBuffer data )
	{
		m_LockedList.Clear();
		AddData(data);
	}
	//
	// 检测武将放弃情况
	// <returns></returns>0: 武将不可放弃, 1: 武将放弃未完成, 2: 武将可以放弃, 3: CD时间未到, 4: 武将已经放弃
	//
	public int CheckState(int zoneId)
	{
		// No config row gives 0, a zone missing from the table gives 1, a stored state above 0
		// gives 4, and within the CD window gives 2; otherwise the result is 3.
		if (ConfigData.GetValue("MingShi_Common", zoneId.ToString()) == null)
		{//不可放弃
			return 0;
		}
		if (m_LockedList.ContainsKey(zoneId))
		{
			if ((int)m_LockedList[zoneId][1] > 0)
			{//已经放弃
				return 4;
			}
			else if (CheckTime(zoneId))
			{//可以放弃
				return 2;
			}
			return 3;
		}
		return 1;
	}
	//
	// 检测武将时间是否可以放弃
	//
	private bool CheckTime(int zoneId)
	{
		DateTime oldTime = (DateTime)(m_LockedList[zoneId][0]);
		// CD is in minutes. With CD 30, a lock 10 minutes ago gives 10 <= 30, so true (state 2);
		// at 31 minutes the result is false (state 3).
		double cd = double.Parse(ConfigData.GetValue("MingShi_Common", zoneId.ToString(), "CD"));
		if ((TimeManager.GetInst().ServerNowTime - oldTime).TotalMinutes <= cd)
		{//仍在放弃时间之内
			return true;
		}
		return false;
    }
	//
	// 倒计时
	//
	IEnumerator CountDown()
	{
		// Ticks once per second until m_CD passes below 0, then closes. Starting at 2, it counts
		// 2, 1, 0 and closes after about three seconds; a negative start closes at once.
		while (m_CD >= 0)
		{
			int h = m_CD / 3600;
			int m = (m_CD - (h * 3600)) / 60;
			
			m_CD--;
			yield return new WaitForSeconds(1.0f);
		}
		ClosePanel();
	}
	/// <summary>
	/// 显示武将信息面板
	/// </summary>
	/// <param name="zoneId">区域Id</param>
	public void ShowPanel(int zoneId)
	{
		m_ZoneId = zoneId;

		gameObject.SetActive(true);

		//计算倒计时
		m_CD = int.Parse(ConfigData.GetValue("MingShi_Common", m_ZoneId.ToString(), "CD")) * 60;
		// Remaining time is CD×60 minus the seconds since the lock time: CD 30 gives 1800, and 600
		// s elapsed leaves 1200. A zone missing from m_LockedList throws KeyNotFoundException
		// here.
		m_CD -= (int)((TimeManager.GetInst().ServerNowTime - (DateTime)(m_LockedList[m_ZoneId][0])).TotalSeconds);

		// Stopping first keeps a single countdown running when the panel is reopened.
		StopCoroutine("CountDown");
		StartCoroutine("CountDown");

		//显示武将面板
		string lockedStr = ConfigData.GetValue("MingShi_Common", m_ZoneId.ToString(), "Hero");
		// The Hero config is a JSON object of item id to level; if it holds several pairs, the
		// last one sets the icon and name.
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode(lockedStr);		//武将的id和等级
		foreach (DictionaryEntry kvp in ht)
		{
			ItemInfo item = ItemData.GetLocalItemInfo(int.Parse(kvp.Key.ToString()));
			m_HeroItem.Info = item;
			m_HeroItem.SetInfo(item.iListID, item.sIcon, item.sIconBg, item.iQuality, int.Parse(kvp.Value.ToString()), item.iFormatIndex);
			m_HeroName = ConfigData.GetValue("ComposeItem_Common", item.iListID.ToString(), "Note");
		}

		//显示该武将的所需物品
		bool isCanOk = true;
		for (int i = 0; i < 4; i++)
		{
			// Init is placed before &&, so every row is initialised even after one fails.
			isCanOk = m_MingShiItems[i].Init(m_ZoneId, i + 1) && isCanOk;
		}
	}

	private void ClosePanel()
	{
		StopCoroutine("CountDown");
		gameObject.SetActive(false);
	}

	public void GetHeroCallBack(ByteBuffer data)
	{
		// Fields must be read in this order: success flag, hp, role info, deleted items, added
		// items, quests. On false, nothing more is read.
		if (data.readBoolean())
		{
			int hp = data.readInt();		//暂无用, 用来计算减少后的属性
			RoleService.UpdateRoleInfo(data);

			int itemNum = data.readInt();
			for (int i = 0; i < itemNum; i++)
			{
				ItemService.DeleteItemInfo(data, false);
			}

			itemNum = data.readInt();
			for (int i = 0; i < itemNum; i++)
			{
				ItemService.AddItemInfo(data);
			}

			QuestPanel.UpdateAllQuests(data);

			// Makes later CheckState calls for this zone return 4.
			m_LockedList[m_ZoneId][1] = 1;		//标记该区域武将已经放弃

			ClosePanel();

			// "#r" in the static text becomes a line break, and the hero name fills {0}.
			string str = string.Format(ConfigData.GetStaticText("61000").Replace("#r", "\n"), m_HeroName);
			MsgBoxPanel.GetInst().ShowInfo(str, null, 1);
		}
	}

	/// <summary>
	/// 关卡放弃状态提示
	/// </summary>
	/// <param name="state">关卡可操作的状态</param>
	/// <param name="zoneId">区域Id</param>
	/// <param name="showType">显示类型:1、只显示关卡 2、显示聊天信息</param>
	public static void Msg( int state, string zoneId, bool showType = true)
	{
		// States 0 and 2 show nothing. For state 1, the second argument is "0" when showType is
		// true and the zone id otherwise.
		if (state == 1)
		{
            if (showType)
            {
                Lock.LockRemindMsg(ConfigData.GetValue("MingShi_Common", zoneId, "BattleID"), "0");
            }
            else
            {
                Lock.LockRemindMsg(ConfigData.GetValue("MingShi_Common", zoneId, "BattleID"), zoneId);
            }
		}
		else if (state == 3)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61001"), null, 2);
		}
		else if (state == 4)
		{
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61002"), null, 2);
		}
	}
    //
    // 点击武将头像的效果
    //
    public void HeroLink(string zoneId)
    {
        int state = CheckState(int.Parse(zoneId));
        Msg(state, zoneId, false);
    }
    //
    // 点击武将连接栏目的效果
    //
    public void QuestLink(int zoneId)
    {
        // If feature lock 27 reads 0, only the generic reminder is shown. Otherwise state 2 opens
        // the chapter, the pass info and this panel, and any other state goes to Msg.
        if (Lock.CheckLockState(27) == 0)
        {//关卡还没有解锁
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
        {
            Msg(state, zoneId.ToString(), false);
        }
    }
}
