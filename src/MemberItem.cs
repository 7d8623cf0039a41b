/*
 * Drives one row in the legion member list or the join-application list. A caller assigns
 * PlayerInfo or ApplyInfo, which fills the icon, level and name at once, then picks which extra
 * widgets show through ShowFunType and, for visit rows, InitVisttOrGet. Clicks turn into server
 * requests built from RoleData plus this row's data. The visit and award requests first write
 * m_iIndex into the shared LegionData.m_iCurOperationIndex. Approve and reject read applyInfo, so
 * ApplyInfo must be set before those buttons are used.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameLogic.Load;

public class MemberItem : MonoBehaviour
{
    public Button m_MemberBtn;
    public Image m_IconImg;
    public Image m_FarmeImg;
    public Text m_LvTxt;
    public Text m_NameTxt;
    public Text m_RankTxt;
    public Text m_FunTxt;    //如果是军团成员界面则表示活跃度，申请列表则表示离上次登录的时间长度
    public Button m_VisitBtn;
    public Image m_VisitBtnImg;
    public Text m_VisitBtnTxt;
    public GameObject m_RedImg;
    public GameObject m_MgrBtnCon;
    public Button m_OkBtn;
    public Text m_OkBtnTxt;
    public Button m_NoBtn;
    public Text m_NoBtnTxt;

    /// <summary>
    /// Written only by InitVisttOrGet's bCanVisit branches: true when the visit handler is
    /// attached, false otherwise.
    /// </summary>
    public bool m_bCanVisit;
    /// <summary>
    /// Row position supplied by the owner; it is copied into LegionData.m_iCurOperationIndex before
    /// each request and is passed to the member-detail view.
    /// </summary>
    public int m_iIndex;
    private LegionPlayer playerInfo;
    private LegionApply applyInfo;
    /// <summary>
    /// Reading and writing are split across two properties: the write-only PlayerInfo below redraws
    /// the row, while this getter returns the stored object.
    /// </summary>
    public LegionPlayer GetPlayerInfo
    {
        get { return playerInfo; }
    }

    /// <summary>
    /// Assigning redraws icon, level, name and rank straight away, so the value must not be null.
    /// </summary>
    public LegionPlayer PlayerInfo
    {
        set { playerInfo = value; SetItemInfo(); }
    }

    /// <summary>
    /// Assigning fills only icon, level and name; the rank text is left as it was.
    /// </summary>
    public LegionApply ApplyInfo
    {
        set { applyInfo = value; SetApplyInfo(); }
    }

    void Awake()
    {
        // The row stays unclickable until InitMemberInfoBtn turns it on; Awake wires the approve
        // and reject buttons once.
        m_MemberBtn.enabled = false;
        m_OkBtn.onClick.AddListener(OnOkBtn);
        m_NoBtn.onClick.AddListener(OnNoBtn);
        m_OkBtnTxt.text = ConfigData.GetStaticText("80167");
        m_NoBtnTxt.text = ConfigData.GetStaticText("80168");
    }

    /// <summary>
    /// Modes 1 and 2 show the text field, 3 shows the visit button and 4 shows the approve/reject
    /// group; any other value hides all of them.
    /// </summary>
    public void ShowFunType(int iType)
    {
        switch (iType)
        {
            case 1:
                m_FunTxt.gameObject.SetActive(true);
                m_VisitBtn.gameObject.SetActive(false);
                m_MgrBtnCon.SetActive(false);
                // Modes 1 and 2 read playerInfo, so PlayerInfo must be set before calling.
                m_FunTxt.text = playerInfo.iActive.ToString();
                break;
            case 2:
                m_FunTxt.gameObject.SetActive(true);
                m_VisitBtn.gameObject.SetActive(false);
                m_MgrBtnCon.SetActive(false);
                m_FunTxt.text = TransTime(playerInfo.iLastTime);
                break;
            case 3:
                m_FunTxt.gameObject.SetActive(false);
                m_VisitBtn.gameObject.SetActive(true);
                m_MgrBtnCon.SetActive(false);
                break;
            case 4:
                m_FunTxt.gameObject.SetActive(false);
                // Modes 4 and default hide the rank text, and no mode shows it again, so a reused
                // row keeps it hidden.
                m_RankTxt.gameObject.SetActive(false);
                m_VisitBtn.gameObject.SetActive(false);
                m_MgrBtnCon.SetActive(true);
                break;
            default:
                m_FunTxt.gameObject.SetActive(false);
                m_RankTxt.gameObject.SetActive(false);
                m_VisitBtn.gameObject.SetActive(false);
                m_MgrBtnCon.SetActive(false);
                break;
        }
    }

    //离线时间
    public string TransTime(long iTime)
    {
        // The input is divided by 60 and then by 24, so it is treated as minutes: 1500 gives h=25
        // and d=1, so the result is "1" plus the day suffix; 90 gives h=1, d=0, so the hour branch
        // runs.
        long m = iTime;
        long h = m / 60;
        long d = h / 24;
        if (d >= 1)
        {
            return d + ConfigData.GetStaticText("80342");
        }
        else if (h >= 1)
        {
            return h + ConfigData.GetStaticText("80343");
        }
        else if (m >= 1)
        {
            return m + ConfigData.GetStaticText("80344");
        }
        else
        {
            // Below one minute the text depends on whether the row is the local player's.
            if (playerInfo.iPlayerId == RoleData.m_iRoleId)
            {
                return ConfigData.GetStaticText("80345");
            }
            else
                return ConfigData.GetStaticText("80346");
        }
    }

    private void SetItemInfo()
    {
        // The sprite comes from the legion panel singleton, so that panel must already exist.
        m_IconImg.sprite = LegionPanel.f_instance.GetIcon(playerInfo.iIcon);
        m_LvTxt.text = playerInfo.iLevel.ToString();
        m_NameTxt.text = playerInfo.sName;
        m_RankTxt.text = GetRank(playerInfo.iRank);
    }

    private void SetApplyInfo()
    {
        m_IconImg.sprite = LegionPanel.f_instance.GetIcon(applyInfo.iIcon);
        m_LvTxt.text = applyInfo.iLevel.ToString();
        m_NameTxt.text = applyInfo.sName;
    }

    private string GetRank(int iRank)
    {
        switch (iRank)
        {
            case 1:
                return ConfigData.GetStaticText("80158");
            case 2:
                return ConfigData.GetStaticText("80159");
            case 3:
                return ConfigData.GetStaticText("80160");
            default:
                // Ranks other than 1, 2 or 3 produce null.
                return null;
        }
    }

    public void InitVisttOrGet(bool bCanVisit,bool bIsVisit,bool bBeVisit,bool bIsGet)
    {
        // Listeners are removed first so repeated calls do not stack visit and award handlers.
        m_VisitBtn.onClick.RemoveAllListeners();
        // On the player's own row the button is hidden and the red marker is left as it was.
        if (RoleData.m_iRoleId == playerInfo.iPlayerId)
        {
            m_VisitBtn.gameObject.SetActive(false);
            return;
        }
        m_RedImg.SetActive(false);
        // bIsGet overrides every other flag: the award-style button is shown but disabled, with no
        // handler.
        if (bIsGet)
        {
            m_VisitBtnTxt.text = ConfigData.GetStaticText("60200");
            m_VisitBtn.interactable = false;
            m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
            return;
        }
        if (bCanVisit)
        {
            // With both flags false the row offers a plain visit.
            if (!bIsVisit && !bBeVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("80166");
                m_VisitBtn.interactable = true;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
                m_bCanVisit = true;
                m_VisitBtn.onClick.AddListener(OnVisit);
                return;
            }
            // With both flags true the button turns into the award claim.
            if (bBeVisit && bIsVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("60200");
                m_VisitBtn.interactable = true;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
                m_bCanVisit = false;
                m_VisitBtn.onClick.AddListener(OnGetAward);
                return;
            }
            else if (bBeVisit && !bIsVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("80166");
                // Only this case shows the red marker.
                m_RedImg.SetActive(true);
                m_VisitBtn.interactable = true;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
                m_bCanVisit = true;
                m_VisitBtn.onClick.AddListener(OnVisit);
                return;
            }
            else if (bIsVisit && !bBeVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("80166");
                // Visit text, but disabled and with no handler.
                m_VisitBtn.interactable = false;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
                m_bCanVisit = false; 
                return;
            }
        }
        else   
        {
            // When bIsVisit is true and bBeVisit false, neither branch runs, so the earlier text,
            // sprite and interactable state stay but no listener is attached; m_bCanVisit is
            // untouched in this whole branch.
            if (bBeVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("60200");
                m_VisitBtn.interactable = true;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/tongyonganniu04");
                m_VisitBtn.onClick.AddListener(OnGetAward);
                return;
            }
            else if (!bIsVisit)
            {
                m_VisitBtnTxt.text = ConfigData.GetStaticText("80166");
                m_VisitBtn.interactable = false;
                m_VisitBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
                return;
            }
        }
    }

    #region 访问和接收奖励逻辑
    public void OnVisit()
    {
        LegionData.m_iCurOperationIndex = m_iIndex;
        // Payload order is role id, current legion id, target player id, each boxed as Int32.
        ArrayList arrayList = new ArrayList() { (System.Int32)RoleData.m_iRoleId, (System.Int32)LegionData.Info.iId, (System.Int32)playerInfo.iPlayerId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_LEGIONVISIT, arrayList); //访问
    }

    private void OnGetAward()
    {
        LegionData.m_iCurOperationIndex = m_iIndex;
        // The award request carries only the role id and the target player id.
        ArrayList arrayList = new ArrayList() { (System.Int32)RoleData.m_iRoleId, (System.Int32)playerInfo.iPlayerId };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_LEGIONRECEIVE, arrayList); //领取奖励
    }
    #endregion

    #region 申请列表界面，同意或拒绝
    private void OnOkBtn()
    {
        SendApply(true);
    }

    private void OnNoBtn()
    {
        SendApply(false);
    }
    #endregion

    #region 军团成员点击查看详情
    public void InitMemberInfoBtn()
    {
        // Every call adds another listener, so call it once per row or a click will fire the
        // detail view more than once.
        m_MemberBtn.enabled = true;
        m_MemberBtn.onClick.AddListener(OnMemberInfo);
    }

    public void OnMemberInfo()
    {
        LegionMgrPanel.f_instance.MemberCon.OnMemberInfo(m_iIndex);
    }
    #endregion

    private void SendApply(bool bResult)
    {
        // Payload order is role id, the application's legion id, its id, then true to approve or
        // false to reject.
        ArrayList arrayList = new ArrayList() { (System.Int32)RoleData.m_iRoleId, (System.Int32)applyInfo.iLegionId, (System.Int32)applyInfo.iId,(System.Boolean)bResult };
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_LEGION_LEGIONVERIFICATE, arrayList); 
    }

}
