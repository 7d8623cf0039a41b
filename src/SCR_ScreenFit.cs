using UnityEngine;

/// <summary>
/// Screen fitting of the UI: the UI is laid out for a 1136x640 reference screen and scaled to
/// match the screen's height, so a wider screen gives a wider UI.
/// </summary>
public class SCR_ScreenFit
{
    private static SCR_ScreenFit m_Inst;

    private Vector2 m_vecReferenceScreenSize = new Vector2(1136f, 640f);

    public static SCR_ScreenFit GetInst()
    {
        if (m_Inst == null)
        {
            m_Inst = new SCR_ScreenFit();
        }
        return m_Inst;
    }

    public Vector2 ReferenceScreenSize
    {
        get { return m_vecReferenceScreenSize; }
    }

    /// <summary>
    /// The screen in UI units: the reference height and the width that keeps the screen's aspect.
    /// </summary>
    public Vector2 ScreenSize
    {
        get
        {
            float height = m_vecReferenceScreenSize.y;
            if (Screen.height <= 0)
            {
                return m_vecReferenceScreenSize;
            }
            return new Vector2(Screen.width * height / Screen.height, height);
        }
    }
}
