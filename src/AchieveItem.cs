/*
 * Holds references to an achievement entry's UI images and texts, and shows or hides its highlight
 * image after resetting its tint to white.
 */
using GameLogic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;


public class AchieveItem : MonoBehaviour
{
    public Image IconBg;
    public Image Icon;
    public Text AddValue;
    public Text HaveNum;
    public Image LightEf;
    public Image DetailBtn;
    public Image NumBg;

    public void ShowLightEf(bool iShow)
    {
        LightEf.color = Color.white;
        LightEf.gameObject.SetActive(iShow);
    }

}
