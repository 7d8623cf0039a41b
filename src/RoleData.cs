/*
 * Keeps the logged-in player's state in static fields and properties: account and name, level,
 * experience, VIP level, currencies, stamina, titles, battle counters and the chat block list.
 * Setters for values shown on the main scene (coin, gold, food, stamina, level, VIP, name, icon,
 * title) store the value and then ask MainScenePanel to redraw that field if an instance exists.
 * Updates made before the panel exists only change the stored value. The Update methods simply
 * call those setters. Chat block entries are parsed from a ByteBuffer in one field order, whether
 * for the full list or a single addition.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Although this is a MonoBehaviour, all of its state is static, so it is shared by every instance
/// and does not depend on any scene object; Awake does nothing.
/// </summary>
public class RoleData : MonoBehaviour {
    /// <summary>
    /// C2S_HERO_INFO 的原因 (the failed hero command)
    /// </summary>
    public enum HeroInfoType
    {
        /// <summary>
        /// The explicit value keeps this member at 6 even if members are added before it.
        /// </summary>
        Tactis = 6,     // 任命战法
    }

	public static string m_sAccount;
	public static int m_iRoleId;
	public static string m_sRoleName;
	public static string m_sFamilyName;

    /// <summary>
    /// Starts null; the RoleTitle setter creates it on first use and appends each new title id
    /// once.
    /// </summary>
    public static List<int> m_listTitles;

	public static int m_iChatWorldUseCount;
	public static int m_iSupplyCheckTimes = 0;					//补充点数调查次数(增加玩家体力调查次数)
	public static int m_iRoleCreateDay = 0;

	//玩家VIP等级
	public static int m_iBatmanLv = 1;

	/// <summary>
	/// The old and current values of level and experience are kept as separate fields whose setters
	/// refresh nothing and never copy the current value into the old one.
	/// </summary>
	public static int m_iRoleOldLv = 1;
	public static int m_iVipLv = 0;
	private static int m_iRoleLv = 1;
	private static int m_iRoleOldExp = 0;
	private static int m_iRoleExp = 0;
	private static int m_iOldVipLv = 0;

	private void Awake()
	{
	}

	public static int CountCoin
	{
		get { return m_iCountCoin; }
		set { m_iCountCoin = value; }
	}

	public static int IconId
	{
		get { return m_iIconId; }
		set { m_iIconId = value;
		if (MainScenePanel.GetInst () != null) {
			MainScenePanel.GetInst ().SetRoleIcon();}}
	}

	public static int ResearchCoin
	{
		get { return m_ResearchCoin; }
		set { m_ResearchCoin = value; }
	}
	private static int m_iStrength = 0;
	private static int m_iGold = 0;
	private static int m_iFood = 0;
	private static int m_iCoin = 0;
	private static int m_ResearchCoin = 0;

	private static int m_iGainFood = 0;
	public static int m_iCoinLefiCount;
	public static int m_iDiamLeftCount;
	public static int m_iSuperLeftCount;
	private static int m_iGainCoin = 0;
	private static int m_iGainExp = 0;
	private static int m_iReputation = 0;
	private static int m_iCountCoin = 0;
	private static int m_iCheckTimes = 0;
	private static int m_iIconId = 0;
	private static int m_iCheckType = 0;
	private static bool m_bCheckState = false;
	public static int CoinNum
	{
		get { return m_iCoin; }
		set
		{ m_iCoin = value;
		if (MainScenePanel.GetInst () != null)
			MainScenePanel.GetInst ().SetCoin();
		}
	}
	
	public static void UpdateCoin( int nValue)
	{
		CoinNum = nValue;
	}
	
	public static int VipLv
	{
		get { return m_iVipLv; }
		set
		{
			m_iVipLv = value;
			if (MainScenePanel.GetInst () != null)
				MainScenePanel.GetInst ().SetVipLv ();
		}
	}

	/// <summary>
	/// Unlike VipLv, setting the old VIP level redraws nothing.
	/// </summary>
	public static int OldVipLv
	{
		get { return m_iOldVipLv; }
		set
		{
			m_iOldVipLv = value; 
		}
	}
	
	public static void UpdateVip(int nValue)
	{
		VipLv = nValue;
	}

	//战场统计

	public static int m_iCapitalCount = 0;
	public static int m_iZoneWarCount = 0;
	public static int m_iEBFWarCount = 0;

    
	public static int m_VipCount = 0;
	
	public static int m_iCapitalStar = 3;
	public static int m_iZoneWarStar = 3;
	public static int m_iEBFWarStar = 3;

    //角色相关
	public static int RoleLv
	{
		get { return m_iRoleLv; }
		set
		{ m_iRoleLv = value;
			if (MainScenePanel.GetInst ()!=null)
				MainScenePanel.GetInst ().SetRoleLv();
		}
        
    }

	public static int RoleOldLv
	{
		get { return m_iRoleOldLv; }
		set
		{ m_iRoleOldLv = value;}
        
	}
	
	public static string RoleName
	{
		get { return m_sRoleName; }
		set
		{ m_sRoleName = value;
			if (MainScenePanel.GetInst () != null)
				MainScenePanel.GetInst ().SetRoleName ();
		}
		
	}

	
	public static int m_iSkillPoint = 0;		//技能点惨
    public static long m_lSPCountDown = 0;		//技能点倒计时

    public static long m_lStrengthCountDown = 0;//体力倒计时

    public static int m_FirstLoginStep = 0;     //Guide步数


    public static int m_iTiTleId = 0;
    public static string sTitleSprite = string.Empty;
    public static string sTitleName = string.Empty;

    public static int RoleTitle
    {
        get { return m_iTiTleId; }
        set
        {
            m_iTiTleId = value;
            // Setting a title also records it as owned: the list is created if null and the id is
            // added only when absent, so repeated sets leave one entry. The sprite and name are
            // looked up through HeroData.GetTitleByParam before the panel refresh, so both strings
            // already match the id when SetRoleTitle runs.
            if (m_listTitles == null)
            {
                m_listTitles = new List<int>();
            }
            if (!m_listTitles.Contains(m_iTiTleId))
            {
                m_listTitles.Add(m_iTiTleId);
            }
            sTitleSprite = HeroData.GetTitleByParam(m_iTiTleId, "SpriteName");
            sTitleName = HeroData.GetTitleByParam(m_iTiTleId, "Name");
            if (MainScenePanel.GetInst() != null)
                MainScenePanel.GetInst().SetRoleTitle();
        }

    }
	//原来角色经验值
	public static int RoleOldExp
	{
		get { return m_iRoleOldExp; }
		set
		{ m_iRoleOldExp = value;}
	}

	//现在角色经验值
	public static int RoleExp
	{
		get { return m_iRoleExp; }
		set
		{ m_iRoleExp = value;  }
	}

	public static void UpdateRoleLv( int nValue)
	{
		RoleLv = nValue;
	}
    
    

	public static int StrengthNum
    {
        get{return m_iStrength;}
        set
        {m_iStrength=value;
		if(MainScenePanel.GetInst()!=null)
			MainScenePanel.GetInst().SetStrength();
        }
		
	}
    
	public static void UpdateStrength(int nValue)
    {
		StrengthNum = nValue;
	}

	public static int CheckTimes
	{
		get{return m_iCheckTimes;}
		set
		{m_iCheckTimes=value;}
		
	}

	public static int CheckType
	{
		get{return m_iCheckType;}
		set
		{m_iCheckType=value;}
		
	}

	public static bool CheckState
	{
		get{return m_bCheckState;}
		set
		{m_bCheckState=value;}
		
	}
    public static int GoldNum
    {

        get{return m_iGold;}
        set
        {
            m_iGold=value;
			if(MainScenePanel.GetInst()!=null)
				MainScenePanel.GetInst().SetGold();
        }

	}

	public static int GainExp
	{
		get{return m_iGainExp;}
		set{m_iGainExp = value;}
	}

	public static int GainCoinNum
	{
		get{return m_iGainCoin;}
		set{m_iGainCoin = value;}
	}

	/// <summary>
	/// The property shares the public m_iSupplyCheckTimes field, so a write through either one is
	/// seen by both.
	/// </summary>
	public static int SupplyCheckTimes
	{
		get{return m_iSupplyCheckTimes;}
		set{m_iSupplyCheckTimes = value;}
	}

    /// <summary>
    /// The property wraps the public m_iFetterCoin, so the field and the property hold the same
    /// value.
    /// </summary>
    public static int FetterCoin
    {
        get { return m_iFetterCoin; }
        set { m_iFetterCoin = value; }
    }


	public static int GainFoodNum
	{
		get{return m_iGainFood;}
		set{m_iGainFood = value;}
	}
    
	public static void UpdateGold(int nValue)
	{
		GoldNum = nValue;
	}
    public static int m_iEFCoin = 0;
    // 聊天界面屏蔽列表
    public static List<ChatPanel.MessageInfo> m_ChatForbidList = new List<ChatPanel.MessageInfo>();
	
	// 解析聊天界面屏蔽名单数据
	public static void LoadChatForbidList(ByteBuffer data)
	{
		// Entries are appended to whatever the list already holds. Each record is read as four
		// ints followed by two strings, and the last three MessageInfo arguments are left empty.
		// The loop runs from 1 to iNum, so a count of 0 or less reads nothing further.
		int iNum = data.readInt() ;
		for(int i = 1 ; i <= iNum ; i++)
		{
			ChatPanel.MessageInfo curMessageInfo = new ChatPanel.MessageInfo(
				data.readInt(),data.readInt(),data.readInt(),data.readInt(),
				data.readUTF(), data.readUTF(), string.Empty, string.Empty, string.Empty);
			m_ChatForbidList.Add(curMessageInfo);
		}
	}
	
	// 增加到屏蔽名单中
	public static void AddChatForbidItem(ByteBuffer data)
	{
		// Reads one record in the same layout as LoadChatForbidList and appends it with no check
		// for an existing entry.
		ChatPanel.MessageInfo curMessageInfo = new ChatPanel.MessageInfo(
			data.readInt(),data.readInt(),data.readInt(),data.readInt(),
			data.readUTF(), data.readUTF(), string.Empty, string.Empty, string.Empty);
		m_ChatForbidList.Add(curMessageInfo);
	}
	
	// 移除屏蔽名单
	public static void DelChatForbidItem(int iPlayerID)
	{
		// Only the first entry with the player id is removed; an id that is not in the list leaves
		// the list unchanged.
		int delIndex = -1;
		for(int i = 0 ; i < m_ChatForbidList.Count; i++)
		{
			if(m_ChatForbidList[i].iPlayerID == iPlayerID)
			{
				delIndex = i;
				break;
			}
		}
		if(delIndex != -1)
		{
			m_ChatForbidList.RemoveAt(delIndex);
		}
	}
    
	public static int FoodNum
	{
		get{return m_iFood;}
        set
        {
            m_iFood=value;
			if(MainScenePanel.GetInst()!=null)
				MainScenePanel.GetInst().SetFood();
        }

	}

	public static void UpdateFood( int nValue)
	{
		FoodNum = nValue;
	}
	
	public static int ReputationNum
	{
		get{return m_iReputation;}
		set{m_iReputation = value;}
	}

	public static int m_iPVPToken = 0;
	public static int m_iFamilyToken = 0;

	public static string m_Zi = string.Empty;
	public static int m_TowerMax = 0;
	public static int m_TowerCount = 0;
    public static int m_iFetterCoin = 0;
	
	public static int ChatUpdateMes = 0;


    public static bool m_Refresh = false;

	//签到相关
	public static List<int>m_lstAddSign=new List<int>();
	public static int m_NowAddSignIndex=0;//选中的签到索引
	public static int m_NowAddSignGiftID=0;//选中的签到礼包

	/// <summary>
	/// 探索相关 
	/// </summary>
	public static	Dictionary <int,int > m_ExploreLimitCount = new Dictionary<int, int>();
}
