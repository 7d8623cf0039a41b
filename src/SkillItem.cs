/*
 * Holds one skill row's icon, texts and buttons. Reset blanks the icon, name and price and sets
 * the level to Lv.1. WaitingToClose hides the effect object 0.8 s later and restarts that timer on
 * each call.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic.Load;
using GameLogic;

public class SkillItem : MonoBehaviour
{
    public Image IconBg;
    public Image Icon;
    public Image Lock;
    public Text Name;
    public Text Level;
    public Text Price;//跳转栏目中为简介，技能栏为 铜钱+声望 消耗
    public Text Info;
    public GameObject AddBtn;
    public GameObject Rect1;
    public GameObject Rect2;
    public SkillBaseInfo skillInfo;
    public GameObject EffectUI;
    void Awake()
    {
        // The effect starts hidden when one is assigned.
        if (EffectUI != null)
        {
            EffectUI.gameObject.SetActive(false);
        }
    }
    public void Reset()
    {
        Icon.sprite = CSLoadAtlas.f_instance.LoadSprite(string.Empty);
        Name.text = string.Empty;
        Level.text = "Lv.1";
        Price.text = string.Empty;
    }
    public void WaitingToClose()
    {
        CancelInvoke("CloseUIEffect");
        Invoke("CloseUIEffect", 0.8f);
    }
    private void CloseUIEffect()
    {
        EffectUI.gameObject.SetActive(false);
    }
}
