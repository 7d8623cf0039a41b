/*
 * Shows or hides every child of this persistent tools layer in a GM build. The toggle fires when
 * the middle mouse button, or two or more touches, are held for over three seconds. All children
 * start hidden. A long press toggles only once, and the input must be released before another hold
 * can toggle again.
 */
using UnityEngine;

namespace GameLogic.TestTools
{
    class SCR_TestTools : MonoBehaviour
    {
        /// <summary>
        /// These fields are static, so hold timing and visibility are shared by all instances and
        /// kept across scenes.
        /// </summary>
        static private float m_fBeagintime = 0;
        static private float m_fEndtime = 0;
        static private bool m_bIsCalculate = false;
        static private bool m_bIsShowTestTool;
        static private bool m_bIsSetEnd;

        #region 成员属性
        public static bool f_bIsShowTestTool
        {
            get { return m_bIsShowTestTool; }
        }
        #endregion

        void Awake()
        {
            // The tools layer is made once, in LoginScene (SCR_GameMain.CreateLoginUI), and kept for every later scene.
            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (ApplicationEntry.bGM)
            {
                if (Input.GetMouseButton(2) || Input.touchCount > 1)
                {
                    if (m_bIsSetEnd)
                    {
                        return;
                    }

                    // The start time is taken only on the first frame of a hold.
                    if (!m_bIsCalculate)
                    {
                        m_fBeagintime = Time.time;
                    }
                    m_bIsCalculate = true;
                    m_fEndtime = Time.time;

                    // Example: a hold that starts at Time.time 10.0 toggles on the first frame
                    // after 13.0.
                    if ((m_fEndtime - m_fBeagintime) > 3)
                    {
                        // Blocks further toggles until a release resets it below.
                        m_bIsSetEnd = true;
                        int index = gameObject.transform.childCount;
                        if (m_bIsShowTestTool)
                        {
                            m_bIsShowTestTool = false;
                        }
                        else
                        {
                            m_bIsShowTestTool = true;
                        }


                        for (int i = index - 1; i >= 0; i--)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(m_bIsShowTestTool);
                        }


                    }

                }
                else
                {
                    // Any frame without the input ends the hold and rearms the toggle.
                    m_bIsSetEnd = false;
                    m_bIsCalculate = false;
                }
            }
        }
    }
}
