/*
 * Builds the visible list of captured log messages as UI items under _Grid, filtered by type
 * toggles and limited in count. Each rebuild destroys all previous items and recreates them from
 * SCR_GacError's static list. It keeps a map from each item object to its message, so a clicked
 * item can be resolved. A static instance set on wake lets the other GacError scripts reach it.
 */
using Assets.Code.Load;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic.TestTools.GacError
{
    class SCR_GacErrorGrid : MonoBehaviour
    {
        /// <summary>
        /// By default only errors are listed; plain logs and warnings start hidden.
        /// </summary>
        private bool ms_bIsLogErrorOn = true;
        private bool ms_bIsLogOn = false;
        private bool ms_bIsLogWarningOn = false;
        private static SCR_GacErrorGrid ms_pGacErrorGrid;
        private Dictionary<GameObject, CSErrorMsg> m_dicErrorMsg = new Dictionary<GameObject, CSErrorMsg>();
        private bool m_bIsShowAll = false;
        private int m_iNum = 0;
        private bool m_bIsStopRefresh = false;

        public GameObject _Grid;

        #region 成员属性
        public static SCR_GacErrorGrid f_pGacErrorGrid
        {
            get { return ms_pGacErrorGrid; }
        }
        #endregion

        void Awake()
        {
            ms_pGacErrorGrid = this;
        }

        public void CreateGrid()
        {
            // While paused, neither new messages nor toggle changes alter the list.
            if (m_bIsStopRefresh)
                return;

            foreach (KeyValuePair<GameObject, CSErrorMsg> kvpair in m_dicErrorMsg)
            {
                Destroy(kvpair.Key);
            }
            m_iNum = 0;
            m_dicErrorMsg.Clear();

            int iIndex = 0;
            // Without show-all, only the newest 100 messages are scanned: with 250 messages,
            // iIndex is 150 and entries 151 to 250 are considered.
            if (!m_bIsShowAll && SCR_GacError.f_lstErrorMsg.Count > 100)
            {
                iIndex = SCR_GacError.f_lstErrorMsg.Count - 100;
            }


            for (int i = iIndex; i < SCR_GacError.f_lstErrorMsg.Count; i++)
            {
                Color c = Color.black;

                // Types other than Error, Log and Warning match no branch, so they are always
                // listed, in black.
                if (SCR_GacError.f_lstErrorMsg[i].f_Type == LogType.Error)
                {
                    if (!ms_bIsLogErrorOn)
                        continue;
                    c = Color.red;
                }
                else if (SCR_GacError.f_lstErrorMsg[i].f_Type == LogType.Log)
                {
                    if (!ms_bIsLogOn)
                        continue;
                    c = Color.black;
                }
                else if (SCR_GacError.f_lstErrorMsg[i].f_Type == LogType.Warning)
                {
                    if (!ms_bIsLogWarningOn)
                        continue;
                    c = Color.blue;
                }

                m_iNum++;
                // Caps the list at 200 items. This only takes effect in show-all mode, since
                // otherwise at most 100 messages are scanned.
                if (m_iNum > 200)
                    return;

                GameObject go = CSPrefabMgr.f_instance.CreateGameObject("GacLogItem");
                Text text = go.GetComponentInChildren<Text>();
                // The number is the message's 1-based position in the full list, so numbering
                // stays stable when older messages are skipped.
                text.text = (i + 1).ToString() + ": " + SCR_GacError.f_lstErrorMsg[i].f_slogString;
                text.color = c;
                go.transform.SetParent(_Grid.transform);
                go.transform.localScale = Vector3.one;
                m_dicErrorMsg[go] = SCR_GacError.f_lstErrorMsg[i];
            }
        }


        /// <summary>
        /// Returns null for any object that the latest rebuild did not create.
        /// </summary>
        public CSErrorMsg GetErrorMsg(GameObject obj)
        {
            if (m_dicErrorMsg.ContainsKey(obj))
            {
                return m_dicErrorMsg[obj];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 显示Log的
        /// </summary>
        /// <param name="toggle"></param>
        public void SetLogToggle(Toggle toggle)
        {
            ms_bIsLogOn = toggle.isOn;
            CreateGrid();
        }


        /// <summary>
        /// 显示Error的
        /// </summary>
        /// <param name="toggle"></param>
        public void SetLogErrorToggle(Toggle toggle)
        {
            ms_bIsLogErrorOn = toggle.isOn;
            CreateGrid();
        }



        /// <summary>
        /// 显示Warning的
        /// </summary>
        /// <param name="toggle"></param>
        public void SetLogWarningToggle(Toggle toggle)
        {
            ms_bIsLogWarningOn = toggle.isOn;
            CreateGrid();
        }

        /// <summary>
        /// 一次显示所有
        /// </summary>
        public void ShowAllMsg()
        {
            // Switches between the newest-100 window and the full list.
            m_bIsShowAll = !m_bIsShowAll;
            CreateGrid();
        }

        public void StopRefresh()
        {
            // Toggles the pause. Unpausing does not rebuild, so the list only catches up at the
            // next CreateGrid call.
            m_bIsStopRefresh = !m_bIsStopRefresh;
        }
    }
}
