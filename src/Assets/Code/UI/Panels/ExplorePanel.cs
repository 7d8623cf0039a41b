/*
 * Runs the exploration dialog for one zone. ShowPanel stores the zone id, then SetInfo and
 * ShowDropItem read that zone's WeaponOutput_Common row to fill the description, the
 * remaining-count text, the strength cost and up to five drop icons. Those calls also set
 * m_LimitCount, iHaveCount, m_WarCount and m_iStrengthCost, which OnExplore reads to decide
 * between sending an explore request and showing a message box. RefreshInfo recomputes the counts
 * from RoleData.m_ExploreLimitCount. So ShowPanel must run for a zone before OnExplore or
 * RefreshInfo are used.
 */
namespace Assets.Code.UI.Panels
{
    using Assets.Code.SaveData;
    using Assets.Code.UI.Common;
    using GameLogic.Load;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ExplorePanel : MonoBehaviour
    {
        public GameObject m_MaskImg;
        public Text m_UseDesTxt;
        public Text m_DesTxt;
        public Button m_OnceBtn;
        public Button m_TenBtn;
        public Text m_OnceBtnTxt;
        public Text m_TenBtnTxt;
        public Text m_DropDesTxt;
        public Text m_UseValueTxt;
        public BagItem m_BagItem;
        public Text m_LeftDesTxt;
        public Text m_LeftValueTxt;
        public Transform m_ParentTrans;
        private int m_ZoneId;
        /// <summary>
        /// Total explorations allowed for the zone; -1 means unlimited, which OnExplore and
        /// RefreshInfo test for explicitly.
        /// </summary>
        private int m_LimitCount;
        public int m_CompeleteCount;
        /// <summary>
        /// Labels indexed by exploration count; Awake replaces the array with the comma-split
        /// config text, and index 10 is read as the cap.
        /// </summary>
        private string[] m_CountStr = new string[11];
        /// <summary>
        /// Count sent by the multi button: at most 10, lowered to the remaining count when the zone
        /// is limited.
        /// </summary>
        private int m_WarCount = 10;
        public List<BagItem> m_BagItemArr;
        /// <summary>
        /// Debounce flag, cleared when a request is sent and restored by ChangeBtnState after a
        /// delay.
        /// </summary>
        private bool m_bClickState = true;
        public static ExplorePanel m_Inst;
        private int m_iStrengthCost;
        /// <summary>
        /// Remaining explorations, limit minus completed; only consulted when the limit is not -1.
        /// </summary>
        private int iHaveCount;

        private void Awake()
        {
            m_Inst = this;
            // Stays hidden until ShowPanel activates it.
            base.gameObject.SetActive(false);
            this.m_BagItemArr = new List<BagItem>();
            // A fixed pool of five item views, so ShowDropItem can display at most five drops.
            for (int i = 0; i < 5; i++)
            {
                BagItem item = UnityEngine.Object.Instantiate<BagItem>(this.m_BagItem);
                this.m_BagItemArr.Add(item);
                item.gameObject.SetActive(false);
                item.transform.SetParent(this.m_ParentTrans);
                item.transform.localScale = Vector3.one;
            }
            this.m_CountStr = ConfigData.GetStaticText("81055").Split(new char[] { ',' });
        }

        private void Start()
        {
            this.ShowStaticLb();
            EventTriggerListener.Get(this.m_MaskImg).onClick = new EventTriggerListener.VoidDelegate(this.OnBackBtn);
            EventTriggerListener.Get(this.m_MaskImg.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnBackBtn);
            EventTriggerListener.Get(this.m_OnceBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnExplore);
            EventTriggerListener.Get(this.m_TenBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnExplore);
        }

        private void ShowStaticLb()
        {
            this.m_UseDesTxt.text = ConfigData.GetStaticText("30004");
            this.m_DropDesTxt.text = ConfigData.GetStaticText("60002");
            this.m_OnceBtnTxt.text = ConfigData.GetStaticText("80056");
            this.m_LeftDesTxt.text = ConfigData.GetStaticText("30037");
        }

        private void BuyStrength()
        {
            CSUISkipMgr.f_instance.BeginSaveUIState();
            DiamondToRes.GetInst().ShowByType("Strenth");
        }

        private void ChangeBtnState()
        {
            this.m_bClickState = true;
            // Cancels any reset still scheduled so a pending Invoke cannot fire again later.
            base.CancelInvoke("ChangeBtnState");
        }

        private void ClosePanel()
        {
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns 0 when the zone has no config row and 2 otherwise.
        /// </summary>
        public int CheckState(int zoneId)
        {
            ConfigRow str = ConfigData.GetValue("WeaponOutput_Common", zoneId.ToString());
            if (str == null)
            {
                return 0;
            }
            return 2;
        }

        public static ExplorePanel GetInst()
        {
            return m_Inst;
        }

        private void OnBackBtn(GameObject go)
        {
            AudioHelper.GetInst().PlayEffect(9, 0f, null, -1, 1f, 0f, 1f, false);
            // Goes back to the saved UI state instead of only hiding this panel.
            CSUISkipMgr.f_instance.ToLastUIState();
        }

        private void OnExplore(GameObject obj)
        {
            AudioHelper.GetInst().PlayEffect(0x1c, 0f, null, -1, 1f, 0f, 1f, false);
            int num = 1;
            if (obj == this.m_TenBtn.gameObject)
            {
                num = this.m_WarCount;
            }
            else
            {
                num = 1;
            }
            // Needs count times cost in strength, e.g. 10 runs at cost 6 need 60, plus a positive
            // remaining count unless the zone is unlimited.
            if ((RoleResData.GetCount(ResType.STRENTH) >= (num * this.m_iStrengthCost)) && ((this.iHaveCount > 0) || (this.m_LimitCount == -1)))
            {
                // Checked only after the affordability test, so rapid clicks are ignored while a
                // request is pending.
                if (!this.m_bClickState)
                {
                    return;
                }
                this.m_bClickState = false;
                // A single run locks the buttons for 0.4 s, a multiple run for 1 s.
                if (num == 1)
                {
                    base.Invoke("ChangeBtnState", 0.4f);
                }
                else
                {
                    base.Invoke("ChangeBtnState", 1f);
                }
                // Request payload order: role id, zone id, run count.
                ArrayList list = new ArrayList {
                    RoleData.m_iRoleId,
                    this.m_ZoneId,
                    num
                };
                CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_EXPLORE_RESULT, list, true, false);
            }
            else if (RoleResData.GetCount(ResType.STRENTH) < (num * this.m_iStrengthCost))
            {
                string str = ConfigData.GetValue("StaticText_Client", "30036", "Text");
                MsgBoxPanel.GetInst().ShowInfo(str, new MsgBoxPanel.MsgCallback(this.BuyStrength), 0, 100, null, string.Empty, string.Empty, true, "white", 30);
            }
            else
            {
                string str2 = ConfigData.GetValue("StaticText_Client", "81037", "Text");
                MsgBoxPanel.GetInst().ShowInfo(str2, null, 1, 100, null, string.Empty, string.Empty, true, "white", 30);
            }
        }

        /// <summary>
        /// Re-reads the completed count after results arrive; for unlimited zones it only resets
        /// the multi button to 10.
        /// </summary>
        public void RefreshInfo()
        {
            if (this.m_LimitCount == -1)
            {
                this.m_TenBtnTxt.text = string.Format(ConfigData.GetStaticText("81034"), this.m_CountStr[10]);
                this.m_WarCount = 10;
            }
            else
            {
                // Uses the indexer, relying on SetInfo having added this zone's key.
                this.m_CompeleteCount = RoleData.m_ExploreLimitCount[this.m_ZoneId];
                this.iHaveCount = this.m_LimitCount - this.m_CompeleteCount;
                this.m_LeftValueTxt.text = string.Format("{0}/{1}", this.iHaveCount, this.m_LimitCount);
                // E.g. limit 20 and 15 completed give 5 remaining, so m_WarCount is 5 and the
                // label uses m_CountStr[5].
                if (this.iHaveCount > 10)
                {
                    this.m_WarCount = 10;
                }
                else
                {
                    this.m_WarCount = this.iHaveCount;
                }
                this.m_TenBtnTxt.text = string.Format(ConfigData.GetStaticText("81034"), this.m_CountStr[this.m_WarCount]);
            }
        }

        private void SetInfo()
        {
            this.m_DesTxt.text = ConfigData.GetValue("WeaponOutput_Common", this.m_ZoneId.ToString(), "DesTxt");
            // A missing zone is seeded with 0 completions so later indexer reads in RefreshInfo
            // succeed.
            if (RoleData.m_ExploreLimitCount.ContainsKey(this.m_ZoneId))
            {
                this.m_CompeleteCount = RoleData.m_ExploreLimitCount[this.m_ZoneId];
            }
            else
            {
                this.m_CompeleteCount = 0;
                RoleData.m_ExploreLimitCount.Add(this.m_ZoneId, this.m_CompeleteCount);
            }
            // int.Parse throws if the LimitCount cell is not an integer.
            this.m_LimitCount = int.Parse(ConfigData.GetValue("WeaponOutput_Common", this.m_ZoneId.ToString(), "LimitCount"));
            this.iHaveCount = this.m_LimitCount - this.m_CompeleteCount;
            this.m_LeftValueTxt.text = string.Format("{0}/{1}", this.iHaveCount, this.m_LimitCount);
            if ((this.iHaveCount > 10) || (this.m_LimitCount == -1))
            {
                this.m_TenBtnTxt.text = string.Format(ConfigData.GetStaticText("81034"), this.m_CountStr[10]);
                this.m_WarCount = 10;
            }
            else
            {
                this.m_TenBtnTxt.text = string.Format(ConfigData.GetStaticText("81034"), this.m_CountStr[this.iHaveCount]);
                this.m_WarCount = this.iHaveCount;
            }
        }

        public void ShowPanel(int zoneId)
        {
            // Set first because SetInfo and ShowDropItem both read m_ZoneId.
            this.m_ZoneId = zoneId;
            base.gameObject.SetActive(true);
            CSUISkipMgr.f_instance.RecordOpenedUI(base.gameObject);
            this.SetInfo();
            this.ShowDropItem(zoneId);
        }

        private void ShowDropItem(int zoneId)
        {
            // Hides every pooled view so drops from a previous zone do not remain visible.
            for (int i = 0; i < this.m_BagItemArr.Count; i++)
            {
                this.m_BagItemArr[i].gameObject.SetActive(false);
            }
            string str = ConfigData.GetValue("WeaponOutput_Common", zoneId.ToString(), "PassFallItem");
            // OnExplore reads this cost, so the affordability check depends on ShowDropItem having
            // run.
            this.m_iStrengthCost = int.Parse(ConfigData.GetValue("WeaponOutput_Common", zoneId.ToString(), "CostStrength"));
            this.m_UseValueTxt.text = this.m_iStrengthCost.ToString();
            // "-1" marks a zone with no drop list.
            if (str != "-1")
            {
                int j;
                string[] strArray = str.Split(new char[] { ',' });
                for (j = 0; j < strArray.Length; j++)
                {
                    // Item ids beyond the five pooled views are ignored.
                    if (j >= this.m_BagItemArr.Count)
                    {
                        break;
                    }
                    ItemInfo localItemInfo = ItemData.GetLocalItemInfo(int.Parse(strArray[j]));
                    // An id with no local item info leaves its slot hidden, and the next id still
                    // uses the next slot.
                    if (localItemInfo != null)
                    {
                        BagItem item = this.m_BagItemArr[j];
                        item.gameObject.SetActive(true);
                        item.Info = localItemInfo;
                        item.ListId = localItemInfo.iListID;
                        item.numbg.gameObject.SetActive(false);
                        item.background.sprite = CSLoadAtlas.f_instance.LoadSprite(localItemInfo.sIconBg);
                    }
                }
            }
        }
    }
}
