using UnityEngine;

/// <summary>
/// 特效粒子控制: plays, pauses and restarts every particle system under the effect, and lets
/// the effect run on unscaled time while the battle's time is paused for a skill close-up.
/// </summary>
public class ParticleEffect : MonoBehaviour
{
    private ParticleSystem[] m_arrParticle;

    //不受时间缩放影响
    private bool m_bUnscaled;

    private ParticleSystem[] Particles
    {
        get
        {
            if (m_arrParticle == null)
            {
                m_arrParticle = GetComponentsInChildren<ParticleSystem>(true);
            }
            return m_arrParticle;
        }
    }

    void Update()
    {
        // Scaled particles stop on their own when the time scale is 0; unscaled ones are stepped
        // by hand with the real frame time.
        if (!m_bUnscaled || Time.timeScale > 0f)
        {
            return;
        }
        ParticleSystem[] arr = Particles;
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].Simulate(Time.unscaledDeltaTime, false, false);
        }
    }

    /// <summary>
    /// 继续播放
    /// </summary>
    public void PlayEffect()
    {
        ParticleSystem[] arr = Particles;
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].Play(false);
        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void PauseEffect()
    {
        ParticleSystem[] arr = Particles;
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].Pause(false);
        }
    }

    /// <summary>
    /// 从头播放
    /// </summary>
    public void RePlayEffect()
    {
        ParticleSystem[] arr = Particles;
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].Stop(false);
            arr[i].Clear(false);
            arr[i].Play(false);
        }
    }

    /// <summary>
    /// 随时间缩放: the effect follows the game's time scale again
    /// </summary>
    public void PauseInScale()
    {
        m_bUnscaled = false;
    }

    /// <summary>
    /// 不随时间缩放: the effect keeps playing while the game's time is paused
    /// </summary>
    public void UnPauseInScale()
    {
        m_bUnscaled = true;
    }
}
