/*
 * Opens a UniWebView showing either a file from the Android asset folder or inline HTML text,
 * without a transition animation.
 */
using UnityEngine;

public class LocalHTMLSceneManager : MonoBehaviour
{
    public string fileName;
    public string htmlText;

    public void LoadFromFile()
    {
        UniWebView webView = CreateWebView();
        // fileName is a path relative to the streaming assets folder.
        webView.url = UniWebViewHelper.streamingAssetURLForPath(fileName);
        webView.Load();
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void LoadFromText()
    {
        UniWebView webView = CreateWebView();
        webView.LoadHTMLString(htmlText, null);
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    UniWebView CreateWebView()
    {
        GameObject webViewGameObject = GameObject.Find("WebView");
        if (webViewGameObject == null)
        {
            webViewGameObject = new GameObject("WebView");
        }
        // Each call adds a new UniWebView component, reusing an existing object named WebView if
        // one is found.
        UniWebView webView = webViewGameObject.AddComponent<UniWebView>();
        webView.toolBarShow = true;
        return webView;
    }
}
