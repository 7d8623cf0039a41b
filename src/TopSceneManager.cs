/*
 * Counts down ten seconds on screen, then activates the web view object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour
{
    public GameObject webview;
    public Text countDownText;
    private int countDown = 10;

    void Start()
    {
        InvokeRepeating("Show", 1f, 1f);
    }

    void Show()
    {
        // The first tick, at one second, shows 9. The tenth tick, at ten seconds, reaches 0 and
        // stops the repeating call.
        countDown--;
        countDownText.text = "Show web view in " + countDown + "s";
        if (countDown == 0)
        {
            webview.SetActive(true);
            CancelInvoke();
        }
    }
}
