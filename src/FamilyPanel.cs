/*
 * Drives the family screen through a request–response cycle with the server. Button handlers and
 * public methods send requests through CommonCommand.ExecuteShort, always starting with the role
 * id. Static _SCB handlers then parse each ByteBuffer reply into shared static state: family info,
 * the player's own member record, three affinity records, a member dictionary and the current
 * page. Only after that, and only when m_Inst is set, do they refresh this panel or its prestige
 * and affinity sub-panels. Each handler must read fields in exactly the order the reply was
 * written, because every read advances the buffer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FamilyPanel : MonoBehaviour
{
	public static FamilyInfo m_FamilyInfo = new FamilyInfo();
	public static FamilyMemberInfo m_FamilyCharInfo = new FamilyMemberInfo();
	/// <summary>
	/// Holds one slot per power id; InitFamilyAffinityInfo stores power id N at slot N-1, so ids
	/// must be 1 to 3.
	/// </summary>
	public static FamilyAffinityInfo[] m_FamilyAffinityInfo = new FamilyAffinityInfo[3];								//当前家族亲和信息
	/// <summary>
	/// Keyed by zero-based position in the full member list, not by member id; SyncFamilyMemberInfo
	/// writes and removes keys, and PrintMemberPanel reads them.
	/// </summary>
	public static SortedDictionary<int, FamilyMemberInfo> m_FamilyMemberDic = new SortedDictionary<int, FamilyMemberInfo>();
	/// <summary>
	/// Zero-based page of six members; SyncFamilyMemberInfo and PrintMemberPanel both use page*6 as
	/// their starting key, so they must agree on it.
	/// </summary>
	private static int m_MemberPage = 0;

	public struct FamilyInfo {
		public string m_Name;
		public string m_LeaderName;
		public int m_LeaderId;
		public int m_Level;
		public int m_Position;
		public int m_Prestige;
		public int m_MemberNum;
		public int m_HomePassId;
		public int m_HomeStateId;
		public int m_HomeStateRank;
		public int m_PrestigeUpCount;
		public int m_AffinityFreeRefreshCount;
		public int m_AffinityRefreshCount;
	}
	public struct FamilyMemberInfo {
		public int m_Id;
		public string m_Name;
		public int m_Rank;
		public int m_Position;
		public int m_Attack;
		public int m_Token;
		public int m_Level;
	}
	public struct FamilyAffinityInfo {
		public int m_PowerId;
		public int m_Affinity;
		public int m_AffinityExp;
		public int m_AffinityCount;
	}

	public GameObject m_Panel = null;
	public GameObject m_BG;
	public GameObject m_BackBtn;
	
	public GameObject m_Info_Page = null;
	public GameObject m_Prestige_Page = null;
	public GameObject m_Prestige_Now = null;
	public GameObject m_Prestige_Next = null;
	public GameObject m_Prestige_NextMask = null;
	public GameObject m_Prestige_Max = null;

	public GameObject m_MemberPanel = null;
	public FamilyMemberItem[] m_MemberItems;

	public PrestigePanel m_PrestigePanel;
	public FamilyAffinityPanel m_FamilyAffinityPanel;

	private PanelTween m_pt;
	private PanelTween m_Member_pt;
	/// <summary>
	/// Static text ids chosen by PositionTrans: position 1 takes the first entry and position 3 the
	/// last.
	/// </summary>
	private int[] m_Positions = { 60403, 60402, 60401 };

	public static FamilyPanel m_Inst = null;
	public static FamilyPanel GetInst()
	{
		return m_Inst;
	}

	void Awake()
	{
		// The static reply handlers reach this instance only through m_Inst, so it is set before
		// anything else.
		m_Inst = this;

		m_pt = new PanelTween(m_Panel);
		m_Member_pt = new PanelTween(m_MemberPanel);

		BaseData.GetInst().SetBackBtnFun(m_BackBtn);
	}

	void Start()
	{
		// Keeps the panel hidden until a family-init reply arrives and calls PrintPanel.
		gameObject.SetActive(false);
	}

	public void ClosePanel(GameObject go = null)
	{
	}

	/// <summary>
	/// Shows nothing itself; the reply is handled by ShowPanel_SCB, which calls PrintPanel only if
	/// the role belongs to a family.
	/// </summary>
	public void ShowPanel()
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_INIT, parameterList, true, false);
	}

	public void PrintPanel()
	{
		gameObject.SetActive(true);
		ShowInfoPage();

		MainScenePanel.GetInst().SetResouceDepth( 16, true, 0 );
	}

	//显示基本信息页
	void ShowInfoPage()
	{
		m_Info_Page.SetActive(true);
		m_Prestige_Page.SetActive(false);
	}

	//显示声望上阵页
	void ShowPrestigePage()
	{
		m_Info_Page.SetActive(false);
		m_Prestige_Page.SetActive(true);
		// The current level's UpLevelNeed is the prestige target. If no row exists for the next
		// level, the family is treated as maxed. Example: level 3, prestige 400, UpLevelNeed 500
		// shows the next-level mask. If row_now is null, int.Parse receives null and throws.
		ConfigRow row_now = ConfigData.GetValue("Family_Common", m_FamilyInfo.m_Level.ToString());
		ConfigRow row_next = ConfigData.GetValue("Family_Common", (m_FamilyInfo.m_Level + 1).ToString());
		if (row_next != null)
		{

			m_Prestige_Max.SetActive(false);
			m_Prestige_Now.SetActive(true);
            m_Prestige_Next.SetActive(true);
            if (m_FamilyInfo.m_Prestige < int.Parse(row_now.GetValue("UpLevelNeed")))
			{
				m_Prestige_NextMask.SetActive(true);
			}
			else
			{
				m_Prestige_NextMask.SetActive(false);
			}
		}
		else
		{
            m_Prestige_Now.SetActive(false);
            m_Prestige_Next.SetActive(false);
            m_Prestige_Max.SetActive(true);
 
        }
	}

	//显示家族成员页
	void ShowMemberPanel(int index)
	{
		// Index 0 goes back to the first page; other values keep m_MemberPage and are only sent to
		// the server.
		if (index == 0)
		{
			m_MemberPage = 0;
		}
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId, index };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_MEMBERS, parameterList, true, false);
	}

	//1、打印成员列表
	void PrintMemberPanel(bool isSetSelf)
	{
		if (!m_MemberPanel.activeSelf)
		{
			m_MemberPanel.SetActive(true);
		}

		// Slot 0 is reserved for the player's own row. The token count is re-read from the
		// resource store, because replies update that store rather than m_FamilyCharInfo.
		if (isSetSelf)
		{
			m_FamilyCharInfo.m_Token = RoleResData.GetCount(ResType.FAMILY_TOKEN);
			m_MemberItems[0].SetInfo(m_FamilyCharInfo.m_Rank.ToString(), m_FamilyCharInfo.m_Name, m_FamilyCharInfo.m_Level.ToString(),
				m_FamilyCharInfo.m_Attack.ToString(), m_FamilyCharInfo.m_Token.ToString(), PositionTrans(m_FamilyCharInfo.m_Position));
		}

		// Slots 1 to 6 show keys page*6 to page*6+5. For example, page 1 with 9 members fills keys
		// 6 to 8 and hides the last three slots. A key below m_MemberNum that is missing from the
		// dictionary throws KeyNotFoundException.
		int searchIndex = m_MemberPage * 6;
		for (int i = 1; i <= 6; i++)
		{
			if (searchIndex < m_FamilyInfo.m_MemberNum)
			{
				m_MemberItems[i].SetInfo(m_FamilyMemberDic[searchIndex].m_Rank.ToString(), m_FamilyMemberDic[searchIndex].m_Name, m_FamilyMemberDic[searchIndex].m_Level.ToString(),
					m_FamilyMemberDic[searchIndex].m_Attack.ToString(), m_FamilyMemberDic[searchIndex].m_Token.ToString(), PositionTrans(m_FamilyMemberDic[searchIndex].m_Position));
				m_MemberItems[i].gameObject.SetActive(true);
			}
			else
			{
				m_MemberItems[i].gameObject.SetActive(false);
			}
			searchIndex++;
		}

	}

	void OnMemberPageBtn(GameObject go)
	{
		
	}

	void OnMemberBackBtn(GameObject go)
	{
	
	}

	void OnPagePanel(GameObject go)
	{

	}

	void OnMemberBtn(GameObject go)
	{
		ShowMemberPanel(0);
	}

	void OnRankBtn(GameObject go)
	{
		RankPanel.GetInst().ShowPanel(5);
	}

	void OnPrestigeBtn(GameObject go)
	{
		m_PrestigePanel.ShowPanel();
	}

	void OnAffinityBtn(GameObject go)
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_VISIT_INIT, parameterList, true, false);
	}

	void OnShopBtn(GameObject go)
	{
		ShopPanel.GetInst().ShowPanel(4);
	}

	void OnLevelUpBtn(GameObject go)
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_LEVEL_UP, parameterList, true, false);
	}

	public static void ShowPanel_SCB(ByteBuffer data)
	{
		// When the flag is false, nothing more is read and the panel stays hidden.
		bool m_IsFamily = data.readBoolean();
		if (m_IsFamily)
		{
			InitFamilyInfo(data);
			InitFamilyRoleInfo(data);
			int nums = data.readInt();
			for (int i = 0; i < nums; i++)
			{
				InitFamilyAffinityInfo(data);
			}
			// These two counts come after the affinity records and are not set by InitFamilyInfo,
			// so the reading order matters.
			m_FamilyInfo.m_PrestigeUpCount = data.readInt();
			m_FamilyInfo.m_AffinityFreeRefreshCount = data.readInt();
			if (GetInst() != null)
			{
				GetInst().PrintPanel();
			}
		}
	}

	public static void Members_SCB(ByteBuffer data)
	{
		bool isSuccess = data.readBoolean();
		if (isSuccess)
		{
			// Rank and member count precede the list, so PrintMemberPanel has the new count when
			// it decides which slots to show.
			m_FamilyCharInfo.m_Rank = data.readInt();
			m_FamilyInfo.m_MemberNum = data.readInt();

			SyncFamilyMemberInfo(data);

			if (GetInst() != null)
			{
				GetInst().PrintMemberPanel(true);
			}
		}
	}

	public static void LevelUp_SCB(ByteBuffer data)
	{
		// Result 1 refreshes only family info. Result 2 also refreshes the player's record and
		// then shows a message: one text when the player's position is 1, otherwise a
		// token-shortage text when tokens fall below the level's UpLevelNeed. Any other result
		// reads nothing further.
		int result = data.readInt();
		if (result == 1)
		{
			InitFamilyInfo(data);
			if (GetInst() != null)
			{
				GetInst().ShowPrestigePage();
			}
		}
		else if (result == 2)
		{
			InitFamilyInfo(data);
			InitFamilyRoleInfo(data);
			if (GetInst() != null)
			{
				GetInst().ShowPrestigePage();
			}
			string str;
			if (m_FamilyCharInfo.m_Position == 1)
			{
				str = ConfigData.GetStaticText("60407");
				MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
			}
			else if (RoleResData.GetCount(ResType.FAMILY_TOKEN) < int.Parse(ConfigData.GetValue("Family_Common", m_FamilyInfo.m_Level.ToString(), "UpLevelNeed")))
			{
				str = string.Format(ConfigData.GetStaticText("60077"), RoleResData.GetStatic(ResType.FAMILY_TOKEN));
				MsgBoxPanel.GetInst().ShowInfo(str, null, 2, 100, null, string.Empty, string.Empty, true, "white", 30);
			}

		}
	}

	public void OnPrestigeOkBtn(int power, int index)
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId, power, index };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_PRESTIGE_UP, parameterList, true, false);
	}

	public static void PrestigeOk_SCB(ByteBuffer data)
	{
		// On result 1, the int read after prestige is stored as the family token count, the use
		// count is raised locally, and one affinity record plus item and role data follow. On
		// result 2, only the server's use count and role data are read.
		int result = data.readInt();
		if (result == 1)
		{
			m_FamilyInfo.m_Prestige = data.readInt();
			int rank = data.readInt();
			RoleResData.SetCount(ResType.FAMILY_TOKEN, rank);
			m_FamilyInfo.m_PrestigeUpCount++;

			InitFamilyAffinityInfo(data);

			ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
			RoleService.UpdateRoleInfo(data);
			if (GetInst() != null)
			{
				GetInst().m_PrestigePanel.PrestigeOk_SCB(true);
				GetInst().ShowPrestigePage();
			}
		}
		else if (result == 2)
		{
			m_FamilyInfo.m_PrestigeUpCount = data.readInt();
			RoleService.UpdateRoleInfo(data);
			if (GetInst() != null)
			{
				GetInst().m_PrestigePanel.PrestigeOk_SCB(false);
				GetInst().ShowPrestigePage();
			}
		}

	}

	public void OnAffinityOkBtn(int power)
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId, power };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_VISIT_AWARD, parameterList, true, false);
	}

	public static void AffinityOk_SCB(ByteBuffer data)
	{
		int result = data.readInt();
		if (result == 1)
		{
			RoleService.UpdateRoleInfo(data);
			// The item count comes after the role data; whatever remains in the buffer after the
			// items is handed to the affinity panel.
			int bagNum = data.readInt();
			for (int i = 1; i <= bagNum; i++)
			{
				ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
			}
			if (GetInst() != null)
			{
				GetInst().m_FamilyAffinityPanel.AffinityOk_SCB(data, true);
			}
		}
		else
		{
			if (GetInst() != null)
			{
				GetInst().m_FamilyAffinityPanel.AffinityOk_SCB(data, false);
			}
		}
	}

	public void OnAffinityRefreshBtn(bool isFree)
	{
		ArrayList parameterList = new ArrayList() { RoleData.m_iRoleId, isFree };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_FAMILY_VISIT_REFRESH, parameterList, true, false);
	}

	public static void AffinityRefresh_SCB(ByteBuffer data)
	{
		int result = data.readInt();
		if (GetInst() != null)
		{
			// Any result other than 1 is treated as failure; the rest of the buffer is parsed by
			// the affinity panel.
			GetInst().m_FamilyAffinityPanel.AffinityRefresh_SCB(data, result == 1 ? true : false);
		}
	}

	public static void Affinity_SCB(ByteBuffer data)
	{
		bool isSuccess = data.readBoolean();
		if (isSuccess)
		{
			if (GetInst() != null)
			{
				GetInst().m_FamilyAffinityPanel.ShowPanel_SCB(data);
			}
		}
	}

	/// <summary>
	/// Reads two strings and then eight ints in a fixed order. The prestige-use and refresh counts
	/// are left unchanged.
	/// </summary>
	public static void InitFamilyInfo(ByteBuffer data)
	{
		m_FamilyInfo.m_Name = data.readUTF();
		m_FamilyInfo.m_LeaderName = data.readUTF();
		m_FamilyInfo.m_LeaderId = data.readInt();
		m_FamilyInfo.m_Level = data.readInt();
		m_FamilyInfo.m_Position = data.readInt();
		m_FamilyInfo.m_Prestige = data.readInt();
		m_FamilyInfo.m_HomePassId = data.readInt();
		m_FamilyInfo.m_HomeStateId = data.readInt();
		m_FamilyInfo.m_MemberNum = data.readInt();
		m_FamilyInfo.m_HomeStateRank = data.readInt();
		
	}

	public static void InitFamilyRoleInfo(ByteBuffer data)
	{
		m_FamilyCharInfo.m_Level = data.readInt();
		m_FamilyCharInfo.m_Attack = data.readInt();
		m_FamilyCharInfo.m_Position = data.readInt();
		m_FamilyCharInfo.m_Rank = data.readInt();

		m_FamilyCharInfo.m_Id = RoleData.m_iRoleId;
		m_FamilyCharInfo.m_Name = RoleData.m_sRoleName;
		// m_Token is captured before the new token value is read, so it holds the previous count
		// while the resource store receives the new one.
		m_FamilyCharInfo.m_Token = RoleResData.GetCount(ResType.FAMILY_TOKEN);
		int token = data.readInt();
		RoleResData.SetCount(ResType.FAMILY_TOKEN, token);
	}

	public static void InitFamilyAffinityInfo(ByteBuffer data)
	{
		// The record names its own power id, so records may arrive in any order, but an id outside
		// 1 to 3 throws IndexOutOfRangeException.
		int index = data.readInt();
		m_FamilyAffinityInfo[index - 1].m_PowerId = index;
		m_FamilyAffinityInfo[index - 1].m_Affinity = data.readInt();
		m_FamilyAffinityInfo[index - 1].m_AffinityExp = data.readInt();
		m_FamilyAffinityInfo[index - 1].m_AffinityCount = data.readInt();
	}

	/// <summary>
	/// Walks a fixed window of 30 keys starting at page*6. It fills the first nums keys with
	/// records, giving each a rank of key+1, and removes the rest. Example: page 0 with nums 8 sets
	/// keys 0 to 7 and removes keys 8 to 29. Records beyond the thirtieth are never read.
	/// </summary>
	public static void SyncFamilyMemberInfo(ByteBuffer data)
	{
		int nums = data.readInt();
		int index;
		for (int i = 0; i < 30; i++)
		{
			index = (m_MemberPage * 6) + i;
			if (i < nums)
			{
				FamilyMemberInfo member = new FamilyMemberInfo();
				member.m_Rank = index + 1;
				member.m_Id = data.readInt();
				member.m_Name = data.readUTF();
				member.m_Level = data.readInt();
				member.m_Attack = data.readInt();
				member.m_Token = data.readInt();
				member.m_Position = data.readInt();
				m_FamilyMemberDic[index] = member;
			}
			else
			{
				m_FamilyMemberDic.Remove(index);
			}
		}
	}

	/// <summary>
	/// Positions outside 1 to 3 throw IndexOutOfRangeException.
	/// </summary>
	public string PositionTrans(int pos)
	{
		return ConfigData.GetStaticText(m_Positions[pos - 1].ToString());
	}

}
