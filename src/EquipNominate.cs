/*
 * Shows the nomination entry. Clicking the post item switches the hero list to its Subor panel
 * when the clicked hero's quality meets HeroPostPanel.LimitQuality. Otherwise it shows a message
 * naming the required quality.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class EquipNominate : MonoBehaviour {
    public GameObject PostItem;
    public Text Des;
    public Text ItemLb;

	// Use this for initialization
	void Start () {
	    EventTriggerListener.Get(PostItem).onClick = OnPostItemClick;
        ItemLb.text = ConfigData.GetStaticText("40156");
	}

    void OnPostItemClick(GameObject go)
    {
        if (HeroBasicPanel.ClickedOne.info.iQuality >= HeroPostPanel.LimitQuality)
        {
            AudioHelper.GetInst().PlayEffect((int)AUDIO_VALUE.AUDIO_VALUE_BTN_CLICK);
            HeroListPanel.GetInst().panelType = HeroListPanel.PanelType.Subor;
        }
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText("40157"), 
                HeroPostPanel.LimitQuality), null, 1, 100, null, string.Empty, string.Empty,
                true, "white", 30);
        }
    }

    void SetData()
    {
        Des.color=Color.white;
        // fProportion is a fraction shown as a percent, e.g. 0.25 shows as 25%; argument {1} is
        // the label and {0} the percent.
        Des.text=string.Format("<color=#5e2e1b>{1}</color><color=#931e1e>{0}%</color><color=#5e2e1b>转化</color>",
             HeroBasicPanel.ClickedOne.info.AdvanceInfo.fProportion * 100f,
             ConfigData.GetStaticText("40158"));
    }
	public void Open()
    {
		this.gameObject.SetActive(true);
        SetData();
	}

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
