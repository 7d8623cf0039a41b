using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Black shade over the screen when going back to the main interface or the login scene: it fades
/// in, the scene is then loaded (LoadingScene.loadingScene), and LoadingScene fades it out when the
/// load is done. The shade lives on its own object that survives scene changes.
/// </summary>
public class SCR_MainInterfaceShade : MonoBehaviour
{
    private static SCR_MainInterfaceShade m_Instance;
    public static SCR_MainInterfaceShade f_instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("SCR_MainInterfaceShade");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<SCR_MainInterfaceShade>();
            }
            return m_Instance;
        }
    }

    private Image m_imgShade;
    private Coroutine m_Fade;

    void Awake()
    {
        m_Instance = this;
        m_imgShade = gameObject.AddComponent<Image>();
        m_imgShade.color = new Color(0f, 0f, 0f, 0f);
        m_imgShade.enabled = false;
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    /// <summary>
    /// Fades the shade in (bShow) or out over fTime seconds. A completed fade-in starts the load of
    /// the scene LoadingScene is waiting for.
    /// </summary>
    public void IsShowShade(bool bShow, float fTime)
    {
        if (m_Fade != null)
        {
            StopCoroutine(m_Fade);
        }
        m_Fade = StartCoroutine(Fade(bShow, fTime));
    }

    IEnumerator Fade(bool bShow, float fTime)
    {
        m_imgShade.enabled = true;
        float fFrom = m_imgShade.color.a;
        float fTo = bShow ? 1f : 0f;
        float fElapsed = 0f;
        while (fElapsed < fTime)
        {
            fElapsed += Time.deltaTime;
            SetAlpha(Mathf.Lerp(fFrom, fTo, Mathf.Clamp01(fElapsed / fTime)));
            yield return null;
        }
        SetAlpha(fTo);
        m_Fade = null;
        if (bShow)
        {
            // the loading panel waits for its target to reach 1 before it switches scenes: nothing
            // is left to load behind the shade
            LoadingScene.loadingScene();
            LoadingScene.m_fProgressTar = 1f;
        }
        else
        {
            m_imgShade.enabled = false;
        }
    }

    void SetAlpha(float fAlpha)
    {
        Color color = m_imgShade.color;
        color.a = fAlpha;
        m_imgShade.color = color;
    }

    /// <summary>
    /// After the first battle show the main interface opens on the heroes' run: the shade goes and
    /// the run animation plays (its end event, MainUIAnimationCallBack.HeroRunEnd, shows the UI).
    /// </summary>
    public void FristLoginHeroRun()
    {
        IsShowShade(false, 0.5f);
        if (MainHeroListScene.f_instance != null && MainHeroListScene.f_instance.m_zsAnimation != null)
        {
            MainHeroListScene.f_instance.m_zsAnimation.enabled = true;
            MainHeroListScene.f_instance.m_zsAnimation.Play();
        }
    }
}
