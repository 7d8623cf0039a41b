// Stand-in for UniWebView (a web view plugin for Unity): there is no browser. The view keeps its url or
// HTML text and whether it is shown; Load/LoadHTMLString record what would be loaded and log it, Show marks it
// shown and calls the finish action at once (no transition to wait for).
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

    private string m_sLoadedUrl;
    private string m_sHtml;
    private bool m_bShown;

    /// What was last loaded: a url, or null after LoadHTMLString.
    public string currentUrl { get { return m_sLoadedUrl; } }

    /// The HTML text last given to LoadHTMLString, or null after Load.
    public string currentHTML { get { return m_sHtml; } }

    public bool isShown { get { return m_bShown; } }

    public void Load()
    {
        Load(url);
    }

    public void Load(string aUrl)
    {
        m_sLoadedUrl = aUrl;
        m_sHtml = null;
        Debug.Log("UniWebView: load " + aUrl);
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        m_sHtml = htmlString;
        m_sLoadedUrl = baseUrl;
        Debug.Log("UniWebView: load HTML text (" + (htmlString == null ? 0 : htmlString.Length) + " chars)");
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        m_bShown = true;
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        m_bShown = false;
        if (finishAction != null)
        {
            finishAction();
        }
    }
}
