/*
 * Holds the shared red-dot badge state and a few global values as static fields, seeded when this
 * component's Awake runs. ChangeRedState writes one flag, either into m_BtnRedPoint (module 0) or
 * into one of nine RedPoint slots in m_RedStateArr, picked by nModelIndex % 1000 - 1.
 * RefreshRedState then works out the main screen badges in MainScenePanel.m_RedPoint from those
 * slots and from Lock checks. InitRedState uses the same rules at setup but skips the scene check.
 * DealLastTime timers later raise the recruit flags in slot 0, and SetNumStrFun formats large
 * counts for display.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class BaseData : MonoBehaviour
{
    /// <summary>
    /// 红点模块 (ChangeRedState nModelIndex): 0 the main screen's left menu
    /// </summary>
    public enum RedType
    {
        LEFT_MENU = 0,
    }

    /// <summary>
    /// 左下菜单的红点按钮 (ChangeRedState nBtnIndex)
    /// </summary>
    public enum LeftMenuState
    {
        ACT_CHECK = 1,      // 活动查看
    }

	// 标记
	public static float fCamSize = 1.0f;
	// 关卡总数
	public static int iZoneCount = 15;
	public static int m_SceneType = 1; // 1 主场景   2 pvp场景   3 商城
	public static int m_RecruitType = 1; // 1一抽，2￼十    招募
	public static int m_RecruitZoneId = 1000; // 招募状态下传zoneid
	public static int m_RecruitPrice = 1000;// 当前招募的价格
	public static string m_YearMonth = string.Empty;
	public static bool m_bPassItemState = true; // 当前队伍碎片是否够
	public static bool m_bRecruitState = true; // 当前货币是否够招募
	public static bool m_bRecruitBuyState = false; // 当前货币是否够招募
	//**** 主场景UI 为红点根节点
	public static GameObject NGUIRoot;

	//**** 小红点
	public static ArrayList m_RedStateArr = null;	// 场景里所有红点 为所有红点的数据
	public static bool m_CoinFreeState = false;
	public static bool m_DiamondFreeState = false;
	//**** 主场景
	public static SceneBtnRedPoint m_BtnRedPoint = null;

	//**** 主场景，招募1次 10次按钮，和扫荡ticket按钮
	private static BaseData m_inst;
    public static int iSweepId = 0;
	public static int iYanfaId = 0;
	public static int iZengYuanId = 0;

	/// <summary>
	/// Returns the component stored by the latest Awake, which is null before any Awake and again
	/// after OnDestroy.
	/// </summary>
	public static BaseData GetInst()
	{
		return m_inst;
	}
	// $场景加载执行
	void Awake()
	{
		m_inst = this;
		// Each Awake replaces the slot list and the left-menu object, so flags set before a scene
		// reload are lost.
		m_RedStateArr = new ArrayList();
		m_BtnRedPoint = new SceneBtnRedPoint ();
		// (目前)9组数据  列表举例
		for(int i = 0;i < 9;i++)
		{
			// Nine slots serve model indices 1001 to 1009; for example, 1001 maps to slot 0 and
			// 1009 to slot 8.
			RedPoint ADD = new RedPoint ();
			m_RedStateArr.Add (ADD);
		}
        // int.Parse throws on a config value that is not an integer, and then Awake stops before
        // the later ids are set.
        iSweepId = int.Parse(ConfigData.GetValue("InitValues_Common", "WIPE_TICKET", "Value"));
		iYanfaId = int.Parse(ConfigData.GetValue("InitValues_Common", "MULTI_PREMIUM_DRAW_TICKET", "Value"));
		iZengYuanId = int.Parse(ConfigData.GetValue("InitValues_Common", "SINGLE_PREMIUM_DRAW_TICKET", "Value"));

	}

	void OnDestroy()
	{
		// Only the instance and the root are cleared; the slot list and the ticket ids keep their
		// values until the next Awake.
		m_inst = null;
		NGUIRoot = null;
	}
	// 1级红点  hero/equip
	public static RedPoint GetRedInfo(int nModelIndex = 0)
	{
		// The slot is nModelIndex % 1000 - 1, so 1003 and 3 both give slot 2, while the default 0
		// or a value of 1000 gives -1 and the ArrayList index throws.
		int index = nModelIndex % 1000 - 1;
		RedPoint info = (RedPoint)BaseData.m_RedStateArr [index];
		return info;
	}

	public static bool GetRedState(int nModelIndex,int nBtnIndex = 0)
	{
		bool state = false;
		int index = nModelIndex % 1000 - 1;
		RedPoint info = (RedPoint)BaseData.m_RedStateArr [index];
		// Button indices 1 to 4 pick a flag; any other value, including the default 0, returns
		// false.
		if(nBtnIndex == 1)
		{
			state = info.bBtnState1;
		}
		else if(nBtnIndex == 2)
		{
			state = info.bBtnState2;
		}
		else if(nBtnIndex == 3)
		{
			state = info.bBtnState3;
		}
		else if(nBtnIndex == 4)
		{
			state = info.bBtnState4;
		}
		return state;
	}
	// 点击改变按钮的显示状态
	public static void ChangeRedState(int nModelIndex,int nBtnIndex = 1,bool bstate = false)
	{
		// #0 加载场景主ui（左下角）
		if (nModelIndex == 0) 
		{
			// Module 0 writes the left-menu object, which has only two flags. Button 2 also sets
			// main panel badge 3 at once when the panel exists, and no refresh pass runs in this
			// branch.
			if(nBtnIndex == 1)
			{
				m_BtnRedPoint.bBtnState1 = bstate;
			}
			else if(nBtnIndex == 2)
			{
				m_BtnRedPoint.bBtnState2 = bstate;
				// VIP界面红点
				if (MainScenePanel.GetInst () != null) 
				{
					MainScenePanel.GetInst().m_RedPoint[3].SetActive(bstate);
				}
			}
		}
		// HeroScene  EquipMentScene  FormationScene  (右下角)
		else 
		{
			// nIndex 0 -- 8
			int nIndex = nModelIndex % 1000 - 1;
			// An index outside 0..8 throws here, before any flag changes.
			RedPoint info = (RedPoint)BaseData.m_RedStateArr [nIndex];
			// 1钻石招募按钮
			if(nBtnIndex == 1)
			{
				info.bBtnState1 = bstate;
			}
			// 2金币招募按钮
			else if(nBtnIndex == 2)
			{
				info.bBtnState2 = bstate;
			}
			// 3红点1
			else if(nBtnIndex == 3)
			{
				info.bBtnState3 = bstate;
			}
			// 4红点2
			else if(nBtnIndex == 4)
			{
				info.bBtnState4 = bstate;
			}
			// 每一次点击刷新需要
			RefreshRedState(nIndex);
		}
	}

	// 当点击一次红点消失，两种处理方式  刷新主场景  上节点
	private static void RefreshRedState(int nIndex)
	{
		// The badges live in MainScenePanel, so the refresh only runs in these two scenes; in any
		// other scene the flags are only stored.
		if (SceneManager.GetActiveScene ().name != "MainInterface"
		    && SceneManager.GetActiveScene ().name != "ShowHeroScene") 
		{
			return;
		}
		// # 9秘宝红点
		bool treasureState = GetRedModelState (8);
		// GetRecruitState returns true for any index other than 0, so badge 6 simply shows whether
		// slot 8 has any flag set.
		if (treasureState) 
		{
			MainScenePanel.GetInst().m_RedPoint[6].SetActive(GetRecruitState(8));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[6].SetActive(false);
		}
		// # 4 grid
		bool equipState = GetRedModelState (3);
		// The gate tests raw slot 3, but the shown value reads buttons 1 and 2 of slot 2, because
		// GetRedState(1003) maps to slot 2; lock 4 must also be open.
		if (equipState && Lock.CheckLockState(4) > 0) 
		{
			MainScenePanel.GetInst().m_RedPoint[1].SetActive (GetRedState (1003, 1) || GetRedState (1003, 2));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[1].SetActive(false);
		}

		// # 1 hero
		bool heroState = GetRedModelState (0);
		if (heroState) 
		{
			MainScenePanel.GetInst().m_RedPoint[5].SetActive(GetRecruitState(0));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[5].SetActive(false);
		}

		// # 8 福源
		if (Lock.CheckLockState (8) > 0) 
		{
			// Badge 2 shows button 3 of slot 3 (model 1004), and only while lock 8 is open.
			MainScenePanel.GetInst().m_RedPoint[2].SetActive (GetRedState (1004, 3));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[2].SetActive(false);
		}

		// # 6 主场景 四个icon
		MainScenePanel.GetInst().m_RedPoint[0].SetActive(GetRedState(1002, 1));
		
		if (Lock.CheckLockState (5) > 0) 
		{
			// Badge 3 shows the left-menu button 2 flag, which is set through ChangeRedState(0, 2,
			// ...).
			MainScenePanel.GetInst().m_RedPoint[3].SetActive(m_BtnRedPoint.bBtnState2);
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[3].SetActive(false);
		}

		// # 5 vip/活动---click
		MainScenePanel.GetInst().m_RedPoint[7].SetActive(GetRedState(1004,1));
	}
	// [判断按钮状态，钱是否够]
	private static bool GetRecruitState(int nIndex)
	{
		// Starts true and tests only slot 0. Button 3 or 4 keeps it true. Otherwise, button 1
		// keeps it true while lock 16 is open; if lock 16 is closed or button 1 is off, the result
		// needs button 2 set and lock 18 open. For example, only button 2 set with lock 18 closed
		// gives false.
		bool flag = true;

		if (nIndex == 0) 
		{
			RedPoint info = (RedPoint)m_RedStateArr [nIndex];
			if(!info.bBtnState3 && !info.bBtnState4)
			{
				if(info.bBtnState1)
				{
					if(Lock.CheckLockState(16) <= 0)
					{
						if(!info.bBtnState2)
						{
							flag = false;
						}
						else if(Lock.CheckLockState(18) <= 0)
						{
							flag = false;
						}
					}
				}
				else
				{
					flag = false;
					if(info.bBtnState2)
					{
						flag = true;
						if(Lock.CheckLockState(18) <= 0)
						{
							flag = false;
						}
					}
				}
			}
			return flag;
		}
		return flag;
	}
	// $$[初始化状态]
	public static void InitRedState()
	{
		// Uses the same badge rules as RefreshRedState but without the scene check, so
		// MainScenePanel.GetInst() must return an instance. It also sets badge 4 from FetterData
		// and then runs the VIP sign-in check.
		bool state = false;
		// 9秘宝红点
		state = GetRedModelState (8);
		if (state) 
		{
			MainScenePanel.GetInst().m_RedPoint[6].SetActive(GetRecruitState(8));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[6].SetActive(false);
		}
		// ４ grid
		bool equipState = GetRedModelState (3);
		if (equipState && Lock.CheckLockState(4) > 0) 
		{
			MainScenePanel.GetInst().m_RedPoint[1].SetActive (GetRedState (1003, 1) || GetRedState (1003, 2));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[1].SetActive(false);
		}

		// 1 hero
		bool heroState = GetRedModelState (0);
		if (heroState) 
		{
			MainScenePanel.GetInst().m_RedPoint[5].SetActive(GetRecruitState(0));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[5].SetActive(false);
		}

		// 8 福源
		if (Lock.CheckLockState (8) > 0) 
		{
			MainScenePanel.GetInst().m_RedPoint[2].SetActive (GetRedState (1004, 3));
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[2].SetActive(false);
		}

		// 6 主场景  状态 ---替换为Vip红点
		MainScenePanel.GetInst().m_RedPoint[0].SetActive(GetRedState(1002, 1));

		if (Lock.CheckLockState (5) > 0) 
		{
			MainScenePanel.GetInst().m_RedPoint[3].SetActive(m_BtnRedPoint.bBtnState2);
		} 
		else 
		{
			MainScenePanel.GetInst().m_RedPoint[3].SetActive(false);
		}
		// 这边实时控制
		MainScenePanel.GetInst().m_RedPoint[4].SetActive(FetterData.IsShowRedPoint());


		// # 每日签到月卡红点
		ShowVipCheckState();
	}

	public static void ShowVipCheckState()
	{
		// Returns early unless the VIP level is above 0, the check type is 1 and the check count
		// is nonzero.
		if (RoleData.VipLv <= 0 || RoleData.CheckType != 1 || RoleData.CheckTimes == 0)
		{
			return;
		}
		// The config key is m_YearMonth followed by the check count (a count of 3 appends "3"),
		// and that row's VipLevel must parse as an integer.
		string str = m_YearMonth + RoleData.CheckTimes.ToString();
		int vip = int.Parse(ConfigData.GetValue("Sign_Common", str, "VipLevel"));
		// Model 1005 maps to slot 4; this method only ever raises the flag and never clears it.
		if (RoleData.VipLv >= vip && RoleData.CheckType == 1 && vip > 0)
		{
			BaseData.ChangeRedState(1005, 1, true);
		}
	}

	// [实时监控左下方图标红点状态]
	private static bool GetRedModelState(int nIndex = 0)
	{
		// Unlike the other lookups, nIndex here is the raw slot 0..8, not a 1001-style model
		// index.
		bool state = false;
		RedPoint info = (RedPoint)m_RedStateArr [nIndex];
		if (info.bBtnState1 || info.bBtnState2 || info.bBtnState3 || info.bBtnState4) {
			state = true;
		}
		return state;
	}
	// 红点计算
	public void DealLastTime(int nSeconds,int type = 0)
	{
		// A delay of zero or less schedules nothing. Type 0 schedules the diamond timer and any
		// other type the coin timer, and each fires once after nSeconds.
		if (nSeconds <= 0) {
			return;
		}
		// 钻石
		if (type == 0) {
			Invoke ("RunDiamondTimeFun", nSeconds);
		}
		// 金币
		else {
			Invoke ("RunCoinTimeFun", nSeconds);
		}
	}

	private void RunDiamondTimeFun()
	{
		ChangeRedState (1001, 1, true);
		// CancelInvoke drops every other pending call of this method on the component, so if it
		// was scheduled twice, only the first call fires.
		CancelInvoke ("RunDiamondTimeFun");
	}

	private void RunCoinTimeFun()
	{
		// 判断是否招募数量到了
		if (GetZoneRedNum ()) {
			ChangeRedState (1001, 2, true);
		}
		CancelInvoke ("RunCoinTimeFun");
	}
	// 金币一个小时免费招募一次
	private bool GetZoneRedNum()
	{
		// Stops at the first zone under its limit, and an empty zone list gives false.
		bool flag = false;
		for (int i = 0; i < ZoneData.m_ZoneArr.Count; i++) 
		{
			ZoneInfo info = ZoneData.m_ZoneArr[i];
			if(info.iRecruitCount < info.iLimitCount)
			{
				flag = true;
				break;
			}
		}
		return flag;
	}
	// 返回键
	public void SetBackBtnFun(GameObject nObj)
	{
		// Each call adds another handler, so calling it twice on one object plays the sound twice
		// per click.
		EventTriggerListener.Get (nObj).onClick += delegate (GameObject go) 
		{
			AudioHelper.GetInst().PlayEffect(9,0,null,-1,1,0,1,false);
		};
	}
	// 数字格式的问题
	public string SetNumStrFun(int nValue)
	{
		string result = string.Empty;
        // Millions keep two decimals and are cut down, not rounded: 1,234,567 / 10000 floors to
        // 123, which becomes 1.23 and is shown as "1.23  M".
        if (Assets.Code.Framework.SCR_GameMain.f_eLanguage == Language.EN)
        {
            if (nValue >= 1000000 && nValue < 1000000000)
            {
                result = (Mathf.FloorToInt(nValue / 10000.0f) / 100.0).ToString("0.##") + "  M";
            }
            else if (nValue >= 1000000000)
            {
                // Billions use the same method with steps of ten million: 1,234,567,890 floors to
                // 123, then becomes 1.23 and is shown as "1.23  B".
                result =
                    (Mathf.FloorToInt(nValue / 10000000.0f) / 100.0).ToString().TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' })
                         .TrimEnd(new char[] { '.' }) + "  B";
            }
			else if (nValue == 0)
			{
				// Zero gets its own case because the "###,###" pattern prints an empty string for
				// 0.
				result = nValue.ToString();
			}
			else
			{
                // Values below a million get the current culture's group separators, so 12345 is
                // shown as "12,345".
                result = nValue.ToString("###,###");
			}
        }
        else
        {
            // Integer division truncates here: 123456 shows as 12 followed by static text 10900,
            // and 1,500,000,000 shows as 15 followed by text 10901. Values under 100000 print as
            // they are.
            if (nValue >= 100000 && nValue < 1000000000)
            {
                result = (nValue / 10000) + ConfigData.GetStaticText("10900");
            }
            else if (nValue >= 1000000000)
            {
                result = (nValue / 100000000) + ConfigData.GetStaticText("10901");
            }
            else
            {
                result = nValue.ToString();
            }
        }
		return result;
	}

	// 不同机型的摄像机大小设置
	public static void SetCamSize(GameObject cam)
	{
		// The object must carry a Camera component; every camera gets the same shared fCamSize.
		cam.GetComponent<Camera>().orthographicSize = fCamSize;
	}
	// ** 重载
	public static void SetCamSize(Camera cam)
	{
	}
}
