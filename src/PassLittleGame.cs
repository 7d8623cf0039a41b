/*
 * Drives the extra features of a chapter zone entry. AwardInit stores the ZoneItem, shows its star
 * count, parses the star-reward config into PassStarInfo entries, then refreshes three feature
 * buttons through CheckLittleGame. Each Check method asks YanFaPanel, ZhiLiPanel or ZhengShouPanel
 * for a state code and toggles the ZoneItem's buttons, tips and masks. The On…Btn handlers reuse
 * these codes to open a panel on state 2 or show a message. Every method that reads m_ZoneItem
 * needs AwardInit or the ZoneItem setter to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;

public class PassLittleGame : MonoBehaviour {

	private ZoneItem                    m_ZoneItem;               //关卡item
	private List< PassStarInfo >		m_AwardInfoArr;		    //该章节宝箱奖励的数组
	private ConfigRow                   m_AreaInfoCfg;            //本章配置之中奖励信息的内容（StarReward， 1,19001,1，），
	private ConfigTable                 m_BattleInfoCfg;	        //战场配置文件
	/// <summary>
	/// Set by AwardInit and passed to the award panel by ShowAwardInfo.
	/// </summary>
	private int                         m_PassStarcount;          //当前关卡获得的星星数量
	private List< int >                 m_PassIdArr;              //本章小于该关卡的数组
	
	public static PassLittleGame m_Inst;
	
	public static PassLittleGame GetInst()
	{
		return m_Inst;
	}

	private void Awake()
	{
		m_Inst = this;
		this.gameObject.SetActive(false);
	}
	
	//
	// 奖励领取初始化
	//
	public void AwardInit( ZoneItem zoneItem, bool isNormal = true )
	{
		m_ZoneItem = zoneItem;

		int[] m_StarInfo = new int[2];
		// Index 0 is used as the earned count and shown over index 1.
		m_StarInfo = PassInfoPanel.inst.GetZoneStarInfo(m_ZoneItem.m_ZoneID, isNormal);
		m_ZoneItem.m_StarInfoTxt.text = m_StarInfo[0] + "/" + m_StarInfo[1];
		
		m_PassStarcount = m_StarInfo[ 0 ];
		
		m_AreaInfoCfg = ConfigData.GetValue( "State_Common", m_ZoneItem.m_ZoneID.ToString() );
		
		// Entries are separated by ';', and each holds "stars,itemId,itemNum". For example,
		// "3,19001,1;6,19002,2" gives two entries. An empty or short entry makes int.Parse or the
		// indexer throw.
		string rewardCfg = m_AreaInfoCfg.GetValue( isNormal ? "StarReward" : "EliteStarReward" );
		m_AwardInfoArr = new List< PassStarInfo >();
		
		string[] star_reward = rewardCfg.Split( new char[]{';'} );
		for(int i=0; i<star_reward.Length; i++)
		{
			PassStarInfo info = new PassStarInfo();
			string[] starAndReward = star_reward[i].Split( new char[]{','} );
			info.iStarNum = int.Parse(starAndReward[0]);
			info.iItemId = int.Parse(starAndReward[1]);
			info.iItemNum = int.Parse(starAndReward[2]);
			m_AwardInfoArr.Add(info);
		}

		// Refreshes the three feature buttons for this zone.
		CheckLittleGame( m_ZoneItem.m_ZoneID );
	}
	//
	// 改变奖励信息
	//
	public int ChangeAwardInfo( int iZoneId, bool isNormal = true )
	{
		int[] m_StarInfo = new int[2];
		m_StarInfo = PassInfoPanel.inst.GetZoneStarInfo(m_ZoneItem.m_ZoneID, isNormal);
		// These locals shadow the fields, so the fields keep the values from AwardInit. The reward
		// config used is the one AwardInit stored.
		int m_PassStarcount = m_StarInfo[ 0 ];
		
		string rewardCfg = m_AreaInfoCfg.GetValue( isNormal ? "StarReward" : "EliteStarReward" );
		List< PassStarInfo > m_AwardInfoArr = new List< PassStarInfo >();
		
		string[] star_reward = rewardCfg.Split( new char[]{';'} );
		for(int i = 0; i < star_reward.Length; i++)
		{
			PassStarInfo info = new PassStarInfo();
			string[] starAndReward = star_reward[i].Split( new char[]{','} );
			info.iStarNum = int.Parse(starAndReward[0]);
			info.iItemId = int.Parse(starAndReward[1]);
			info.iItemNum = int.Parse(starAndReward[2]);
			m_AwardInfoArr.Add(info);
		}
		return PassAwardPanel.GetInst().ChangeAwardBoxState(iZoneId, m_PassStarcount, m_AwardInfoArr, isNormal);
	}
	//
	// 查看奖励信息
	//
	public void ShowAwardInfo( bool isNormal )
	{
		PassAwardPanel.GetInst().ShowInfo( m_ZoneItem.m_ZoneID, m_PassStarcount, m_AwardInfoArr, isNormal );
	}
	
	public void OnYanFaBtn( GameObject go )
	{
        // State 2 checks lock 27, saves UI state and opens the panel; every other state goes to
        // YanFaPanel.Msg with showType true.
        int state = CheckYanFa();
        if (state == 2)
        {
            Lock.OnClickCheckLock(27);
            CSUISkipMgr.f_instance.BeginSaveUIState();
            YanFaPanel.GetInst().ShowPanel(m_ZoneItem.m_ZoneID);
        }
        else
        {
            YanFaPanel.Msg(state, m_ZoneItem.m_ZoneID.ToString(), true);
        }
	}
	
	public void OnZhiLiBtn( GameObject go )
	{
        // State 1 shows the reminder with the ShangYe_Common BattleID; states other than 1 and 2
        // do nothing.
        int state = CheckZhiLi();
        if (state == 2)
        {
            Lock.OnClickCheckLock(28);
            ZhiLiPanel.GetInst().ShowPanel(m_ZoneItem.m_ZoneID);
        }
        else if (state == 1)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("ShangYe_Common", m_ZoneItem.m_ZoneID.ToString(), "BattleID"), "0");
        }
	}
	
	public void OnZhengShouBtn( GameObject go )
	{
        // Lock 12 is checked before the state, on every click. State 2 shows the guide effect and
        // then the panel, 1 shows the MinXin_Common reminder, and 4 shows a static text.
        Lock.OnClickCheckLock(12);
		int state = CheckZhengShou();
        if (state == 2)
        {
            SCR_GuideUIEffect.ShowGuide(m_ZoneItem.m_ZhengShouBtn.gameObject, false, true, GuideType.eGT_Normal);
            ZhengShouPanel.GetInst().ShowPanel(m_ZoneItem.m_ZoneID);
        }
        else if (state == 1)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("MinXin_Common", m_ZoneItem.m_ZoneID.ToString(), "BattleID"), "0");
        }
        else if (state == 4)
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("61003"), null, 2);
        }
	}
	
	public void CheckLittleGame( int zoneId = 0 )
	{
		// A zoneId of 0 or below skips the refresh. The checks then use m_ZoneItem's zone, not
		// this argument.
		if( zoneId <= 0 )
		{
			return;
		}
		
		CheckYanFa();
		CheckZhiLi();
		CheckZhengShou();
    }
    //
	// 检测研发是否开启
	//
	public int CheckYanFa()
	{
		int state = YanFaPanel.GetInst().CheckState( m_ZoneItem.m_ZoneID );
		// States 3 and 4 hide the text and show a tip; state 3 leaves the button's visibility as
		// it was and turns the tip red.
		if( state == 0 )
		{
			m_ZoneItem.m_YanFaBtn.gameObject.SetActive( false );
			m_ZoneItem.m_YanFaTips.gameObject.SetActive( false );
		}
		else if( state == 1 )
		{
			m_ZoneItem.m_YanFaBtn.gameObject.SetActive( true );
			m_ZoneItem.m_YanFaTips.gameObject.SetActive( false );
		}
		else if( state == 2 )
		{
			m_ZoneItem.m_YanFaBtn.gameObject.SetActive( true );
			m_ZoneItem.m_YanFaTips.gameObject.SetActive( false );
		}
		else if( state == 3 )
		{
			m_ZoneItem.m_YanFaTxt.SetActive( false );
			m_ZoneItem.m_YanFaTips.gameObject.SetActive( true );
			m_ZoneItem.m_YanFaTips.text = ConfigData.GetStaticText("81046");
			m_ZoneItem.m_YanFaTips.color = Color.red;
		}
		else if( state == 4 )
		{
			m_ZoneItem.m_YanFaTxt.SetActive( false );
			m_ZoneItem.m_YanFaBtn.gameObject.SetActive( true );
			m_ZoneItem.m_YanFaTips.gameObject.SetActive( true );
			m_ZoneItem.m_YanFaTips.text = ConfigData.GetStaticText("81047");
		}
		
		return state;
	}
	
	//
	// 检测职历是否开启
	//
	public int CheckZhiLi()
	{
		// States above 2 leave the button as it was.
		int state = ZhiLiPanel.GetInst().CheckState( m_ZoneItem.m_ZoneID );
		
		if( state == 0 )
		{
			m_ZoneItem.m_ZhiLiBtn.gameObject.SetActive( false );
		}
		else if( state == 1 )
		{
			m_ZoneItem.m_ZhiLiBtn.gameObject.SetActive( true );
		}
		else if( state == 2 )
		{
			m_ZoneItem.m_ZhiLiBtn.gameObject.SetActive( true );
		}
		
		return state;
	}
	
	//
	// 检测征收是否开启
	//
	public int CheckZhengShou( int zoneID = 0 )
    {
        // Lock 29 is applied to the button before the state is read.
        Lock.CheckLock(29, m_ZoneItem.m_ZhengShouBtn.gameObject, Vector3.zero, 180);
        // A zoneID of 0 means the current item. Any other id replaces m_ZoneItem with the
        // chapter's item, and later calls keep using it.
        if (zoneID == 0)
        {
			zoneID = m_ZoneItem.m_ZoneID;
		}
		else
		{
			m_ZoneItem = SCR_ChapterPanel.GetInst().GetZoneItemByID( zoneID );
        }
        int state = ZhengShouPanel.GetInst().CheckState(zoneID);
        // State 3 is not handled and leaves the button, text and mask as they were.
        if (state == 0)
        {
            m_ZoneItem.m_ZhengShouBtn.gameObject.SetActive(false);
        }
        else if (state == 1)
        {
            m_ZoneItem.m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZoneItem.m_ZhengShouMask.gameObject.SetActive(false);
        }
        else if (state == 2)
        {
            m_ZoneItem.m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZoneItem.m_ZhengShouMask.gameObject.SetActive(false);
        }
        else if (state == 4)
        {
            m_ZoneItem.m_ZhengShouBtn.gameObject.SetActive(true);
            m_ZoneItem.m_ZhengShouTxt.gameObject.SetActive(false);
            m_ZoneItem.m_ZhengShouMask.gameObject.SetActive(true);
        }

        return state;
    }
	
	
	/// <summary>
	/// Lets callers set the zone item without running AwardInit.
	/// </summary>
	public ZoneItem ZoneItem
	{
		get
		{
			return this.m_ZoneItem;
		}

		set
		{
			this.m_ZoneItem = value;
		}
	}
}
