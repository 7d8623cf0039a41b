/*
 * Shows a login notice at most once per process. SetPanel walks the Notice_Client rows of type "2"
 * and takes the first whose time window contains the server time and that is not under the
 * cooldown saved for this role. It then fills the title, text and button label. It saves
 * "key,time" under a per-role key so the cooldown can be checked next time. Finally it shows the
 * panel and clears the static bRealLogin flag.
 */
namespace Assets.Code.UI.Panels
{
    using Assets.Code.SaveData;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoginNoticePanel : MonoBehaviour
    {
        public Text TitleText;
        public Text NoticeContentText;
        public Text ConfimBtnText;
        public Button ConfimBtn;
        private static LoginNoticePanel Inst;
        /// <summary>
        /// Static, so once cleared it suppresses notices for every instance until the process
        /// restarts.
        /// </summary>
        public static bool bRealLogin = true;

        private void Awake()
        {
            Inst = this;
            EventTriggerListener.Get(this.ConfimBtn.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnConfimBtn);
        }

        public static LoginNoticePanel GetInst()
        {
            return Inst;
        }

        private void OnConfimBtn(GameObject go)
        {
            this.ClosePanel();
        }

        public void SetPanel()
        {
            foreach (KeyValuePair<string, ConfigRow> pair in ConfigData.GetValue("Notice_Client").m_Data)
            {
                if (pair.Value.GetValue("Type") == "2")
                {
                    bool flag = false;
                    bool flag2 = false;
                    DateTime time = DateTime.Parse(pair.Value.GetValue("start"));
                    DateTime time2 = DateTime.Parse(pair.Value.GetValue("end"));
                    DateTime time3 = TimeManager.GetInst().ServerNowTime;
                    // Strict comparisons exclude the exact start and end instants.
                    flag = (time3 > time) && (time3 < time2);
                    string str = CSSaveData.GetData(string.Format("LoginNoticeCD{0}", RoleData.m_iRoleId));
                    if (!string.IsNullOrEmpty(str))
                    {
                        string[] strArray = str.Split(new char[] { ',' });
                        DateTime time4 = DateTime.Parse(strArray[1]);
                        // The cooldown, in seconds, comes from the row of the notice shown last,
                        // not the current row; e.g. CD 3600 shown 1800 s ago suppresses the
                        // notice.
                        int num = int.Parse(ConfigData.GetValue("Notice_Client", strArray[0], "CD"));
                        flag2 = (time3 - time4).TotalSeconds < num;
                    }
                    if ((flag && !flag2) && bRealLogin)
                    {
                        string str2 = pair.Value.GetProValue("text");
                        this.NoticeContentText.text = str2;
                        this.TitleText.text = pair.Value.GetValue("title");
                        this.ConfimBtnText.text = ConfigData.GetStaticText("30021");
                        CSSaveData.saveData(string.Format("LoginNoticeCD{0}", RoleData.m_iRoleId), pair.Key + "," + time3.ToString(), "全局数据");
                        this.ShowPanel();
                        bRealLogin = false;
                        // Stops after the first notice shown.
                        break;
                    }
                    else
                    {
                        // A non-qualifying row hides the panel and the loop goes on to later rows.
                        this.ClosePanel();
                    }
                }
            }
        }

        private void ShowPanel()
        {
            base.gameObject.SetActive(true);
        }

        private void Start()
        {
            // Starts hidden; only SetPanel makes it visible.
            this.ClosePanel();
        }

        private void ClosePanel()
        {
            base.gameObject.SetActive(false);
        }
    }
}
