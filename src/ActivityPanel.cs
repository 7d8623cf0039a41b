/*
 * A singleton panel that shows activity categories in m_TypeWList and the activities of the
 * selected category in m_WList, along with a separate sign-in button and sign-in group. ShowPanel
 * records the panel as opened, rebuilds the category list and selects the first category, unless
 * DailySignPanel's auto-sign flag is set. Selecting a category rebuilds the activity list and
 * stores each activity id in the item's EventTriggerListener parameter, which SetScrollPosition
 * and ResetActivity read back later. RefreshTimeInfo fills the date and countdown labels from
 * ActivityData.m_ActivityTypeData. AwardResult applies an activity's rewards and then opens either
 * the hero model view or the generic award panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Framework;
using Assets.Code.UI;
public class ActivityPanel : MonoBehaviour {
    public GameObject m_PanelCon;
    public GameObject m_botomLbs;
    public Image m_TitleImg;
    public Text m_Day;
    public Text m_EndDes;
    public Button m_BackBtn;
    public Button m_ExitBtn;
    public Image MainPanel;
	public UGUIList m_WList;
	public List<GameObject> m_ListItem;
    public SignActivityBtn m_SignActivityBtn;

	public UGUIList m_TypeWList;
	public List<GameObject> m_TypeListItem;

	public GameObject m_CommonGroup;
	public GameObject m_SignCon;

	public GameObject SignBtn;//签到活动放入的按钮
	public bool m_bIsActivityHero;
	
	/// <summary>
	/// Awake sets this static instance and OnDestroy clears it, so GetInst returns null before
	/// Awake and after destruction.
	/// </summary>
	public static ActivityPanel m_Inst = null;
	
	/// <summary>
	/// Holds the id of the selected category. Zero means none: ChangeActivityInfo leaves the
	/// activity list empty for it, and ResetActivity skips its end check.
	/// </summary>
	int m_SelectType;

    public static ActivityPanel GetInst()
    {
        return m_Inst;
    }

    void Awake()
	{
		m_Inst = this;
		m_ListItem = new List<GameObject>();

        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;
        EventTriggerListener.Get(m_ExitBtn.gameObject).onClick = OnExitFun;
	
		// The date label stays hidden until RefreshTimeInfo decides whether to show it.
		m_Day.gameObject.SetActive(false);
        MainPanel.sprite = CSLoadAtlas.f_instance.LoadSprite(@"BattleUI/quwangjidi");
    }

    public void AutoSign()
    {
        // Sends the role id as the daily check request. SignActivityBtn sends the same command
        // when it is clicked.
        ArrayList arr = new ArrayList ();
		arr.Add(RoleData.m_iRoleId);
		CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_PLAYER_DAILY_CHECK_TIME,arr,false);
    }

    private void OnTypeItemClick(GameObject go)
    {
        // The category id must be a key of ActivityData.m_ActivityTypeData, because the dictionary
        // indexer throws for a missing key.
        int type = go.GetComponent<ActivityTypeItem>().m_iActivyTypes;
        if (ActivityData.m_ActivityTypeData[type].bNew)
        {
            // The local save runs before RefreshRedState, so the red-dot state is recomputed after
            // it. ChangeActivityInfo then sets m_SelectType before the item redraws itself.
            ActivityData.SaveLocalActivityType(type);
        }
        ActivityData.RefreshRedState();
        ChangeActivityInfo(type);
        go.GetComponent<ActivityTypeItem>().ShowInfo();
        if (SignBtn != null)
        {
            // The sign-in button takes its look from the auto-sign flag, and ShowSignCon(false)
            // then switches back to the common group.
            SignBtn.GetComponent<SignActivityBtn>().ChangeBtnState(DailySignPanel.GetInst().bAutoSing);
        }
        ShowSignCon(false);
    }

	void OnBackFun(GameObject go)
	{
        AudioHelper.GetInst().PlayEffect(9);
		// The previous UI state is restored first. The guide call happens only if the sign-in
		// group was visible when Back was pressed, and that group is hidden afterwards.
		CSUISkipMgr.f_instance.ToLastUIState();
		if(m_SignCon.activeSelf){
			MainScenePanel.GetInst().ShowGudeiInv();
		}
		m_SignCon.SetActive(false);
	}
	
	void OnExitFun(GameObject go)
	{
        AudioHelper.GetInst().PlayEffect(9); 
        // Exit skips the step-back history and resets straight to the main scene's hero-panel
        // state.
        CSUISkipMgr.f_instance.ResetUIState(MainScenePanel.GetInst().m_heroPanelState);
	}
	
	
	public void ShowPanel()
	{
		InitShow();
		ChangeActivityTypeInfo();
	}
	
	
	public void InitShow()
	{
		CSUISkipMgr.f_instance.RecordOpenedUI(gameObject);
		ActivityData.RetActivyTypes();
		// The bottom labels are shown only when at least one category exists after RetActivyTypes.
		bool bIs = (ActivityData.m_ActivyTypes.Count > 0) ? true : false;
		m_botomLbs.gameObject.SetActive(bIs);
		gameObject.SetActive(true);
	}

	public void ChangeActivityTypeInfo()
	{
		// The sign-in button is created only when this lock check is positive. Any earlier clone
		// is destroyed first, so the type list never holds two.
		if(Lock.CheckLockState(60) > 0)
		{
			if (SignBtn != null)
			{
				Destroy(SignBtn.gameObject);
				SignBtn = null;
			}
			SignBtn = Instantiate(m_SignActivityBtn.gameObject) as GameObject;
		}
		// Both the visual list and the tracking list are cleared on every call, so repeated calls
		// rebuild the list instead of appending to it.
		m_TypeWList.Clear();
		m_TypeListItem.Clear();
		
		if(ActivityData.m_ActivyTypes != null && ActivityData.m_ActivyTypes.Count>0)
		{
			for(int i=0;i<ActivityData.m_ActivyTypes.Count;i++)
			{
				GameObject go = m_TypeWList.Append();
				ActivityTypeItem item = go.GetComponent<ActivityTypeItem>();
                item.m_iActivyTypes = ActivityData.m_ActivyTypes[i];
                item.onClick = OnTypeItemClick;
                m_TypeListItem.Add(go);
			}
			// With auto-sign off, the first category is selected as if it had been clicked. With
			// it on, nothing is selected here.
			if (!DailySignPanel.GetInst().bAutoSing)
			{
				OnTypeItemClick(m_TypeListItem[0]);
			}
		}
		else
		{
			// When there are no categories, the sign-in handler runs directly, so the panel opens
			// on the sign-in state.
			SignBtn.GetComponent<SignActivityBtn>().OnSignTypeBtn(null);
		}
		
		if(SignBtn!=null){
			// SetParent keeps the world transform by default, which can change the local scale.
			// Resetting the scale to one makes the clone match the list items.
			SignBtn.transform.SetParent(m_TypeWList._goItemParent);
			SignBtn.transform.localScale = Vector3.one;
		}
		m_TypeWList.ShowOrHide(true);
        m_TypeWList.ResetPosition();
	}

	private void ChangeActivityInfo(int iActivityType)
	{
		// Both lists are cleared before the zero check, so selecting category 0 leaves an empty
		// activity list.
		m_WList.Clear();
		m_ListItem.Clear();
		
		m_SelectType = iActivityType;
		if(m_SelectType ==0)
		{
			return;
		}
			
		// The category must be a key of m_ActivityID. Each activity id is then boxed into the
		// item's listener parameter for later (int) casts.
		List<int> activityList = ActivityData.m_ActivityID[m_SelectType];
		for(int i=0; i<activityList.Count; i++)
		{
			var go = m_WList.Append();
			var item = go.GetComponent<ActivityItem>();
			item.ShowInfo(activityList[i]);
			EventTriggerListener eve = EventTriggerListener.Get(go.gameObject);
			eve.parameter = activityList[i];
			
			m_ListItem.Add(go);
		}
		m_WList.ShowOrHide(true);
        m_WList.ResetPosition();
        // This order matters: the scroll scan reads the parameters set just above, and the
        // background and time refresh both rely on m_SelectType already being set.
        SetScrollPosition();
		
		ChangeSelectedBg();
		RefreshTimeInfo();
	}
	
	void RefreshTimeInfo()
	{
		if(!ActivityData.m_ActivityTypeData.ContainsKey(m_SelectType))
		{
			return ;
		}
		
		var activityTypeInfo = ActivityData.m_ActivityTypeData[m_SelectType];
		System.DateTime curTimeT = DateTime.Now;
		// fSec is the number of seconds since the category started, measured against local time.
		// It is negative before the start.
		float fSec = (float)(curTimeT-activityTypeInfo.sStartTime).TotalSeconds;
		// This gives the current day of the activity, rounded up. For example, 1.5 days in gives
		// 129600 / 86400 = 1.5, which becomes 2. Exactly at the start it gives 0.
		int iNum =(int)(Mathf.CeilToInt(fSec/3600/24));
		
		//大字体方式显示
		string strnoTime = ConfigData.GetValue("Lan_ActivityAim_Common", m_SelectType.ToString(),"SmallFont");
		string strTime = ConfigData.GetValue("Lan_ActivityAim_Common",m_SelectType.ToString(),"BigFont");
		
		if(strnoTime!=string.Empty&&strnoTime!=null)
		{
			// The order of replacements matters. Because "show_end_time" contains "end_time",
			// replacing "end_time" first would leave a stray "show_" prefix.
			strnoTime = strnoTime.Replace("show_end_time",activityTypeInfo.sStartTime.ToString("yyyy'-'MM'-'dd"));
			strnoTime = strnoTime.Replace("start_time",activityTypeInfo.sStartTime.ToString("yyyy'-'MM'-'dd"));
			strnoTime = strnoTime.Replace("day",iNum.ToString());
			strnoTime = strnoTime.Replace("end_time",activityTypeInfo.sEndTime.ToString("yyyy'-'MM'-'dd"));
		}
		
		// The activity counts as running only while 0 < fSec <= iTotalSeconds.
		if(fSec > 0 && fSec <= activityTypeInfo.iTotalSeconds)
		{
			if(strTime!=string.Empty&&strTime!=null)
			{
				strTime = strTime.Replace("show_end_time",activityTypeInfo.sStartTime.ToString("yyyy'-'MM'-'dd")); 
				strTime = strTime.Replace("start_time",activityTypeInfo.sStartTime.ToString("yyyy'-'MM'-'dd"));
				strTime = strTime.Replace("day",iNum.ToString());
				strTime = strTime.Replace("end_time",activityTypeInfo.sEndTime.ToString("yyyy'-'MM'-'dd"));

                m_Day.text = strTime;
            }
		}
		else if(fSec <= 0)
		{
            // Before the start, the text counts down in days once the start is a day or more away,
            // in hours once it is an hour or more away, and otherwise uses a fixed text. For
            // example, fSec = -90000 gives 90000 / 86400 ≈ 1.04, which becomes 2 days, and fSec =
            // -7200 gives 2 hours.
            if (fSec <= -86400) m_EndDes.text = string.Format(ConfigData.GetStaticText("61034"), Mathf.CeilToInt(Math.Abs(fSec/ 3600 / 24)));
			else if (fSec <= -3600) m_EndDes.text = string.Format(ConfigData.GetStaticText("61038"), Mathf.CeilToInt(Math.Abs(fSec / 3600)));
			else m_EndDes.text = string.Format(ConfigData.GetStaticText("61039"));
        } else if (fSec > activityTypeInfo.iTotalSeconds) {
			// Past the total duration, the end text 61035 is shown.
			m_EndDes.text = ConfigData.GetStaticText("61035");
        }
		
		m_Day.gameObject.SetActive(strTime != string.Empty && fSec > 0 && fSec <= activityTypeInfo.iTotalSeconds);
		// These last two statements decide what m_Day finally shows: the start–end date range from
		// text 80341, visible only when the end date is earlier than ten years from today.
		m_Day.text = string.Format(ConfigData.GetStaticText("80341"),activityTypeInfo.sStartTime.ToString("yyyy'-'MM'-'dd"),activityTypeInfo.sEndTime.ToString("yyyy'-'MM'-'dd"));
        m_Day.gameObject.SetActive(DateTime.Compare(activityTypeInfo.sEndTime,DateTime.Today.AddYears(10))<0);
			
		// The title image is shown only when the category has a title image of its own.
		m_TitleImg.gameObject.SetActive(activityTypeInfo.sTitleImg != string.Empty && activityTypeInfo.sTitleImg != null); 
		if(activityTypeInfo.sTitleImg != string.Empty && activityTypeInfo.sTitleImg != null)		
		{
            m_TitleImg.sprite = CSLoadAtlas.f_instance.LoadSprite(activityTypeInfo.sTitleImg);
		}
	}
	
	public void SetScrollPosition()
	{
		// Each index starts at -1 and keeps only the first match, because of the "< 0 ? i :"
		// checks.
		int iScrollItemUrlIndex = -1;
		int iScrollItemNoUrlIndex = -1;
		int iScrollItemIngIndex = -1;
		for(int i=0; i<m_ListItem.Count; i++)
		{
			var go = m_ListItem[i];	
			var item = EventTriggerListener.Get(go.gameObject);
			// Each item's activity id comes back from the listener parameter that
			// ChangeActivityInfo stored.
			int nActivityId = (int)item.parameter;
			ActivityInfo activityinfo = ActivityData.m_ActivityData[nActivityId];
			if(activityinfo.iState < 0)
			{
				if(ActivityData.bHaveUrl(nActivityId))
				{
					iScrollItemUrlIndex = iScrollItemUrlIndex < 0 ? i : iScrollItemUrlIndex;
				}
				else
				{
					iScrollItemNoUrlIndex = iScrollItemNoUrlIndex < 0 ? i : iScrollItemNoUrlIndex;
				}
			}
            // The scan stops at the first activity whose state lies in [0, iTimes).
            if(activityinfo.iState >= 0 && activityinfo.iState < activityinfo.iTimes)
			{
				iScrollItemIngIndex = i;
				break;
			}
		}
	}
	
	public void ResetActivity()
	{
		// If the selected category has ended, the whole panel is rebuilt and the in-place redraw
		// below is skipped.
		if(m_SelectType!=0 && ActivityData.bActivityEnd(m_SelectType))
		{
			ShowPanel();
			return;
		}
		
		for(int i=0; i<m_ListItem.Count; i++)
		{
			var go = m_ListItem[i];		
			var item = EventTriggerListener.Get(go.gameObject);        
			var activityitem = go.GetComponent<ActivityItem>();
			activityitem.ShowInfo((int)item.parameter);
		}
		
		for(int i=0;i<m_TypeListItem.Count;i++)
		{
			var go = m_TypeListItem[i];	
			var typeItem = go.GetComponent<ActivityTypeItem>();
            typeItem.ShowInfo();
		}
		
		SetScrollPosition();
		RefreshTimeInfo();
	}

	void ChangeSelectedBg()
	{
		// Category items with id 0 are skipped. The selected category gets the highlighted sprite
		// and every other category gets the plain one.
		if(ActivityData.m_ActivyTypes.Count == 0)return;

		for(int i=0;i<m_TypeListItem.Count;i++)
		{
			var go = m_TypeListItem[i];	
			var typeItem = go.GetComponent<ActivityTypeItem>();
			
			if(typeItem.m_iActivyTypes == 0)
				continue;

			int iType = typeItem.m_iActivyTypes;
			typeItem.m_Bg.sprite = CSLoadAtlas.f_instance.LoadSprite(iType == m_SelectType ? @"BattleUI/tongyonganniu04":@"common/tongyonganniu01");
		}
	}

	public void ChangeNullSelect()
	{
		// Every category background is reset to the plain sprite. SignActivityBtn calls this when
		// the sign-in entry becomes the selected one.
		for(int i=0;i<GetInst().m_TypeListItem.Count;i++)
		{
			var go = GetInst().m_TypeListItem[i];	
			var typeItem = go.GetComponent<ActivityTypeItem>();
			typeItem.m_Bg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
		}
	}

    private void SetResData(int iActivityId)
    {
        ActivityInfo activityInfo = ActivityData.m_ActivityData[iActivityId];
        AwardData resAward = new AwardData(activityInfo.iAwardId.ToString());
        // Because && binds tighter than ||, this returns when resAward is null or when all three
        // dictionaries are null.
        if (resAward == null || resAward.m_ResDic == null && resAward.m_HeroDic == null && resAward.m_ItemDic == null)
        {
            return;
        }

        if (resAward.m_ResDic != null && resAward.m_ResDic.Count > 0)
        {
            foreach (KeyValuePair<int, int> res in resAward.m_ResDic)
            {
                // A resource key equal to COIN is granted as coins, and key 0 is granted as
                // diamonds. Other resource keys are not granted here.
                var restype = (ResType)res.Key;
                if (restype == ResType.COIN)
                {
                    BattleData.AwardItemFun(ResType.COIN, res.Value);
                }
                if ((int)restype == 0)
                {
                    BattleData.AwardItemFun(ResType.DIAMOND, res.Value);
                }
            }
        }

        if (resAward.m_HeroDic != null && resAward.m_HeroDic.Count > 0)
        {
            foreach (KeyValuePair<int, int> res in resAward.m_HeroDic)
            {
                // A hero reward is applied only when local hero info exists for that hero id. It
                // then flags m_bIsActivityHero and requests the hero's info from the server.
                if (HeroData.GetLocalHeroInfo(res.Key) != null)
                {
                    BattleData.AwardItemFun(ResType.HERO, res.Value, res.Key);
                    m_bIsActivityHero = true;
                    CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_HERO_INFO, new ArrayList { RoleData.m_iRoleId, (byte)5, res.Key });
                }
            }
        }
    }

    public void AwardResult(int iActivityID)
    {
        SetResData(iActivityID);
        // The loop bound comes from AwardCountArr, but the loop indexes AwardItemArr and
        // AwardIdArr, so these lists must be the same length.
        for (int i = 0; i < BattleData.m_AwardInfo.AwardCountArr.Count; i++)
        {
            if ((ResType)BattleData.m_AwardInfo.AwardItemArr[i] != ResType.HERO)
            {
                continue;
            }
            // The UI state is saved before anything is closed, so every close recorded below can
            // be restored when the hero view returns.
            CSUISkipMgr.f_instance.BeginSaveUIState();
            GetInst().gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(GetInst().gameObject);
            PlayerMoneyInfo.f_instance.IsShow(false);
            MainSceneLoader.f_instance._uiLayerA.gameObject.SetActive(false);
            CSUISkipMgr.f_instance.RecordClosedUI(MainSceneLoader.f_instance._uiLayerA.gameObject);
            RecruitShowPanel.GetInst().m_bToActivity = true;
            // Only the first hero reward shows its model. Without a hero reward, the generic award
            // panel is shown instead.
            RecruitShowPanel.GetInst().ShowModel((int)BattleData.m_AwardInfo.AwardIdArr[i],false);
            return;

        }
        GameAwardPanel.GetInst().ShowInfo(null);
    }

	/// <summary>发活动到期要求刷新的协议
	/// </summary>
	public static void OnActivityTime()
	{
        // Being static, this works without a panel instance. It sends only the role id.
        ArrayList arr = new ArrayList();
        arr.Add(RoleData.m_iRoleId);
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ACTIVITY_RESET, arr, true);
	}

	/// <summary>
	/// 控制两个ui
	/// </summary>
	/// <param name="bSign">If set to <c>true</c> the sign-in group is shown.</param>
	public void ShowSignCon(bool bSign)
	{
        // The sign-in group and the common group are always shown one at a time. Each switch is
        // also recorded with CSUISkipMgr.
        m_SignCon.SetActive(bSign);
        m_CommonGroup.SetActive(!bSign);
        if (bSign)
        {
            CSUISkipMgr.f_instance.RecordOpenedUI(m_SignCon);
            CSUISkipMgr.f_instance.RecordClosedUI(m_CommonGroup);
        }
        else
        {
            CSUISkipMgr.f_instance.RecordClosedUI(m_SignCon);
            CSUISkipMgr.f_instance.RecordOpenedUI(m_CommonGroup);
        }
	}

    private void OnDestroy()
    {
        // Clears the static instance, so GetInst returns null once the panel is gone.
        m_Inst = null;
    }
}
