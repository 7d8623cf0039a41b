/*
 * ZhengShouItem draws one award slot and animates it with a fade-out, a delayed redraw and a
 * scale-in. ZhengShouPanel shows a zone's three slots along with its refresh counters, cooldown
 * and used count. The panel keeps a static per-zone list filled by InitData and AddData. DrawPanel
 * reads that list, and the replies Refresh_SCB and Get_SCB feed new data back through AddData
 * before redrawing. Clicking a slot stores its index in m_RefreshItemIndex so the next DrawPanel
 * animates only that slot; otherwise all three are initialized.
 */
using GameLogic.Load;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ZhengShouItem : MonoBehaviour
{
	public Image m_Img;
	public Image m_JiaImg;
	public Text m_NumLb;
	public BagItem m_BagItem;

	private int m_AwardId;
	// 一二三星
	private int m_Jia;

	/// <summary>
	/// Duration of the first scale step; the second step takes half of it.
	/// </summary>
	public float m_Speed;
	private Transform m_Trans;
	private CanvasGroup m_Group;
	public float m_StartValue;
	public float m_EndValue;

	void Awake()
	{
		m_Trans = m_JiaImg.transform;
		// m_BagItem must carry a CanvasGroup, since ChangeColor and ShowItem drive its alpha.
		m_Group = m_BagItem.GetComponent<CanvasGroup>();
	}

	public void Init(int awardId, int jia)
	{
		m_AwardId = awardId;
		m_Jia = jia;

		Draw();
	}

	private void Draw()
	{
		// Resource entries and then item entries each overwrite the same BagItem, count label and
		// background, so the last entry decides. GOLD and COIN get their own backgrounds; other
		// resources get none.
		AwardData awardData = new AwardData(m_AwardId.ToString(), false);
		if (awardData != null)
		{
			foreach (var item in awardData.m_ResDic)
			{
				m_BagItem.SetItemInfo((ResType)item.Key, RoleResData.GetBigIcon((ResType)item.Key), "0");
				m_BagItem.ShowNum(false);
				m_BagItem.ShowTween(false);
				m_BagItem.greenPoint.gameObject.SetActive(false);
				gameObject.SetActive(true);
				m_NumLb.text = "x" + item.Value;
				if (item.Key == (int)ResType.GOLD)
				{
					m_Img.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/zhengshou_tu01");
				}
				else if (item.Key == (int)ResType.COIN)
				{
					m_Img.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/zhengshou_tu02");
				}
				else
				{
					m_Img.sprite = null;
				}
			}
			foreach (var item in awardData.m_ItemDic)
			{
				var itemInfo = ItemData.GetLocalItemInfo(item.Value.Key);
				TipsManager.GetInst().InitTipItem(m_BagItem.gameObject, Enum_Tips.Special, TipsEnumTheType.TT_OweInformation, 0, 0);
				m_BagItem.Info = itemInfo;
				m_BagItem.ShowTween(false);
				m_BagItem.GpCtrl();
				gameObject.SetActive(true);
				m_NumLb.text = "x" + item.Value.Value;
				m_Img.sprite = CSLoadAtlas.f_instance.LoadSprite("Icon/zhengshou_tu03");
			}
			if (m_Jia == 1)
			{
				m_JiaImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/s");
			}
			else if (m_Jia == 2)
			{
				m_JiaImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/a");
			}
			else if (m_Jia == 3)
			{
				m_JiaImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/b");
			}

		}
		// ShowItem runs even when the award has no entries.
		ShowItem();
	}

	/// <summary>
	/// Hides the marker and blocks clicks on m_Img until PlayeShowAni2 restores raycastTarget. It
	/// then fades out and redraws 0.3 seconds later, before the 0.5-second fade ends; ShowItem then
	/// cancels the fade tracking and snaps alpha back to 1.
	/// </summary>
	public void RefreshItem(int awardId, int jia)
	{
		m_JiaImg.gameObject.SetActive(false);
		m_Img.raycastTarget = false;
		m_AwardId = awardId;
		m_Jia = jia;

		PlayHideAni();

		// 为了偷懒出现了一些奇怪的代码
		Invoke("Draw", 0.3f);
	}

	private void ShowItem()
	{
		CancelInvoke("ChangeColor");
		// A zero duration sets alpha to 1 at once.
		m_Img.CrossFadeAlpha(1, 0, true);
		m_Group.alpha = 1;

		PlayeShowAni1();
	}

	private void PlayeShowAni1()
	{
		m_JiaImg.gameObject.SetActive(true);
		// Scales from m_StartValue to m_EndValue minus 0.2 over m_Speed, then PlayeShowAni2
		// settles at 1 over half of m_Speed; m_Speed 0.4 gives 0.4 s then 0.2 s.
		m_Trans.localScale = new Vector2(m_StartValue, m_StartValue);
		m_Trans.DOScale(new Vector2(m_EndValue - 0.2f, m_EndValue - 0.2f), m_Speed);
		Invoke("PlayeShowAni2", m_Speed);
	}

	private void PlayeShowAni2()
	{
		m_Trans.DOScale(Vector3.one, m_Speed - m_Speed / 2);
		m_Img.raycastTarget = true;
	}

	private void PlayHideAni()
	{
		m_Img.CrossFadeAlpha(0, 0.5f, true);
		// Copying the image alpha to the CanvasGroup every 0.05 s makes the BagItem fade with the
		// image. This repeats until ShowItem cancels it.
		InvokeRepeating("ChangeColor", 0, 0.05f);
	}

	private void ChangeColor()
	{
		m_Group.alpha = m_Img.canvasRenderer.GetAlpha();
	}
}

public class ZhengShouPanel : MonoBehaviour
{
	public Button m_BackBtn;
	public Button m_OKBtn;
	public Text m_TimeLb;
	public Text m_RefreshCountLb;
	public Text m_RefreshCostLb;
	public Text m_ResNumLb;
	public Text m_UsedCountLb;
	public ZhengShouItem[] m_ZhengShouItems;
	public Text m_Text1;

	private int m_ZoneId;
	/// <summary>
	/// Seconds until the stored refresh time, counted down by CountDown.
	/// </summary>
	private int m_CD;
	private int m_UsedCount;
	private int m_RefreshCount;
	private int m_BuyCount;
	/// <summary>
	/// AcceptCount plus VIP PeopleCount; set by CheckState and DrawPanel and read by Get_SCB.
	/// </summary>
	private int m_MaxUsedCount;
	private int m_MaxRefreshCount;

	public static ZhengShouPanel m_Inst;

	public static ZhengShouPanel GetInst()
	{
		return m_Inst;
	}

	void Awake()
	{
		m_Inst = this;
		// The panel starts hidden. m_Inst is set first so GetInst works while it is inactive, and
		// Start runs only on first activation.
		gameObject.SetActive(false);
		m_Text1.text = ConfigData.GetStaticText("80075");
		m_RefreshCostLb.text = ConfigData.GetStaticText("30110");
	}

	// Use this for initialization
	void Start()
	{
		EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
		EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
		// Each of the three slot images carries its index as the parameter for OnGetAward, so
		// m_ZhengShouItems needs at least three entries.
		for (int i = 0; i < 3; i++)
		{
			EventTriggerListener.Get(m_ZhengShouItems[i].m_Img.gameObject).onClick = OnGetAward;
			EventTriggerListener.Get(m_ZhengShouItems[i].m_Img.gameObject).parameter = i;
		}
	}

	/// <summary>
	/// Stores the clicked index so the DrawPanel after the reply animates only that slot. It sends
	/// the award id from the slot's pair at 4 + 2i, so slot 1 reads index 6.
	/// </summary>
	void OnGetAward(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(19);
		for (int i = 0; i < 3; i++)
		{
			if ((int)(EventTriggerListener.Get(go).parameter) == i)
			{
				m_RefreshItemIndex = i;
				int awardId = (int)m_Data[m_ZoneId][4 + i * 2];
				ArrayList m_C2SList = new ArrayList() { RoleData.m_iRoleId, m_ZoneId, awardId };
				CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MIN_XIN_GET, m_C2SList, true, false);
			}
		}
	}

	void OnBackBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(9);
		gameObject.SetActive(false);
	}

	void OnOKBtn(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(90);
		// Sends 2 only when free refreshes are used up and the cooldown still runs, the case where
		// DrawPanel shows a cost; otherwise it sends 1.
		int add = m_RefreshCount >= m_MaxRefreshCount && m_CD > 0 ? 2 : 1;
		ArrayList m_C2SList = new ArrayList() { RoleData.m_iRoleId, m_ZoneId, add };
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_MIN_XIN_REFRESH, m_C2SList, true, false);
	}

	// 0点国服重置
	public static void ResetUsedCount()
	{
        int id;
        // Rebuilds every zone's list with index 2, the used count, set to 0 and every other value
        // copied, then redraws if the panel is active.
        Dictionary<int, ArrayList> data = new Dictionary<int, ArrayList>();
        foreach (var item in m_Data)
        {
            ArrayList list = new ArrayList();
            id = item.Key;
            for (int i = 0; i < m_Data[id].Count; i++)
            {
                if (i == 2)
                    list.Add(0);
                else
                {
                    list.Add(m_Data[id][i]);
                }
            }
            data.Add(id, list);
        }
        m_Data = data;     
        if (GetInst() != null && GetInst().isActiveAndEnabled)
        {
            GetInst().DrawPanel();
        }
    }

	/// <summary>
	/// Per zone: [0] refresh count, [1] buy count, [2] used count, [3] the DateTime the cooldown
	/// ends, then award id and jia pairs from index 4. DrawPanel and OnGetAward read three pairs.
	/// </summary>
	private static Dictionary<int, ArrayList> m_Data = new Dictionary<int, ArrayList>();
	public static void AddData(ByteBuffer data)
	{
		int cnt = data.readInt();
		if (cnt <= 0)
			return;

		for (int i = 0; i < cnt; i++)
		{
			ArrayList list = new ArrayList();
			int zoneId = data.readInt();
			int refreshCount = data.readInt();
			int buyCount = data.readInt();
			int usedCount = data.readInt();
			list.Add(refreshCount);
			list.Add(buyCount);
			list.Add(usedCount);

			string time = data.readUTF();
			list.Add(DateTime.ParseExact(time, TimeManager.TimeFormatStr, null));

			int vCount = data.readInt();
			for (int z = 0; z < vCount; z++)
			{
				int awardId = data.readInt();
				int jia = data.readInt();
				list.Add(awardId);
				list.Add(jia);
			}

			// An existing zone is replaced rather than rejected, so the replies can reuse this
			// reader.
			if (m_Data.ContainsKey(zoneId))
				m_Data.Remove(zoneId);
			m_Data.Add(zoneId, list);
		}
	}

	/// <summary>
	/// -1 means redraw all slots; 0 to 2 names the slot whose award was claimed.
	/// </summary>
	static int m_RefreshItemIndex = -1;
	public static void InitData(ByteBuffer data)
	{
		m_Data.Clear();
		m_RefreshItemIndex = -1;
		AddData(data);
	}

	/// <summary>
	/// Returns 0 without a MinXin_Common row, 1 without data for the zone, 4 once the used count
	/// reaches AcceptCount plus VIP PeopleCount, and 2 otherwise. With AcceptCount 3 and VIP 2 the
	/// maximum is 5, so 5 uses returns 4. It also overwrites m_MaxUsedCount.
	/// </summary>
	public int CheckState(int zoneId)
	{
		if (ConfigData.GetValue("MinXin_Common", zoneId.ToString()) == null)
			return 0;
		m_MaxUsedCount = int.Parse(ConfigData.GetValue("MinXin_Common", zoneId.ToString(), "AcceptCount")) + VipLevel.GetVIPLevelLimit("PeopleCount");
		if (m_Data.ContainsKey(zoneId))
		{
			if ((int)m_Data[zoneId][2] >= m_MaxUsedCount)
				return 4;
			else
				return 2;
		}
		else
			return 1;
	}

	bool CheckTime(int zoneId)
	{
		DateTime date = (DateTime)m_Data[zoneId][0];
		double cd = double.Parse(ConfigData.GetValue("MinXin_Common", zoneId.ToString(), "CD"));
		TimeSpan ts = TimeManager.GetInst().ServerNowTime - date;
		return ts.TotalMinutes <= cd;
	}

	/// <summary>
	/// Uses the same hh:mm:ss split, wrapped in static text 61004 with 61005 filled with 1. When it
	/// ends, the button is enabled and, if free refreshes are used up, the count label offers one
	/// refresh.
	/// </summary>
	IEnumerator CountDown()
	{
		while (m_CD >= 0)
		{
			int hour = m_CD / 3600;
			int minute = (m_CD - hour * 3600) / 60;
			string timeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, m_CD % 60);
			string text = string.Format(ConfigData.GetStaticText("61005"), 1);
			m_TimeLb.text = string.Format(ConfigData.GetStaticText("61004"), timeStr, text);
			m_CD--;
			yield return new WaitForSeconds(1);
		}
		m_OKBtn.interactable = true;
		m_TimeLb.gameObject.SetActive(false);
		m_RefreshCostLb.gameObject.SetActive(false);
		m_RefreshCountLb.gameObject.SetActive(true);
		// 倒计时结束如果达到最大次数，就显示1次1次
		if (m_RefreshCount >= m_MaxRefreshCount)
		{
			m_RefreshCountLb.text = string.Format(ConfigData.GetStaticText("61005"), 1);
		}
	}

	string GetRefreshCost()
	{
		// The Rebuy_Common row key is the next purchase number, so buy count 0 reads row 1.
		return ConfigData.GetValue("Rebuy_Common", (m_BuyCount + 1).ToString(), "PeopleHeart");
	}

	void DrawPanel()
	{
		gameObject.SetActive(true);
		// Requires m_ZoneId to be in m_Data with at least three award pairs.
		m_RefreshCount = (int)m_Data[m_ZoneId][0];
		m_BuyCount = (int)m_Data[m_ZoneId][1];
		m_UsedCount = (int)m_Data[m_ZoneId][2];
		// 这里总挑战次数，如果加了VIP，这里可能会远远大于表里面的最大次数
		m_MaxUsedCount = int.Parse(ConfigData.GetValue("MinXin_Common", m_ZoneId.ToString(), "AcceptCount")) + VipLevel.GetVIPLevelLimit("PeopleCount");
		m_MaxRefreshCount = int.Parse(ConfigData.GetValue("MinXin_Common", m_ZoneId.ToString(), "FreeCount"));
		m_UsedCountLb.text = string.Format(ConfigData.GetStaticText("61006"), m_MaxUsedCount - m_UsedCount, m_MaxUsedCount);
		//判断哪个正首物品刷新了
		for (int i = 0; i < 3; i++)
		{
			int awardId = (int)m_Data[m_ZoneId][4 + i * 2];
			int jia = (int)m_Data[m_ZoneId][4 + i * 2 + 1];
			// With no claimed slot all three are initialized; with one, only that slot animates
			// and the loop stops.
			if (m_RefreshItemIndex < 0)
			{
				m_ZhengShouItems[i].Init(awardId, jia);
			}
			else if (m_RefreshItemIndex == i)
			{
				m_ZhengShouItems[i].RefreshItem(awardId, jia);
				break;
			}
		}
		m_RefreshItemIndex = -1;
		// 倒计时
		m_CD = (int)((DateTime)m_Data[m_ZoneId][3] - TimeManager.GetInst().ServerNowTime).TotalSeconds;
		if (m_RefreshCount >= m_MaxRefreshCount && m_CD > 0)
		{
			m_TimeLb.gameObject.SetActive(true);
			StopCoroutine("CountDown");
			StartCoroutine("CountDown");
			// Paid refreshes are offered while the buy count is below the number of Rebuy_Common
			// rows. With 3 rows, buys 0 to 2 show a cost and the third blocks the button.
			if (m_BuyCount < ConfigData.GetValue("Rebuy_Common").m_Data.Count)
			{
				m_OKBtn.interactable = true;
				m_ResNumLb.text = GetRefreshCost();
				m_RefreshCostLb.gameObject.SetActive(true);
				m_RefreshCountLb.gameObject.SetActive(false);
			}
			else
			{
				m_OKBtn.interactable = false;
				m_RefreshCountLb.text = ConfigData.GetStaticText("61007");
				m_RefreshCostLb.gameObject.SetActive(false);
				m_RefreshCountLb.gameObject.SetActive(true);
			}
		}
		else if (m_RefreshCount >= m_MaxRefreshCount && m_CD <= 0)
		{
			m_OKBtn.interactable = true;
			m_TimeLb.gameObject.SetActive(false);
			m_RefreshCostLb.gameObject.SetActive(false);
			m_RefreshCountLb.gameObject.SetActive(true);
			m_RefreshCountLb.text = string.Format(ConfigData.GetStaticText("61005"), 1);
		}
		else
		{
			m_OKBtn.interactable = true;
			m_TimeLb.gameObject.SetActive(false);
			m_RefreshCostLb.gameObject.SetActive(false);
			m_RefreshCountLb.gameObject.SetActive(true);
			// Shows the remaining free refreshes; FreeCount 3 with 1 used shows 2.
			m_RefreshCountLb.text = string.Format(ConfigData.GetStaticText("61005"), m_RefreshCount >= m_MaxRefreshCount ? 1 : m_MaxRefreshCount - m_RefreshCount);
		}
	}

	public void ShowPanel(int zoneId)
	{
		m_ZoneId = zoneId;
		DrawPanel();
	}

	void ClosePanel()
	{
		StopCoroutine("CountDown");
		gameObject.SetActive(false);
		PassInfoPanel.inst.CheckZhengShouBtn();
	}

	/// <summary>
	/// On failure nothing else is read, and when ApplicationEntry.bPay is set a box offers
	/// BuyDiamond and closes the panel. On success the buffer is read as zone data, diamond count,
	/// activity state and action count, in that order, before the redraw.
	/// </summary>
	public void Refresh_SCB(ByteBuffer data)
	{
		if (data.readBoolean() == false)
		{
			// 钻石不足
			if (ApplicationEntry.bPay)
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("60021"), () =>
				{
					BuyDiamond.GetInst().ShowPanel();
					ClosePanel();
				});
			return;
		}
		AddData(data);
		RoleResData.SetCount(ResType.DIAMOND, data.readInt());
		ActivityData.SetActivityState(data);
		ActivityData.SetActiMainActionCount(data);
		DrawPanel();
	}

	/// <summary>
	/// Reads zone data, role info, added items, then activity and quest counters. If uses remain,
	/// the panel redraws and animates the claimed slot. Otherwise PassLittleGame is rechecked and
	/// the panel closes after 0.6 seconds. m_MaxUsedCount comes from the last DrawPanel or
	/// CheckState.
	/// </summary>
	public void Get_SCB(ByteBuffer data)
	{
		if (data.readBoolean() == true)
		{
			AddData(data);

			RoleService.UpdateRoleInfo(data);

			int cnt = data.readInt();
			for (int i = 0; i < cnt; i++)
			{
				ItemService.AddItemInfo(data, null, null, null, false, 0, false, false);
			}

			// 更新每日任务记数
			QuestActivity.UpdateAllActivities(data);
			QuestPanel.UpdateAllQuests(data);
			ActivityData.SetActivityState(data);
			ActivityData.SetActiMainActionCount(data);
			if ((int)m_Data[m_ZoneId][2] < m_MaxUsedCount)
				DrawPanel();
			else
			{
				m_RefreshItemIndex = -1;
				PassLittleGame.GetInst().CheckZhengShou(m_ZoneId);
				Invoke("ClosePanel", 0.6f);
			}
		}
		else
		{
			m_RefreshItemIndex = -1;
			MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61008"), null, (int)MsgBoxPanel.MsgType.OK, 100);
		}
	}

	// zoneId返回当前可挑战的zoneId
	public int QuestLink()
	{
		if (Lock.CheckLockState(29) == 0)
		{
			Lock.LockRemindMsg("0", "0");
			return -1;
		}
		// Steps down from the open zone by 1000 until CheckState gives 2 or the id reaches 0 or
		// below. From 5000 with only 3000 available, it checks 5000, 4000, then 3000.
		int zoneId = BattleData.GetOpenZoneId(0);
		ChaperInfo chaper = BattleData.GetChaperInfo(zoneId);
		while (zoneId > 0)
		{
			if (CheckState(zoneId) == 2)
			{
				break;
			}
			zoneId -= 1000;
		}
		// Nothing is shown when MinXin_Common has no row for the final id, but the id is still
		// returned; -1 means feature check 29 failed.
		if (ConfigData.GetValue("MinXin_Common", zoneId.ToString()) != null)
		{
			if (zoneId > 0)
			{
				SCR_ChapterPanel.GetInst().ShowInfo(1, true);
				SceneInit.m_iBattleType = 0;
				PassInfoPanel.GetInst().ShowInfo(zoneId, false, false, true);
				if( !PlayerMoneyInfo.f_instance.gameObject.activeSelf )
				{
				     PlayerMoneyInfo.f_instance.IsShow( true );
				}
				ShowPanel(zoneId);
			}
			else
			{
				MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61008"), null, (int)MsgBoxPanel.MsgType.OK, 100);
			}
		}
		return zoneId;
	}
}
