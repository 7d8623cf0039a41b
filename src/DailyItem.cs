/*
 * Draws one cell of the daily sign-in calendar, or a cumulative-sign gift cell, and picks a
 * resource, item or hero look from the row's Type: 1 diamond, 2 item, 3 hero, 4 coin.
 * ShowInfo(int, string, ...) reads a Sign_Common row and then calls RefreshFun. RefreshFun uses
 * RoleData to set the signed stamp, the VIP badge and whether this cell can be signed now, and
 * also sets static flags on DailySignPanel. ShowInfo(string) reads a Gift_SignAdd row instead and
 * wires the cell's button to OnGetAddSign, which sends the gift request when the cell is signable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GameLogic;

public class DailyItem : MonoBehaviour
{
    public Image V_Double;
    #region 奖励
    public GameObject m_ItemCon;
    public Image m_ItemIcon;
    public Image m_QualitySp;
    public Image m_PieceSp;
    //新加的Num的Bg
    public GameObject m_NumCon;
    public Text m_ItemNum;
    #endregion

    //英雄素材加一个头像文件
    public GameObject m_HeroItemCon;
    public Image m_HeroIconImg;
    public Image m_QualityImg;
    public Image m_QualityNumImg;
    public GameObject[] m_StartArr;
    //奖励     
    public Text m_TitleTxt;
    public GameObject m_MaskSign;
    public int m_DailyIndex = 1;
    private ConfigRow m_SignCfg;
    private ConfigRow m_PatchCfg;
    public ItemInfo m_ItemInfo;
    public HeroInfo m_HeroInfo;
    public int m_ItemType = 1;
    public int m_NumValue = 1;
    public int m_Times = 1;
    //VIP奖励
    public Image m_VipSign;
    public GameObject m_VipCon;
    public Image m_VipLv;
    public GameObject m_GetEffect;
    //补签
    public Button m_GetBtn;

    public int m_GiftID;
    public int m_VipLvValue;
    public int m_NeedSignCount;

    public bool m_bSign;

    public int m_Index;

    void Awake()
    {
        // Both sprites are loaded once here, so the ShowInfo methods only toggle these images.
        V_Double.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/v");
        m_MaskSign.GetComponent<Image>().sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/Hdzy_yiqiandao");
    }

    public void ShowInfo(int nDailyIndex, string nTimeStr, int format = -1, bool ShowSignAni = false)
    {
        // The cell is activated first because a missing row below hides it again and returns
        // early.
        this.gameObject.SetActive(true);

        m_VipSign.gameObject.SetActive(false);
        // Piece and VIP marks are cleared first since a reused cell may still show them from an
        // earlier row.
        m_PieceSp.gameObject.SetActive(false);

        m_DailyIndex = nDailyIndex;

        m_TitleTxt.text = nDailyIndex.ToString();

        // The row key is the prefix text followed by the day number, so prefix "12" with day 3
        // gives "123", the same key as prefix "1" with day 23.
        string id = nTimeStr + nDailyIndex.ToString();

        m_SignCfg = ConfigData.GetValue("Sign_Common", id);

        if (m_SignCfg == null) {
            this.gameObject.SetActive(false);
            return;
        }       

        m_ItemType = System.Int32.Parse(m_SignCfg.GetValue("Type"));
        m_Times = System.Int32.Parse(m_SignCfg.GetValue("Times"));

        // Type 3 uses the hero frame; every other type uses the plain item frame.
        m_ItemCon.SetActive(m_ItemType != 3);
        m_HeroItemCon.SetActive(m_ItemType == 3);

        // Types 1 and 4 show the big diamond or coin icon and attach a special tip with id 1001 or
        // 1002.
        if (m_ItemType == 1 || m_ItemType == 4)
        {
            if (m_ItemType == 1)
            {
                m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon(ResType.DIAMOND));

                TipsManager.GetInst().InitTipItem(m_ItemIcon.gameObject, Enum_Tips.Special, 1001, 0, 0);
            }
            else if (m_ItemType == 4)//金币
            {
                m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon(ResType.COIN));

                TipsManager.GetInst().InitTipItem(m_ItemIcon.gameObject, Enum_Tips.Special, 1002, 0, 0);
            }
        }
        else if (m_ItemType == 2)
        {
            m_ItemInfo = ItemData.GetLocalItemInfo(System.Int32.Parse(m_SignCfg.GetValue("ItemId")));
            m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_ItemInfo.sIcon);

            // Item type 9 gets the extra piece overlay on top of the icon.
            if (m_ItemInfo.iType == 9)
            {
                m_PieceSp.gameObject.SetActive(true);
                m_PieceSp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
            }

            m_QualitySp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(m_ItemInfo.iQuality));

            TipsManager.GetInst().InitTipItem(m_ItemIcon.gameObject, Enum_Tips.PropItems, m_ItemInfo.iListID, 0, 0);
        }
        else if (m_ItemType == 3)
        {
            m_HeroInfo = HeroData.GetLocalHeroInfo(System.Int32.Parse(m_SignCfg.GetValue("ItemId")), true);
            m_HeroIconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sIconName);
            m_QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(m_HeroInfo.iQuality));
            m_QualityNumImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(m_HeroInfo.iQuality));
            // Stars are lit up to iStarLevel: a level of 3 lights slots 0 to 2 and hides 3 and 4.
            // The loop needs m_StartArr to hold at least five entries.
            for (int i = 0; i < 5; i++)
            {
                m_StartArr[i].SetActive(i < m_HeroInfo.iStarLevel);
            }

            TipsManager.GetInst().InitTipItem(m_HeroIconImg.gameObject, Enum_Tips.OtherHero, m_HeroInfo.iListID, 0, 0);
        }

        // Heroes show no count. For other types the number is always written, but its background
        // only appears when Num is above 1, so a reward of 1 shows no badge.
        if (m_ItemType != 3)
        {
            m_NumValue=System.Int32.Parse(m_SignCfg.GetValue("Num"));
            if (m_NumValue <= 1)
            {
                m_NumCon.SetActive(false);

            }
            else
            {
                m_NumCon.SetActive(true);
            }
            m_ItemNum.text = m_NumValue.ToString();
        }

        // RefreshFun reads m_SignCfg, which was set just above.
        RefreshFun(nDailyIndex,ShowSignAni);
    }

    public void ShowInfo(string key)
    {
        // Unlike the other ShowInfo, this one attaches no tips and reads its reward id from the
        // column spelled ItemID.
        m_GetBtn = this.GetComponent<Button>();
        m_NumCon.SetActive(false);
        m_VipCon.SetActive(false);
        m_MaskSign.SetActive(false);
        m_VipSign.gameObject.SetActive(false);
        m_PieceSp.gameObject.SetActive(false);

        m_PatchCfg = ConfigData.GetValue("Gift_SignAdd", key);
        m_TitleTxt.text = string.Format(ConfigData.GetStaticText("80298"), key);
        

        // The key is both the number of sign-ins the gift needs and the gift id sent to the
        // server; key "7" gives 7 for each.
        m_NeedSignCount = int.Parse(key);
        m_GiftID = m_NeedSignCount;

        m_ItemType = System.Int32.Parse(m_PatchCfg.GetValue("Type"));
        m_ItemCon.SetActive(m_ItemType != 3);
        m_HeroItemCon.SetActive(m_ItemType == 3);

        if (m_ItemType == 1 || m_ItemType == 4)
        {
            if (m_ItemType == 1)
            {
                m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon(ResType.DIAMOND));
            }
            else if (m_ItemType == 4)//金币
            {
                m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetBigIcon(ResType.COIN));
            }
        }
        else if (m_ItemType == 2)
        {
            m_ItemInfo = ItemData.GetLocalItemInfo(System.Int32.Parse(m_PatchCfg.GetValue("ItemID")));
            m_ItemIcon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_ItemInfo.sIcon);

            if (m_ItemInfo.iType == 9)
            {
                m_PieceSp.gameObject.SetActive(true);
                m_PieceSp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("Item/suipian");
            }

            m_QualitySp.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(m_ItemInfo.iQuality));
        }
        else if (m_ItemType == 3)
        {
            m_HeroInfo = HeroData.GetLocalHeroInfo(System.Int32.Parse(m_PatchCfg.GetValue("ItemID")), true);
            // Here a hero reward's icon goes to the hero icon, which was shown just above because
            // the type is 3.
            m_HeroIconImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(m_HeroInfo.sIconName);
            m_QualityImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.QualityColor(m_HeroInfo.iQuality));
            m_QualityNumImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(HeroData.FrameTit(m_HeroInfo.iQuality));
            for (int i = 0; i < 5; i++)
            {
                m_StartArr[i].SetActive(i < m_HeroInfo.iStarLevel);
            }            
        }

        if (m_ItemType != 3)
        {
            m_NumValue = System.Int32.Parse(m_PatchCfg.GetValue("Num"));
            if (m_NumValue <= 1)
            {
                m_NumCon.SetActive(false);

            }
            else
            {
                m_NumCon.SetActive(true);
            }
            m_ItemNum.text = m_NumValue.ToString();

        }

        // Clicks on this cell go to OnGetAddSign.
        m_GetBtn.onClick.AddListener(OnGetAddSign);
    }

    public void DestoryEffect()
    {
    }

    public void ShowEffect()
    {
    }

    private void PlayeShowAni1()
    {
        // The stamp pops in from double size to normal over 0.3 seconds, and PlayeShowAni2 is
        // scheduled for the moment the tween ends.
        m_MaskSign.SetActive(true);
        m_MaskSign.transform.localScale = new Vector2(2f, 2f);
        m_MaskSign.transform.DOScale(new Vector2(1f, 1f), 0.3f);
        this.Invoke("PlayeShowAni2", 0.3f);
    }

    private void PlayeShowAni2()
    {
        // With CheckTimes 5 the award shown is index 4; with CheckTimes of 1 or less it is index
        // 0.
        DailySignPanel.GetInst().ShowAward((RoleData.CheckTimes > 1) ? (RoleData.CheckTimes - 1) : 0);
    }




    /// <summary>
    /// Must run after ShowInfo(int, ...) has set m_SignCfg, since both the VIP level and the
    /// signing rules are read from that row.
    /// </summary>
    public void RefreshFun(int nDailyIndex,bool ShowSignAni = false)
    {
        m_VipLvValue = System.Int32.Parse(m_SignCfg.GetValue("VipLevel"));
        // The badge sprite follows the row's level, e.g. level 3 loads vip_3, but the badge is
        // only shown when ApplicationEntry.bVip is true.
        if (m_VipLvValue > 0)
        {       
            if (ApplicationEntry.bVip)
            {
                m_VipCon.SetActive(true);
            }
            else
            {
                m_VipCon.SetActive(false);
            }
            m_VipLv.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_" + m_VipLvValue.ToString());

        }
        else
        {
            m_VipCon.SetActive(false);
        }

        //签到
        if (nDailyIndex <= RoleData.CheckTimes)
        {
            // Days up to CheckTimes are already signed and get the stamp. While the panel is
            // auto-signing, the stamp is hidden and replayed as an animation after 0.4 seconds;
            // each such cell schedules its own animation and its own ShowAward call.
            m_MaskSign.SetActive(true);
            m_bSign = false;
            if (DailySignPanel.GetInst().bAutoSing)
            {
                m_MaskSign.SetActive(false);
                this.Invoke("PlayeShowAni1", 0.4f);
            }

        }
        else
        {
            m_MaskSign.SetActive(false);
            m_bSign = false;

        }
        //当前能签到
        if (nDailyIndex == (RoleData.CheckTimes + 1) && !RoleData.CheckState)
        {
            // The next day is signable while today's sign is not done: with CheckTimes 4 and
            // CheckState false, day 5 gets m_bSign and the panel's static flags are set.
            m_MaskSign.SetActive(false);
            m_bSign = true;
            DailySignPanel.m_canSignCount = 1;
            DailySignPanel.m_canSign = true;
        }
        else if (nDailyIndex == RoleData.CheckTimes && RoleData.CheckType == 1 && m_VipLvValue > 0)
        {
            if (RoleData.CheckState == false)
            {
                m_MaskSign.SetActive(true);

            }
            else
            {
                m_MaskSign.SetActive(true);
            }
            // On the last signed day of a row that needs a VIP level, with CheckType 1, the cell
            // stays stamped but can be signed again when the player's VIP level reaches the row's.
            // With a row needing VIP 3, VIP 2 leaves m_bSign false, and VIP 3 sets it together
            // with the panel's VIP flag.
            if (RoleData.VipLv < m_VipLvValue)
            {
                m_bSign = false;
            }
            else
            {
                m_bSign = true;
                DailySignPanel.m_canSign = true;
                DailySignPanel.m_isVipSign = true;
            }
        }

        if (m_bSign)
        {
            // MainScenePanel may not exist yet, so it is checked before its sign state is set.
            if (MainScenePanel.GetInst() != null)
                MainScenePanel.GetInst().SetCheckState(true);

            if (RoleData.CheckType != 1)
                ShowEffect();
        }
    }

    /// <summary>
    /// 签到领取日签奖励
    /// </summary>
    public void OnGetAddSign()
    {
        // A stamped cell ignores clicks altogether.
        if (m_MaskSign.activeSelf)
        {
            return;
        }
		if (m_bSign)
        {
            // The gift id and m_Index are stored on RoleData before the request, which carries the
            // role id followed by the gift id.
            RoleData.m_NowAddSignGiftID = m_GiftID;
            RoleData.m_NowAddSignIndex = m_Index;
            System.Collections.ArrayList arr = new System.Collections.ArrayList();
            arr.Add(RoleData.m_iRoleId);
            arr.Add(m_GiftID);
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_DAILY_ADDSIGNGIFT, arr, true, false);
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("80297"));//暂时不能补签
        }
    }

    /// <summary>
    /// Hands the cell itself to the panel.
    /// </summary>
    public void OnClick()
    {
        DailySignPanel.GetInst().OnItemClick(this);
    }
}
