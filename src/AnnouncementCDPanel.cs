/*
 * Shows a one-time announcement popup and then always hands off to the daily sign panel's
 * auto-sign, whether or not anything was shown. AnPanel fills the popup from the first
 * "Notice_Client" row of Type 1 whose start/end window contains server time. It saves that row's
 * key and the show time per role id, and that row's CD column suppresses a repeat while it runs.
 * HoPanel does the same for "Holiday_Common" rows, with a cooldown per row, and also fills reward
 * items. ShowPanel checks the feature lock and the static m_IsFirst flag, which Close and
 * ClosePanel clear, so later calls go straight to auto-sign.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementCDPanel : MonoBehaviour {
    /// <summary>
    /// Serializable so the inspector can assign its UI references while the panel logic stays in
    /// plain classes.
    /// </summary>
    [Serializable]
    public class AnPanel {
        public bool m_bCreate;

        public Button m_Toggle;
        public GameObject m_CloseBtn;

        public Text m_CloseBtnTxt;
        public Text m_Title;
        public Text m_TextLb;

        /// <summary>
        /// Reads the saved "rowKey,time" record, where "None" means no record; returns true while
        /// the seconds since that time are below the row's CD. Example: CD 3600, saved 10:00, now
        /// 10:30 gives 1800 &lt; 3600, so true.
        /// </summary>
        private bool BcdTerm() {
            var bcd = LocalSaveData.GetKeyDate(string.Format("AnnouncementCD{0}", RoleData.m_iRoleId));
            if (bcd != "None") {
                var bcds = bcd.Split(',');
                var dt = DateTime.Parse(bcds[1]);
                var cd = int.Parse(ConfigData.GetValue("Notice_Client", bcds[0], "CD"));
                if ((TimeManager.GetInst().ServerNowTime - dt).TotalSeconds < cd) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With bConsider false the cooldown is skipped; otherwise one cooling record blocks every
        /// row, not just its own. Returns on the first matching row in m_Data's order, and both
        /// window bounds are exclusive.
        /// </summary>
        public virtual bool BShowPanel(bool bConsider) {
            if (bConsider && BcdTerm()) {
                return false;
            }
            var row = ConfigData.GetValue("Notice_Client");
            foreach (var kv in row.m_Data) {
                if (kv.Value.GetValue("Type") == "1") {
                    var start = DateTime.Parse(kv.Value.GetValue("start"));
                    var end = DateTime.Parse(kv.Value.GetValue("end"));
                    var now = TimeManager.GetInst().ServerNowTime;
                    if (now > start && now < end) {
                        var lbStatic = kv.Value.GetValue("text");
                        // '@' in config text marks a line break.
                        lbStatic = lbStatic.Replace('@', '\n');
                        m_TextLb.text = lbStatic;
                        m_Title.text = kv.Value.GetValue("title");
                        // This record is what BcdTerm reads on the next call, so the cooldown
                        // restarts each time the panel is filled.
                        LocalSaveData.SaveKeyData(string.Format("AnnouncementCD{0}", RoleData.m_iRoleId), kv.Key + "," + now);
                        m_bCreate = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Holiday variant: same flow, but cooldown records are per row, so one cooling holiday does
    /// not block another.
    /// </summary>
    [Serializable]
    public class HoPanel : AnPanel {
        public Text m_TitleLb;
        public GameObject m_DropLabel;
        public BagItem[] m_BagItems;

        /// <summary>
        /// The key combines the row key and the role id, giving each holiday row its own record.
        /// </summary>
        private bool BcdTerm(string key) {
            var bcd = LocalSaveData.GetKeyDate(string.Format("HolidayCD{0}{1}", key, RoleData.m_iRoleId));
            if (bcd != "None") {
                var bcds = bcd.Split(',');
                var dt = DateTime.Parse(bcds[1]);
                var cd = int.Parse(ConfigData.GetValue("Holiday_Common", bcds[0], "CD"));
                if ((TimeManager.GetInst().ServerNowTime - dt).TotalSeconds < cd) {
                    return true;
                }
            }
            return false;
        }

        public override bool BShowPanel(bool bConsider) {
            var row = ConfigData.GetValue("Holiday_Common");
            foreach (var kv in row.m_Data) {
                var start = DateTime.Parse(kv.Value.GetValue("OpenTime"));
                var end = DateTime.Parse(kv.Value.GetValue("EndTime"));
                var now = TimeManager.GetInst().ServerNowTime;
                if (now > start && now < end) {
                    // Equivalent to !bConsider || !BcdTerm(key): a row still cooling is skipped
                    // and the loop moves on to the next row in its window.
                    if (bConsider && !BcdTerm(kv.Key) || !bConsider) {
                        var lbStatic = kv.Value.GetValue("Content");
                        lbStatic = lbStatic.Replace('@', '\n');
                        m_TextLb.text = lbStatic;
                        m_Title.text = kv.Value.GetValue("Name");
                        m_TitleLb.text = kv.Value.GetValue("Title");
                        LocalSaveData.SaveKeyData(string.Format("HolidayCD{0}{1}", kv.Key, RoleData.m_iRoleId), kv.Key + "," + now);
                        SetBagItem(kv.Value.GetValue("ItemId"));
                        SetHolidaySpr(kv.Value.GetValue("SpriteID"));
                        m_bCreate = true;
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Takes a comma list of ids and fills at most the first four, so m_BagItems needs
        /// min(count, 4) entries. An empty string hides the drop label instead. Ids missing from
        /// the local item table are shown as resource types.
        /// </summary>
        void SetBagItem(string str) {
            if (str == null || str == string.Empty) {
                m_DropLabel.SetActive(false);
                return;
            }
            var gf = str.Split(',');
            for (var i = 0; i < gf.Length; i++) {
                if (i >= 4) {
                    break;
                }
                var id = int.Parse(gf[i]);
                var bi = m_BagItems[i];
                var item = ItemData.GetLocalItemInfo(id);
                bi.gameObject.SetActive(true);
                if (item != null) {
                    bi.Info = item;
                    bi.SetInfo(item.iListID, item.sIcon, item.sIconBg, item.iQuality, 0, item.iFormatIndex);
                    if (bi.piece != null) {
                        // The piece overlay is shown only for fragment items, with its sprite
                        // loaded just then.
                        bi.piece.gameObject.SetActive(item.iType == (int)EPropType.FragmentItems);
                        if (bi.piece.gameObject.activeSelf) {
                            bi.piece.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Bk_021");
                        }
                    }
                    bi.GetComponent<BoxCollider>().enabled = true;
                    TipsManager.GetInst().InitTipItem(bi.gameObject, Enum_Tips.PropItems, id, 0);
                }
                else {
                    // Non-item ids are cast to ResType and use the resource's big icon; no
                    // collider or tip is set up on this path.
                    bi.SetItemInfo((ResType)id, RoleResData.GetBigIcon((ResType)id), "0");
                }
            }
        }

        /// <summary>
        /// Empty input hides the drop label. Each comma-separated id is looked up as a
        /// "HolidayUI_Client" row, and rows with an empty Position are skipped.
        /// </summary>
        void SetHolidaySpr(string str) {
            if (str == null || str == string.Empty) {
                m_DropLabel.SetActive(false);
                return;
            }
            var gfs = str.Split(',');
            for (int j = 0, end = gfs.Length; j < end; j++) {
                var k = gfs[j];
                var value = ConfigData.GetValue("HolidayUI_Client", k);
                var size = value.GetValue("Size");
                if (size == null || size == string.Empty) {
                }
                else {
                    var sizez = size.Split(',');
                }
                var positionString = value.GetValue("Position");
                if (positionString == null || positionString == string.Empty) {
                    continue;
                }
                else {
                    var position = positionString.Split(',');
                }
            }
        }
    }

    public AnPanel m_Announcement;
    public HoPanel m_Holiday;
    public GameObject AnObj;
    public GameObject HoObj;
    public Transform PaneelCon;
    /// <summary>
    /// Set in Awake, so GetInst returns null until this component has woken.
    /// </summary>
    private static AnnouncementCDPanel m_inst;
    void Awake() {
        m_inst = this;
    }

    public static AnnouncementCDPanel GetInst() {
        return m_inst;
    }

    // Use this for initialization
    void Start() {
        // Closing goes through HandleKnownBtn, which animates before hiding.
        EventTriggerListener.Get(m_Announcement.m_CloseBtn).onClick = HandleKnownBtn;
        m_Announcement.m_CloseBtnTxt.text = ConfigData.GetStaticText("30021");
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Static, so it outlives this instance; once any close clears it, ShowPanel never shows the
    /// announcement again unless other code sets it back.
    /// </summary>
    static public bool m_IsFirst = true;
    private void HandleKnownBtn(GameObject go) {
        AudioHelper.GetInst().PlayEffect(19);
        // Shrink tween of 0.2s; Close is invoked after the same delay so the tween finishes before
        // the object hides.
        PaneelCon.DOScale(new Vector3(0.6f, 0.6f, 6f), 0.2f);
        // Invoke looks the method up by name, so renaming Close silently breaks closing.
        Invoke("Close", 0.2f);
    }

    /// <summary>
    /// Same effect as Close but immediate, used when there is nothing to show.
    /// </summary>
    private void ClosePanel(GameObject go) {
        m_IsFirst = false;
        gameObject.SetActive(false);
        DailySignPanel.GetInst().AutoSign();
    }

    public void ShowPanel() {
        // A lock state of 0 returns without calling AutoSign, unlike the other paths.
        if (Lock.CheckLockState((int)LockDef.Announcement) == 0) {
            return;
        }
        if (!m_IsFirst) {
            ClosePanel(gameObject);
            return;
        }
        // True applies the cooldown, so a recently shown notice goes to ClosePanel.
        if (m_Announcement.BShowPanel(true)) {
            gameObject.SetActive(true);
            ShowAnnouncement(null);
        }
        else {
            ClosePanel(gameObject);
        }
    }
    private void ShowAnnouncement(GameObject go) {
        AnObj.SetActive(true);
    }
    private void ShowHoliday(GameObject go) {
        AnObj.SetActive(false);
    }
    void Close() {
        m_IsFirst = false;
        gameObject.SetActive(false);
        DailySignPanel.GetInst().AutoSign();
    }

}
