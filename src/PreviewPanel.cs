/*
 * Shows every hero sorted into four rarity lists (R, SR, SSR, UR) on a Unity panel. Awake stores
 * the static instance, connects the close button and sets localized headings. Start fills the
 * lists once and then hides the panel until ShowPanel is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PreviewPanel : MonoBehaviour {

    public Text Title;
    public Text Rtext;
    public Text SRtext;
    public Text SSRtext;
    public Text URtext;

    public Image closeBtn;

    public UGUIList RList;
    public UGUIList SRList;
    public UGUIList SSRList;
    public UGUIList URList;

    /// <summary>
    /// Set in Awake; GetInst returns null until a panel has awoken, and a later panel replaces the
    /// earlier one.
    /// </summary>
    static PreviewPanel Inst;

    public static PreviewPanel GetInst()
    {
        return Inst;
    }

    void Awake()
    {
        Inst = this;
        EventTriggerListener.Get(closeBtn.gameObject).onClick = OnCloseBtn;
        Title.text = ConfigData.GetStaticText("82011");
        Rtext.text = ConfigData.GetStaticText("82012")+"R";
        SRtext.text = ConfigData.GetStaticText("82012")+"SR";
        SSRtext.text = ConfigData.GetStaticText("82012")+"SSR";
        URtext.text = ConfigData.GetStaticText("82012")+"UR";
    }

    void Start()
    {
        SetData();

        // The panel is hidden only after SetData has added the list items.
        ClosePanel();
    }
	
    void SetData()
    {
        GameObject Items = null;
        ArrayList alist = HeroData.SortAllData();
        for (int i = 0; i < alist.Count; i++)
        {
            // Rarity 1 to 4 selects the R, SR, SSR or UR list; any other value skips the hero
            // through continue, so Items is not read for it.
            switch (((HeroInfo)alist[i]).iHeroRare)
            {
                case 1:
                    Items= RList.Append();
                    break;
                case 2:
                    Items = SRList.Append();
                    break;
                case 3:
                    Items = SSRList.Append();
                    break;
                case 4:
                    Items = URList.Append();
                    break;
                default:
                    continue;
            }

            PreviewHeroItem itemscript = Items.GetComponent<PreviewHeroItem>();
            itemscript.ThisHero = (HeroInfo)alist[i];
        }
       
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    void OnCloseBtn(GameObject go)
    {
         // The close button does not call ClosePanel; it asks the skip manager to return to the
         // previous UI state.
         Assets.Code.UI.Common.CSUISkipMgr.f_instance.ToLastUIState();
    }
}
