using UnityEngine;

/// <summary>
/// Opening tween of a panel: while the panel is shown its scale grows from 0.9 to its own scale
/// over 0.15 s. StopTween ends it at once and leaves the panel at its own scale.
/// </summary>
public class PanelTween
{
    private const float TWEEN_TIME = 0.15f;
    private const float START_SCALE = 0.9f;

    private Transform m_Transform;
    private Vector3 m_vecScale;
    private PanelTweenPlayer m_Player;

    public PanelTween(GameObject panel)
    {
        m_Transform = panel.transform;
        m_vecScale = m_Transform.localScale;
        m_Player = panel.GetComponent<PanelTweenPlayer>();
        if (m_Player == null)
        {
            m_Player = panel.AddComponent<PanelTweenPlayer>();
        }
        m_Player.Init(m_vecScale, START_SCALE, TWEEN_TIME);
    }

    public void StopTween()
    {
        if (m_Player != null)
        {
            m_Player.Stop();
        }
        if (m_Transform != null)
        {
            m_Transform.localScale = m_vecScale;
        }
    }
}

/// <summary>
/// Plays PanelTween's scale-in each time the panel is enabled.
/// </summary>
public class PanelTweenPlayer : MonoBehaviour
{
    private Vector3 m_vecScale = Vector3.one;
    private float m_fStartScale = 1f;
    private float m_fTime;
    private float m_fElapsed;
    private bool m_bPlaying;

    public void Init(Vector3 vecScale, float fStartScale, float fTime)
    {
        m_vecScale = vecScale;
        m_fStartScale = fStartScale;
        m_fTime = fTime;
    }

    void OnEnable()
    {
        if (m_fTime <= 0f)
        {
            return;
        }
        m_fElapsed = 0f;
        m_bPlaying = true;
        transform.localScale = m_vecScale * m_fStartScale;
    }

    void Update()
    {
        if (!m_bPlaying)
        {
            return;
        }
        m_fElapsed += Time.deltaTime;
        float t = Mathf.Clamp01(m_fElapsed / m_fTime);
        transform.localScale = m_vecScale * Mathf.Lerp(m_fStartScale, 1f, t);
        if (t >= 1f)
        {
            m_bPlaying = false;
        }
    }

    public void Stop()
    {
        m_bPlaying = false;
        transform.localScale = m_vecScale;
    }
}
