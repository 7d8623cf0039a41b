/*
 * A repeating timer: each OnFixedUpdate subtracts Time.fixedDeltaTime and, at zero or below, calls
 * the callback and restarts; with 1.0 s and 0.02 s steps it fires every 50 calls.
 */
namespace Assets.Code.Tool.Tick
{
    public class CSTick
    {
        public delegate void TickCallBack();

        TickCallBack m_TickCallBack;
        float m_fTickTime;
        float m_fCurTickTime;

        public CSTick(TickCallBack tickCallBack, float fTickTime)
        {
            m_TickCallBack = tickCallBack;
            m_fTickTime = fTickTime;
            m_fCurTickTime = fTickTime;
        }

        public void OnFixedUpdate()
        {
            m_fCurTickTime -= UnityEngine.Time.fixedDeltaTime;
            if (m_fCurTickTime <= 0)
            {
                m_TickCallBack();
                m_fCurTickTime = m_fTickTime;
            }
        }
    }
}
