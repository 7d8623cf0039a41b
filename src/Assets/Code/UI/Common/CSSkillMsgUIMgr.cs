/*
 * Shows short skill messages as a stack of at most four animated UI objects, held by a singleton
 * that is created on first use. Each call removes and destroys the oldest message when four
 * already exist. It then spawns a new prefab under the given parent and plays its animation from
 * the start. Older messages still in the first 55% of that animation are pushed ahead to the 55%
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Code.Load;


namespace Assets.Code.UI.Common
{
    class CSSkillMsgUIMgr
    {
        private CSSkillMsgUIMgr()
        {
        }

        private static CSSkillMsgUIMgr ms_instance;
        public static CSSkillMsgUIMgr f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSSkillMsgUIMgr();
                }
                return ms_instance;
            }
        }

        /// <summary>
        /// Oldest message first; SetSkillMsgUI keeps the count at four or fewer.
        /// </summary>
        private List<GameObject> m_lstSkillMsgUI = new List<GameObject>();

        public void SetSkillMsgUI(GameObject parent, string sMsg)
        {
            // At four entries the one at index 0 is dropped, so after the Add below the count is
            // four again.
            if (m_lstSkillMsgUI.Count >= 4)
            {
                GameObject obj = m_lstSkillMsgUI[0];
                m_lstSkillMsgUI.Remove(obj);
                Object.Destroy(obj);
            }

            GameObject newObj = CSPrefabMgr.f_instance.CreateUIGameObject("SkillMsgUI",Vector2.zero, parent.transform);
            newObj.GetComponent<Animator>().Play("SkillMsgUI", -1, 0);

            Text[] texts = newObj.GetComponentsInChildren<Text>();
            texts[0].text = sMsg;
            Debug.Log(sMsg);
            for (int i = 0; i < m_lstSkillMsgUI.Count; i++)
            {
                // Destroyed entries compare equal to null in Unity and are skipped.
                if (m_lstSkillMsgUI[i] == null)
                {
                    continue;
                }

                Animator ator = m_lstSkillMsgUI[i].GetComponent<Animator>();
                if (ator.GetCurrentAnimatorStateInfo(0).IsName("SkillMsgUI"))
                {
                    if (ator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.55)
                    {
                        ator.Play("SkillMsgUI", -1, 0.55f);
                    }
                }
            }
            m_lstSkillMsgUI.Add(newObj);
        }
    }
}
