/*
 * Counts the fight time down once per second from SceneInit's fight length, shows it as minutes
 * and seconds, and reports total and remaining seconds to TriggerManager after each step. The
 * countdown halts while b_IsPause or NewHand.bPause is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneTime : MonoBehaviour {

    public static bool b_IsPause = false;

    public Text UI_label;

    private int i_SceneTime;
    private int i_CurSceneTime;

    public int uCurTime
    {
        get { return i_CurSceneTime; }
    }

    public float f_AddTime;

    static SceneTime m_Inst;
	
	public static SceneTime GetInst()
	{
		return m_Inst;
	}
	void OnDestroy()
	{
		m_Inst = null;
	}
	// Use this for initialization
	void Awake () {
		m_Inst = this;
	}

    void Start()
    {
        StartInit();
    }

    public void StartInit()
    {
        i_SceneTime = SceneInit.GetInst().GetFightTimes();
        i_CurSceneTime = i_SceneTime;

		UI_label.text = timeLabel(i_CurSceneTime);
        b_IsPause = false;
        f_AddTime = 0;

        TriggerManager.GetInst().HandleSceneTime(i_SceneTime, i_CurSceneTime);
    }
	
	// Update is called once per frame
	void Update () {
        if (!b_IsPause && !NewHand.bPause)
        {
            f_AddTime += Time.deltaTime; 

            if (f_AddTime >= 1.0f)
            {
                UI_label.text = timeLabel(i_CurSceneTime -= 1);
                TriggerManager.GetInst().HandleSceneTime(i_SceneTime, i_CurSceneTime);
                // Reset to zero instead of reduced by one second, so any time past the full second
                // is dropped.
                f_AddTime = 0;
                if (i_CurSceneTime == 0)
                {

                   
                    // On reaching zero the component removes itself before the scene's time-over
                    // handler runs.
                    Destroy(this);
                    SceneInit.GetInst().FightTimeOver();
                }
            }
        }
	}

    private string timeLabel(int i)
    {
        int m = i / 60;
        int n = i % 60;
        if (n < 10)
        {
            // Minutes always get one leading zero and seconds are padded to two digits, e.g. 75
            // gives 01:15.
            return string.Format("0{0}:0{1}", m, n);
        }
        else
        {
            return string.Format("0{0}:{1}", m, n);
        }
    }
}
