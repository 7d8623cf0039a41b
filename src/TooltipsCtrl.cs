/*
 * Singleton skill tooltip. Awake hands it to the hero list's skill panel and starts it hidden.
 * Update hides it whenever more than one touch is active, the Skill tab isn't selected, or the
 * skill panel is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipsCtrl : MonoBehaviour {

    private static TooltipsCtrl _inst;

    public Image Bg;
    public Text TitleText;
    public Text Explain2;
    public Text SkillDes;
    public Text Explain1;
    public static TooltipsCtrl GetInst()
    {
        
        return _inst;
    }

    void Awake()
    {
        _inst = this;

        HeroListPanel.GetInst().skillPanel.ToolTips = GetInst();

        gameObject.SetActive(false);
    } 

	// Update is called once per frame
	void Update () {

        //多点触控
        if (Input.touchCount > 1
            || !HeroListPanel.typePanelStr.Equals("Skill") 
            || !HeroListPanel.GetInst().skillPanel.gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
	}



}
