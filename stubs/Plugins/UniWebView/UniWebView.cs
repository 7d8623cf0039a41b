// Stand-in for UniWebView (a web view plugin for Unity): there is no browser. Load and LoadHTMLString log
// what would be loaded; Show calls its finish action at once (no transition to wait for).
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge
{
    None = 0,
    Top,
    Left,
    Bottom,
    Right,
}

public class UniWebView : MonoBehaviour
{
    public string url;
    public bool toolBarShow;

    public void Load()
    {
        Debug.Log("UniWebView: load " + url);
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        Debug.Log("UniWebView: load HTML text (" + (htmlString == null ? 0 : htmlString.Length) + " chars)");
    }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        if (finishAction != null)
        {
            finishAction();
        }
    }
}
