/*
 * Captures each Unity log message received while this component is enabled into a static list, and
 * creates the GacLog object beneath itself on wake. Each message becomes a CSErrorMsg stamped with
 * the local time. If the log window is open, the grid is rebuilt at once so the new entry appears.
 * SCR_GacErrorGrid reads the list through f_lstErrorMsg.
 */
using Assets.Code.Load;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic.TestTools.GacError
{
    class SCR_GacError : MonoBehaviour
    {
        /// <summary>
        /// Static, so entries outlive this component and are shared by every instance of it.
        /// </summary>
        static private List<CSErrorMsg> m_lstErrorMsg = new List<CSErrorMsg>();

        #region 成员属性
        public static List<CSErrorMsg> f_lstErrorMsg
        {
            get { return SCR_GacError.m_lstErrorMsg; }
        }
        #endregion

        void Awake()
        {
            GameObject go = CSPrefabMgr.f_instance.CreateGameObject("GacLog");
            go.transform.SetParent(gameObject.transform);
        }

        /// <summary>
        /// 当GacError的GameObject开启时 执行订阅事件
        /// </summary>
        void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so a disabled or destroyed object stops
            // receiving log callbacks.
            Application.logMessageReceived += HandleLog;
        }

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            string sTime = DateTime.Now.ToString("yyyy-MM-dd HH时mm分ss秒");
            CSErrorMsg emErrorMsg = new CSErrorMsg(logString, stackTrace, type, sTime, "主");
            m_lstErrorMsg.Add(emErrorMsg);


            // The grid is rebuilt only while the window is open; a closed window gets its rebuild
            // when it is opened.
            if (SCR_GacLog.f_bIsGacErrorShow)
            {
                SCR_GacErrorGrid.f_pGacErrorGrid.CreateGrid();
            }
        }

        private void HandleThreadedLog(string logString, string stackTrace, LogType type)
        {
            string sTime = DateTime.Now.ToString("yyyy-MM-dd HH时mm分ss秒");
            CSErrorMsg emErrorMsg = new CSErrorMsg(logString, stackTrace, type, sTime, "分");
            m_lstErrorMsg.Add(emErrorMsg);


            if (SCR_GacLog.f_bIsGacErrorShow)
            {
                SCR_GacErrorGrid.f_pGacErrorGrid.CreateGrid();
            }
        }


        /// <summary>
        /// 当GacError的GameObject关闭时 执行取消订阅事件
        /// </summary>
        void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }
    }
}
