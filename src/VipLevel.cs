/*
 * Runs the VIP screen: a pager that steps through VIP levels, showing each level's privileges and
 * its daily gift package, plus a progress bar toward the next level. Open picks the starting page
 * from the player's VIP level, AssignInfo loads the config rows and activity IDs, and the arrow
 * buttons move one page at a time. Pages are addressed by position in the VIPLevel_Common
 * enumeration and in the gift activity list, so both must line up level by level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;

public class VipLevel : MonoBehaviour
{
    public GameObject RightButton;
    public GameObject LeftButton;
    public PrivilegeItem m_PrivilegeItem;
    public GameObject m_VIPActivityItem;

    public Image CurrentVipLevel;
    public Image NextVipLevel;
    public Text LevelDistanceText;

    public Slider ProGress;
    public Text ProLabel;
    public Text ProNeedLabel;

    private EventTriggerListener m_Listener;
    private int NextLevelCoin;
    private double Pro;
    private Vector3 OriginalPos;
    private List<string> ItemIDs = new List<string>();
    private List<ConfigRow> SingleDatas = new List<ConfigRow>();
    /// <summary>
    /// Reads column str of the VIPLevel_Common row for the given level, or for the player's level
    /// when vipLv is -1. With bVip off it always reads row "0". int.Parse throws if the value is
    /// not an integer.
    /// </summary>
    public static int GetVIPLevelLimit(string str, int vipLv = -1)
    {
        if (ApplicationEntry.bVip)
        {
            int tempVipLv = vipLv == -1 ? RoleData.VipLv : vipLv;
            return int.Parse(ConfigData.GetValue("VIPLevel_Common", tempVipLv.ToString(),str));
        }
        else
        {
            return int.Parse(ConfigData.GetValue("VIPLevel_Common", "0", str));
        }
        
    }

    void Start()
    {
        EventTriggerListener.Get(RightButton).onClick = OnClickSliderButton;
        EventTriggerListener.Get(LeftButton).onClick = OnClickSliderButton;
    }
    /// <summary>
    /// Activity IDs of the VIP gift package, one per page index.
    /// </summary>
    private List<int> ids = new List<int>();
    private int iPage = 1;

    #region 左右按钮

    private bool isPrivilegeFinish = false;

    private void OnSpringFinished()
    {
        isPrivilegeFinish = true;
    }


    public void Open(bool isShow)
    {
        if (isShow)
        {
            isPrivilegeFinish = true;
            this.gameObject.SetActive(true);
            // The starting page is the player's VIP level, but at least 1, so a VIP 0 player
            // starts on page 1.
            iPage = RoleData.VipLv;
            if (iPage == 0)
            {
                iPage++;
            }
            AssignInfo();
            UpdatePage();
        }
        else
        {
            this.gameObject.SetActive(false);
            return;
        }
    }
    private int m_PrivilegeTemp = 0;
    public void AssignInfo()
    {
        
        ItemIDs.Clear();
        SingleDatas.Clear();
        // m_PrivilegeTemp is the current page index that the arrow buttons move; AssignInfo resets
        // it to iPage.
        m_PrivilegeTemp = iPage;
        // The lists are rebuilt on every call, so page index i is the i-th row in the table's
        // enumeration order, not the row whose key is i.
        foreach (KeyValuePair<string, ConfigRow> pair in ConfigData.GetValue("VIPLevel_Common").m_Data)
        {
            ItemIDs.Add(pair.Key);
            SingleDatas.Add(pair.Value);
        }
        GameObject child = m_PrivilegeItem.gameObject;
        child.GetComponent<PrivilegeItem>().SetData(ItemIDs[m_PrivilegeTemp], SingleDatas[m_PrivilegeTemp]);
        child.transform.localScale = Vector3.one;

        //vip每日礼包:VIP_GIFT_PACKAGE_ID
        int acID = int.Parse(ConfigData.GetValue("InitValues_Common", "VIP_GIFT_PACKAGE_ID", "Value"));

        ids = ActivityData.m_ActivityID[acID];
        m_VIPActivityItem.GetComponent<VIPActivityItem>().ShowInfo(ids[m_PrivilegeTemp]);
        m_VIPActivityItem.transform.localScale = Vector3.one;
        m_Listener = EventTriggerListener.Get(m_VIPActivityItem);
        // The activity ID is stored on the listener so a click on the gift item can read which
        // package it shows.
        m_Listener.parameter = ids[m_PrivilegeTemp];
    }

    public void OnClickSliderButton(GameObject go)
    {
        // Any object other than the left button counts as the right button.
        if (go == LeftButton.gameObject)
            m_PrivilegeTemp--;
        else
            m_PrivilegeTemp++;
        GameObject child = m_PrivilegeItem.gameObject;
        child.GetComponent<PrivilegeItem>().SetData(ItemIDs[m_PrivilegeTemp], SingleDatas[m_PrivilegeTemp]);
        child.transform.localScale = Vector3.one;
        m_VIPActivityItem.GetComponent<VIPActivityItem>().ShowInfo(ids[m_PrivilegeTemp]);
        m_VIPActivityItem.transform.localScale = Vector3.one;
        m_Listener = EventTriggerListener.Get(m_VIPActivityItem);
        m_Listener.parameter = ids[m_PrivilegeTemp];
        isPrivilegeFinish = false;
        UpdatePage();
    }

    private void UpdatePage()
    {
        // Hiding the arrows at page 0 and page 15 keeps m_PrivilegeTemp inside 0..15, so the table
        // and the activity list need at least 16 entries.
        LeftButton.SetActive(m_PrivilegeTemp == 0 ? false : true);
        RightButton.SetActive(m_PrivilegeTemp == 15 ? false : true);
    }

    #endregion

    public void UpdateVipLevel()      //更新VIP各个值
    {
        // A row for the next level means there is a level to progress to; otherwise the player is
        // treated as at the top level.
        if (ConfigData.GetValue("VIPLevel_Common", (RoleData.VipLv + 1).ToString()) != null)
        {
            NextLevelCoin = GetVIPLevelLimit("Diamond", RoleData.VipLv + 1);
            CurrentVipLevel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_" + RoleData.VipLv);
            NextVipLevel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_" + (RoleData.VipLv + 1));
            // Amounts are shown multiplied by 10. Example: CountCoin 50 and a next-level Diamond
            // of 80 give 300 remaining, slider 0.625, and labels 500 and /800.
            LevelDistanceText.text = string.Format(ConfigData.GetStaticText("60044"), (NextLevelCoin - RoleData.CountCoin) * 10);
            ProGress.value = (float)RoleData.CountCoin / (float)NextLevelCoin;
            ProLabel.text = (RoleData.CountCoin * 10).ToString();
            ProNeedLabel.text = "/" + (NextLevelCoin * 10).ToString();
        }
        else
        {
            // At the top level, the requirement shown is the current level's own Diamond value and
            // the bar is full.
            NextLevelCoin = GetVIPLevelLimit("Diamond");
            CurrentVipLevel.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/vip_" + RoleData.VipLv);
            NextVipLevel.gameObject.SetActive(false);
            LevelDistanceText.text = ConfigData.GetStaticText("60061");
            ProGress.value = 1f;
            ProLabel.text = (RoleData.CountCoin * 10).ToString();
            ProNeedLabel.text = "/" + (NextLevelCoin * 10).ToString();
            Debug.Log("elseCountCoin:" + (float)RoleData.CountCoin + "NextLevelCoin:" + (float)NextLevelCoin);
        }
    }
}
