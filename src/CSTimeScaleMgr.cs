/*
 * Singleton that controls Time.timeScale with nested pause counting. Each pause call adds one to a
 * counter, sets the scale to 0 and pauses scene audio. An unpause call subtracts one, and only at
 * zero or below does it restore the last nonzero scale and resume audio. For example, two pauses
 * followed by one unpause leave the game paused.
 */
using Assets.Code.Sound;
using UnityEngine;

class CSTimeScaleMgr
{
    static CSTimeScaleMgr ms_instance;

    CSTimeScaleMgr()
    {

    }

    /// <summary>
    /// This is the scale to restore when unpausing; SetTimeScale keeps it up to date.
    /// </summary>
    private float m_fCurrentValue = 1f;

    public static CSTimeScaleMgr f_instance
    {
        get
        {
            if (ms_instance == null)
                ms_instance = new CSTimeScaleMgr();
            return ms_instance;
        }
    }

    private int m_iPauseCount = 0;

    public void IsPauseTime(bool Pause)
    {
        if (Pause)
        {
            m_iPauseCount++;

            Time.timeScale = 0f;
            CSAudioMgr.IsPauseSceneAudio(true);
        }
        else
        {
            m_iPauseCount--;

            //暂时关卡结束导致UI层销毁出现负数，添加这个判断
            if (m_iPauseCount <= 0)
            {
                m_iPauseCount = 0;

                Time.timeScale = this.m_fCurrentValue;
                CSAudioMgr.IsPauseSceneAudio(false);
            }
            
        }
    }

    public bool IsPauseState()
    {
        // This reads Time.timeScale directly, so a scale of 0 set any other way also counts as
        // paused, even though the pause counter did not change.
        if (Time.timeScale == 0)
        {
            return true;
        }

        return false;
    }

    public void SetTimeScale(float Value)
    {
        if (Value == 0)
        {
            Debug.LogError("设置值的大小慎用，暂停的时候用IsPauseTime接口");
        }

        Time.timeScale = Value;

        //每次时间缩放都要记录缩放的值，方便暂停解除暂停
        if (Value != 0)
        {
            // Zero is never stored here, so unpausing can never restore a stopped clock.
            m_fCurrentValue = Value;
        }
    }
}
