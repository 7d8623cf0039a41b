/*
 * Shows one quest row: its icon, up to two reward slots, and a button whose role depends on the
 * quest state. State 0 offers a link to where the quest is done; any other state offers claiming.
 * Besides drawing, UpdateState tags rows so QuestItemSort can reorder them. Init and OnOKBtn call
 * that sort.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic.Load;

public class QuestItem : MonoBehaviour {
    public Image m_FrameImg;
    public Image m_Img;
    public Button m_OKBtn;
    public Image m_OKBtnImg;
    public Text m_TitleLb;
    public Text m_DesLb;
    public Text m_AwardStaticLb;
    public Text m_BtnLb;
    public Text[] m_ResNumLb;
    public Image[] m_ResImg;
    public Image[] m_ItemFrameImg;
    public Image[] m_ItemImg;
    public Text m_ProgressStaticLb;
    public Text m_ProgressNumLb;
    public Image m_FinishImg;

    [HideInInspector]
    public QuestPanel.QuestData m_QuestData;

    void Start() {
        EventTriggerListener.Get(m_OKBtn.gameObject).onClick = OnOKBtn;
        m_AwardStaticLb.text = ConfigData.GetStaticText("60202");
        m_ProgressStaticLb.text = ConfigData.GetStaticText("60203");
    }

    /// <summary>
    /// Builds the row from data, sets the state (which may retag the row), sorts, then fills the
    /// reward slots.
    /// </summary>
    public void Init(QuestPanel.QuestData data) {
        m_QuestData = data;
        m_TitleLb.text = m_QuestData.m_Name;
        m_DesLb.text = m_QuestData.m_Des;
        // m_Icon is first tried as an item id. A parse failure, or any exception while loading the
        // item sprites, falls back to using m_Icon as a sprite path with a default frame.
        try {
            int itemID = int.Parse(m_QuestData.m_Icon);
            ItemInfo info = ItemData.GetLocalItemInfo(itemID);            
            m_Img.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);                        
            m_FrameImg.sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
        } catch {
            m_Img.sprite = CSLoadAtlas.f_instance.LoadSprite(m_QuestData.m_Icon);
            m_FrameImg.sprite = CSLoadAtlas.f_instance.LoadSprite("BattleUI/touxiangbiankuang01_wudi");
        }
        UpdateState(m_QuestData.m_State);

        QuestItemSort.GetInst().AllSort();
        // There are two reward slots: resources fill them first, then items. The method returns as
        // soon as both are used. Example: one resource and three items fill slot 0 with the
        // resource and slot 1 with the first item.
        int index = 0;
        foreach (KeyValuePair<int, int> kv in m_QuestData.m_AwardData.m_ResDic) {
            m_ResNumLb[index].gameObject.SetActive(true);
            m_ResNumLb[index].text = "x" + kv.Value.ToString();
            m_ResImg[index].sprite = CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon((ResType)kv.Key));
            m_ResImg[index].gameObject.SetActive(true);
            m_ItemFrameImg[index].gameObject.SetActive(false);
            ++index;
            if (index == 2) {
                return;
            }
        }
        if (index < 2) {
            foreach (KeyValuePair<int, KeyValuePair<int, int>> kv in m_QuestData.m_AwardData.m_ItemDic) {
                m_ResNumLb[index].gameObject.SetActive(true);
                m_ResNumLb[index].text = "x" + kv.Value.Value.ToString();

                ItemInfo info = ItemData.GetLocalItemInfo(kv.Value.Key);                
                m_ItemImg[index].sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIcon);                
                m_ItemFrameImg[index].sprite = CSLoadAtlas.f_instance.LoadSprite(info.sIconBg);
                m_ItemFrameImg[index].gameObject.SetActive(true);
                m_ResImg[index].gameObject.SetActive(false);
                ++index;
                if (index == 2) {
                    return;
                }
            }
        }

        // For slots left empty, this loop hides only the count label.
        for (int i = index; i < 2; ++i) {
            m_ResNumLb[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// State 0 means the quest cannot be finished yet; any other value means it can be claimed.
    /// </summary>
    public void UpdateState(int state) {
        m_QuestData.m_State = state;
        if (m_QuestData.m_State == 0) { // Can't finish
            #region 一键完成
            // Only objects named "PRE_QuestItem(Clone)", which is the name Unity gives instances
            // of an object called PRE_QuestItem, are tagged for QuestItemSort.
            if (name == "PRE_QuestItem(Clone)") {
                tag = "Check";
            }
            // The link button appears only when the quest has a LinkId above 0.
            if (m_QuestData.m_LinkId > 0) {
                m_OKBtn.gameObject.SetActive(true);
                m_BtnLb.text = ConfigData.GetStaticText("60201");
                SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, false, false, GuideType.eGT_Normal, null, null);
            } else {
                m_OKBtn.gameObject.SetActive(false);
                SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, false, false, GuideType.eGT_Normal, null, null);
            }
            #endregion

            m_OKBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_OKBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_ProgressNumLb.gameObject.SetActive(true);
            m_ProgressStaticLb.gameObject.SetActive(true);
            m_ProgressNumLb.text = string.Format("{0}/{1}", m_QuestData.m_Value, m_QuestData.m_MaxValue);
            // Times are compared as "HH-mm" strings, which works because the format is fixed-width
            // and zero-padded. The window includes the start and excludes the end. Example: at
            // "09-30" with a start of "10-00", the row is outside its window, so it shows text
            // 60208 and hides its button.
            if (m_QuestData.m_StartTime != string.Empty) {
                DateTime nowTime = DateTime.Now + TimeManager.GetInst().SCDiffTime;
                string strNowTime = nowTime.ToString("HH'-'mm");
                if (strNowTime.CompareTo(m_QuestData.m_StartTime) < 0 || strNowTime.CompareTo(m_QuestData.m_OverTime) >= 0) {
                    m_ProgressNumLb.text = ConfigData.GetStaticText("60208");
                    m_ProgressStaticLb.gameObject.SetActive(false);
                    m_OKBtn.gameObject.SetActive(false);
                    m_FinishImg.gameObject.SetActive(false);
                }
            }
            m_FinishImg.gameObject.SetActive(false);
        } else {                        // Can finish
            #region 一键领取
            m_ProgressNumLb.gameObject.SetActive(false);
            m_ProgressStaticLb.gameObject.SetActive(false);
            m_OKBtn.gameObject.SetActive(true);
            m_OKBtnImg.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_OKBtn.image.sprite = CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");
            m_FinishImg.gameObject.SetActive(true);
            m_BtnLb.text = ConfigData.GetStaticText("60200");
            // The "CanGet" tag puts this row at the front when QuestItemSort runs.
            if (name == "PRE_QuestItem(Clone)") {
                tag = "CanGet";
            }
            SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, true, false, GuideType.eGT_Box, null, null);
            #endregion
        }
    }

    /// <summary>
    /// Sorting happens before the click is handled, using the current tags.
    /// </summary>
    public void OnOKBtn(GameObject go) {
        QuestItemSort.GetInst().AllSort();
        #region 一键完成
        AudioHelper.GetInst().PlayEffect((int)AudioHelper.ESFX.SE_UI_YES);
        SCR_GuideUIEffect.ShowGuide(m_OKBtn.gameObject, false, false, GuideType.eGT_Normal);
        #endregion
        // Unfinished quests hide the quest panel, record it as closed and follow the quest's link.
        if (m_QuestData.m_State == 0) {     // Can't finish
            // Hide
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.BeginSaveUIState();
            QuestPanel.GetInst().gameObject.SetActive(false);
            Assets.Code.UI.Common.CSUISkipMgr.f_instance.RecordClosedUI(QuestPanel.GetInst().gameObject);

            QuestLink.DoLink(m_QuestData.m_LinkId, m_QuestData.m_LinkArg);
            Lock.OnClickCheckLock((int)SystemID.eSystemID_ACCET);

            #region 顶部一键完成的提示框
            SCR_GuideUIEffect.ShowGuide(QuestPanel.GetInst().m_TopQuestItem.m_OKBtn.gameObject, false, true, GuideType.eGT_Normal);
            #endregion
        } else {                // Finish quest
            // Claiming shows the reward first and then sends role id and quest id. int.Parse
            // throws if m_ID is not numeric.
            QuestPanel.GetInst().ShowQuestAward(m_QuestData);
            ArrayList alParams = new ArrayList();
            alParams.Add(RoleData.m_iRoleId);
            alParams.Add(int.Parse(m_QuestData.m_ID));
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_QUEST_AWARD, alParams, true);
            QuestPanel.GetInst().LockGuide();
        }
    }
}
