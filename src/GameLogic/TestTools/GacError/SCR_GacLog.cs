/*
 * Controls the in-game log window. Opening creates the GacLogWnd prefab under this object and
 * fills the grid, and closing destroys it and restores _objPanel. Inside the window, a Msg child
 * shows one message's details. The close button first hides that detail view and only closes the
 * window when no detail is showing. Other GacError scripts reach this class through its static
 * instance, and f_bIsGacErrorShow tells SCR_GacError whether new messages must be drawn.
 */
using Assets.Code.Load;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic.TestTools.GacError
{
    public class SCR_GacLog : MonoBehaviour
    {
        public GameObject _objPanel;
        /// <summary>
        /// Static flag that SCR_GacError reads to decide whether to rebuild the grid on each new
        /// log.
        /// </summary>
        static private bool m_bIsGacErrorShow = false;

        /// <summary>
        /// Detail child of the current window; null whenever no window exists.
        /// </summary>
        private GameObject m_objMsg = null;
        private GameObject m_objGacLogWnd = null;
        /// <summary>
        /// Decides what the close button does next.
        /// </summary>
        private bool m_bIsShowMsgWnd = false;
        private static SCR_GacLog pGacLog;

        #region 成员属性

        public static bool f_bIsGacErrorShow
        {
            get { return m_bIsGacErrorShow; }
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static SCR_GacLog f_pGacLog
        {
            get { return pGacLog; }
        }
        #endregion



        // Use this for initialization
        void Awake()
        {
            pGacLog = this;
            if (m_objGacLogWnd != null)
            {
                Destroy(m_objGacLogWnd);
                m_objMsg = null;
            }
        }

        void Start()
        {
            // Starts with the detail view hidden, so the close button is in window-closing mode.
            ShowErrorMsg(false);
        }



        public void ShowErrorMsg(bool bIsShow, CSErrorMsg pErrorMsg = null)
        {
            m_bIsShowMsgWnd = bIsShow;
            if (m_objMsg != null)
                m_objMsg.SetActive(bIsShow);

            // Text and colour are only updated when a message is given. This expects an open
            // window, so that m_objMsg is set.
            if (pErrorMsg != null && bIsShow == true)
            {
                m_objMsg.GetComponentInChildren<Text>().text = "信息类型：  " + pErrorMsg.f_Type + "    线程类型： " + pErrorMsg.f_sThreadType + "\r\n时间：  " + pErrorMsg.f_sTime + "\r\n\r\n信息： " + pErrorMsg.f_slogString + "\r\n\r\n堆栈：  " + pErrorMsg.f_sStackTrace;
                Color c = Color.black;
                if (pErrorMsg.f_Type == LogType.Error)
                {
                    c = Color.red;
                }
                else if (pErrorMsg.f_Type == LogType.Log)
                {
                    c = Color.black;
                }
                else if (pErrorMsg.f_Type == LogType.Warning)
                {
                    c = Color.blue;
                }
                m_objMsg.GetComponentInChildren<Text>().color = c;
            }
        }

        /// <summary>
        /// 关闭按钮按下后 信息窗口打开时只隐藏信息 否则销毁ErrorLogWnd
        /// </summary>
        public void ClickCloseButton()
        {
            if (m_bIsShowMsgWnd)
            {
                ShowErrorMsg(false);
            }
            else
            {
                m_bIsGacErrorShow = false;
                if (m_objGacLogWnd != null)
                {
                    Destroy(m_objGacLogWnd);
                    // Cleared so that ShowErrorMsg does not touch the destroyed detail object.
                    m_objMsg = null;
                }
                _objPanel.SetActive(true);
            }
        }


        /// <summary>
        /// 打开GacError的界面
        /// </summary>
        public void ClickOpenButton()
        {
            m_bIsGacErrorShow = true;
            m_objGacLogWnd = CSPrefabMgr.f_instance.CreateGameObject("GacLogWnd");
            m_objGacLogWnd.transform.SetParent(this.gameObject.transform);
            m_objGacLogWnd.transform.localPosition = Vector3.zero;
            m_objGacLogWnd.transform.localScale = Vector3.one;
            // Requires a child named Msg in the prefab.
            m_objMsg = m_objGacLogWnd.transform.Find("Msg").gameObject;
            SCR_GacErrorGrid.f_pGacErrorGrid.CreateGrid();
            _objPanel.SetActive(false);
        }
    }
}
