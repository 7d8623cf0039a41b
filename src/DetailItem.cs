/*
 * Holds the widgets of one detail entry; StarCtrl shows only the star whose 1-based position
 * equals starLv, so 0 or -1 hides them all.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailItem : MonoBehaviour
{

    public Image IconBg;
    public Image Icon;
    public GameObject Piece;
    public Text Name;
    public Text Format;
    public Image FrameTit;

    public GameObject HeroRect;
    public GameObject[] Star;

    public void StarCtrl(int starLv)
    {
        for (int i = 0; i < Star.Length; i++)
        {
            Star[i].gameObject.SetActive(((i + 1) == starLv));
        }
    }

}
