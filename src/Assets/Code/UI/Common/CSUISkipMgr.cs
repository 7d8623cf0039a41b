/*
 * Records which UI objects get opened and closed as a stack of snapshots, so the UI can be rolled
 * back one step or all the way. BeginSaveUIState pushes a frame that copies the top frame's lists,
 * and RecordOpenedUI and RecordClosedUI then edit only that top frame. ToLastUIState undoes the
 * top frame against the one below it and pops it. ResetUIState undoes the top frame and empties
 * the stack. Recording is ignored until BeginSaveUIState has been called at least once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.UI.Common
{
    class CSUISkipMgr
    {

        /// <summary>
        /// Parallel stacks: frame n of each list belongs to the same snapshot, so both lists must
        /// keep equal counts.
        /// </summary>
        private List<List<GameObject>> lstOpenedUI = new List<List<GameObject>>();
        private List<List<GameObject>> lstClosedUI = new List<List<GameObject>>();

        private static CSUISkipMgr ms_instance;
        public static CSUISkipMgr f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSUISkipMgr();
                }
                return ms_instance;
            }
        }

        /// <summary>
        /// Drops the singleton; the next f_instance access builds an empty manager.
        /// </summary>
        public static void ClearSkipMgr()
        {
            ms_instance = null;
        }

        public void ResetUIState(bool isShowHeroAni=false)
        {
            if(lstOpenedUI.Count == 0)
            {
                return;
            }

            // Only the top frame is undone; because each new frame copies the one below it, the
            // top frame already carries the changes of all earlier frames.
            List<GameObject> lstOpenUITemp = lstOpenedUI[lstOpenedUI.Count - 1];
            List<GameObject> lstCloseUITemp = lstClosedUI[lstClosedUI.Count - 1];

            for (int i = 0; i < lstOpenUITemp.Count; i++)
            {
                lstOpenUITemp[i].SetActive(false);
            }

            for (int i = 0; i < lstCloseUITemp.Count; i++)
            {
                lstCloseUITemp[i].SetActive(true);
            }

            lstOpenedUI.Clear();
            lstClosedUI.Clear();

            if(isShowHeroAni)
            {
                //恢复Heroli需要的东西
                HeroListPanel.GetInst().msgPanel.NotHeroUIAnimator();
                HeroListPanel.GetInst().msgPanel.ClickMsgBcakBtn();
                HeroListPanel.GetInst().msgPanel.InvokeHeroList();

                MainScenePanel.GetInst().BackFromHero();

                HeroBasicPanel.f_instance.isPlayAnimator = false;
                HeroListPanel.typePanelStr = string.Empty;
                HeroListPanel.GetInst().m_isTwoPanel = false;
                MainSceneLoader.temp1 = false;
                MainUIManager.f_instance.m_bMainScene = true;

                HeroListPanel.GetInst().DesAllModel(false);
            }
        }

        public void BeginSaveUIState()
        {
            if(lstOpenedUI.Count == 0)
            {
                lstOpenedUI.Add(new List<GameObject>());
                lstClosedUI.Add(new List<GameObject>());
            }
            else
            {
                // Copies the list, not the objects, so edits to the new top leave the frame below
                // unchanged.
                lstOpenedUI.Add(new List<GameObject>(lstOpenedUI[lstOpenedUI.Count - 1]));
                lstClosedUI.Add(new List<GameObject>(lstClosedUI[lstClosedUI.Count - 1]));
            }
        }

        public void ToLastUIState()
        {
            if (lstOpenedUI.Count == 0)
            {
                return;
            }
            List<GameObject> lstOpenNowUITemp = lstOpenedUI[lstOpenedUI.Count - 1];
            List<GameObject> lstCloseNowUITemp = lstClosedUI[lstClosedUI.Count - 1];

            List<GameObject> lstOpenLastUITemp;
            List<GameObject> lstCloseLastUITemp;
            // With a single frame, the state before it is treated as empty.
            if (lstOpenedUI.Count <= 1)
            {
                lstOpenLastUITemp = new List<GameObject>();
                lstCloseLastUITemp = new List<GameObject>();
            }
            else
            {
                lstOpenLastUITemp = lstOpenedUI[lstOpenedUI.Count - 2];
                lstCloseLastUITemp = lstClosedUI[lstClosedUI.Count - 2];
            }

            if(lstOpenNowUITemp.Equals(lstOpenLastUITemp) && lstCloseNowUITemp.Equals(lstCloseLastUITemp))
            {
                lstOpenedUI.RemoveAt(lstOpenedUI.Count - 1);
                lstClosedUI.RemoveAt(lstClosedUI.Count - 1);
                ToLastUIState();
                return;
            }

            // Objects that were open before but were closed since are shown again; closing A in
            // this frame removes it from the top opened list, so it lands here.
            for (int i = 0; i < lstOpenLastUITemp.Count; i++)
            {
                if(lstOpenNowUITemp.Contains(lstOpenLastUITemp[i]) == false)
                {
                    lstOpenLastUITemp[i].SetActive(true);
                }
            }
            // Objects that were closed before but were reopened since are hidden again.
            for (int i = 0; i < lstCloseLastUITemp.Count; i++)
            {
                if (lstCloseNowUITemp.Contains(lstCloseLastUITemp[i]) == false)
                {
                    lstCloseLastUITemp[i].SetActive(false);
                }
            }

            // Objects opened since the snapshot are hidden, e.g. {A} below and {A,B} on top hides
            // only B.
            for (int i = 0; i < lstOpenNowUITemp.Count; i++)
            {
                if (lstOpenLastUITemp.Contains(lstOpenNowUITemp[i]) == false)
                {
                    lstOpenNowUITemp[i].SetActive(false);
                }
            }
            // Objects closed since the snapshot are shown again.
            for (int i = 0; i < lstCloseNowUITemp.Count; i++)
            {
                if (lstCloseLastUITemp.Contains(lstCloseNowUITemp[i]) == false)
                {
                    lstCloseNowUITemp[i].SetActive(true);
                }
            }

            lstOpenedUI.RemoveAt(lstOpenedUI.Count - 1);
            lstClosedUI.RemoveAt(lstClosedUI.Count - 1);
        }

        public void RecordOpenedUI(GameObject obj)
        {
            if(lstClosedUI.Count <= 0 || lstOpenedUI.Count <= 0)
            {
                return;
            }

            // Both lists are indexed by lstOpenedUI.Count, which relies on their equal length.
            // Opening an object that was closed in this frame cancels that closing record instead
            // of adding an opening record, and an object is never added twice.
            if(lstClosedUI[lstOpenedUI.Count - 1].Contains(obj))
            {
                lstClosedUI[lstOpenedUI.Count - 1].Remove(obj);
            }
            else if(lstOpenedUI[lstOpenedUI.Count - 1].Contains(obj) == false)
            {
                lstOpenedUI[lstOpenedUI.Count - 1].Add(obj);
            }
        }
        public void RecordClosedUI(GameObject obj)
        {
            if (lstClosedUI.Count <= 0 || lstOpenedUI.Count <= 0)
            {
                return;
            }

            // Mirror of RecordOpenedUI: closing an object opened in this frame erases that opening
            // record.
            if (lstOpenedUI[lstOpenedUI.Count - 1].Contains(obj))
            {
                lstOpenedUI[lstOpenedUI.Count - 1].Remove(obj);
            }
            else if (lstClosedUI[lstOpenedUI.Count - 1].Contains(obj) == false)
            {
                lstClosedUI[lstOpenedUI.Count - 1].Add(obj);
            }
        }
    }
}
