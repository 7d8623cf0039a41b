/*
 * Plays timed floating labels through coroutines on the one SCR_TextEffect instance, which callers
 * reach via f_instance. Each call builds a UI Text under the parent, moves it up over FLOAT_TIME
 * seconds, destroys it and then invokes the callback with the given parameter. The coroutines
 * belong to this component, so destroying it stops running labels before their callbacks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字颜色
/// </summary>
public enum ETextColor
{
    e_Red,
    e_green,
    e_Blue,
    e_Yellow,
    e_orange,
    e_Brown,
}

/// <summary>
/// Floating text (attribute and power changes): after the delay a text appears at pos under the
/// parent, rises for FLOAT_TIME seconds and is destroyed; then the callback gets its parameter.
/// </summary>
public class SCR_TextEffect : MonoBehaviour
{
    public delegate void TextEffectCallback(object param);

    private const float FLOAT_TIME = 1.0f;
    private const float FLOAT_HEIGHT = 60f;
    private const int FONT_SIZE = 26;

    public static SCR_TextEffect f_instance;

    void Awake()
    {
        f_instance = this;
    }

    void OnDestroy()
    {
        if (f_instance == this)
        {
            f_instance = null;
        }
    }

    public void ShowTextEffect(string sText, Vector3 pos, GameObject parent, ETextColor eColor, float fDelay = 0f,
        TextEffectCallback callback = null, object param = null)
    {
        StartCoroutine(PlayTextEffect(sText, pos, parent, eColor, fDelay, callback, param));
    }

    IEnumerator PlayTextEffect(string sText, Vector3 pos, GameObject parent, ETextColor eColor, float fDelay,
        TextEffectCallback callback, object param)
    {
        if (fDelay > 0f)
        {
            yield return new WaitForSeconds(fDelay);
        }
        // The parent may have been destroyed while waiting; the callback still runs.
        if (parent != null && !string.IsNullOrEmpty(sText))
        {
            GameObject go = new GameObject("TextEffect");
            Transform trans = go.transform;
            trans.SetParent(parent.transform);
            trans.localScale = Vector3.one;
            trans.localPosition = pos;
            Text text = go.AddComponent<Text>();
            text.text = sText;
            text.fontSize = FONT_SIZE;
            text.color = GetColor(eColor);

            float fTime = 0f;
            // go != null uses Unity's destroyed-object test: destroying the parent also destroys
            // the label and ends the loop early.
            while (fTime < FLOAT_TIME && go != null)
            {
                fTime += Time.deltaTime;
                // Clamp01 caps the rise at FLOAT_HEIGHT when the last frame overshoots: at fTime
                // 0.5 the label is 30 up, and at 1.02 it is exactly 60.
                trans.localPosition = pos + new Vector3(0f, FLOAT_HEIGHT * Mathf.Clamp01(fTime / FLOAT_TIME), 0f);
                yield return null;
            }
            if (go != null)
            {
                Destroy(go);
            }
        }
        // Runs even when no label was shown because the text was empty or the parent was gone.
        if (callback != null)
        {
            callback(param);
        }
    }

    static Color GetColor(ETextColor eColor)
    {
        switch (eColor)
        {
            case ETextColor.e_Red:
                return new Color(1f, 0.2f, 0.2f);
            case ETextColor.e_green:
                return new Color(0.3f, 1f, 0.3f);
            case ETextColor.e_Blue:
                return new Color(0.3f, 0.7f, 1f);
            case ETextColor.e_Yellow:
                return new Color(1f, 0.9f, 0.2f);
            case ETextColor.e_orange:
                return new Color(1f, 0.6f, 0.1f);
            case ETextColor.e_Brown:
                return new Color(0.6f, 0.4f, 0.2f);
        }
        // Values outside the enum fall back to white.
        return Color.white;
    }
}
