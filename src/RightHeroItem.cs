/*
 * Shows the fragment status of the hero selected in HeroBasicPanel (HeroBasicPanel.ClickedOne) and
 * lets the player act on it. Open and OnEnable run the same refresh steps: fill icon, name,
 * progress and count from item data, set the sprite and text of the acquire link, show the one
 * Rects entry matching the hero type, then apply the lock guide. The two buttons hand ClickedOne
 * back to HeroBasicPanel. The static instance is whichever component last ran Awake.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using GameLogic.Load;
using UnityEngine.UI;

public class RightHeroItem : MonoBehaviour
{
    public GameObject[] Rects;
    public Image ItemBg, ItemIcon;
    public Text fragTit;
    public Text fragCount;
    public Slider fragProgress;
    public GameObject GetBtn;
    public Button NotGetClick;


    

    public Button LinkBtn;
    public Image AcquireLinkParent;
    public Text AcquireLink;

    static RightHeroItem inst;

    public static RightHeroItem GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        // GetBtn is held as a GameObject, so its Button component is looked up before the listener
        // is attached.
        Button bt = GetBtn.GetComponent<Button>();
        bt.onClick.AddListener(DoGetClick);

        Button btnotget = NotGetClick.GetComponent<Button>();
        btnotget.onClick.AddListener(DoNotGetClick);



    }

    void DoGetClick()
    {
        HeroBasicPanel.f_instance.OnGetClick(HeroBasicPanel.ClickedOne);

        // These recruit flags are set after OnGetClick has already run with the selected hero.
        BaseData.m_RecruitType = 2;
        BaseData.m_bRecruitState = false;
    }

    void DoNotGetClick()
    {
        // UI state is saved before NotGetItemClick is forwarded.
        CSUISkipMgr.f_instance.BeginSaveUIState();
        HeroBasicPanel.f_instance.NotGetItemClick(HeroBasicPanel.ClickedOne);
    }




	public void NotGetHeroItem(HeroItem heroItem)
    {

        ItemInfo _mofinifo = ItemData.GetItemInfo(heroItem.info.iComposeId);
        ItemInfo _staticifno = ItemData.GetLocalItemInfo(heroItem.info.iComposeId);
        // With no owned item record, the owned count is treated as zero.
        int haveNum = _mofinifo == null ? 0 : _mofinifo.iHaveNum;
        // Example: 10 owned against iComposeNum 10 gives true, so GetBtn is shown and NotGetClick
        // hidden; 9 gives the reverse.
        bool isEnough = haveNum >= heroItem.info.iComposeNum;


        //设置ICON
        ItemBg.sprite = CSLoadAtlas.f_instance.LoadSprite(_staticifno.sIconBg);
        ItemBg.gameObject.SetActive(true);
        ItemIcon.gameObject.SetActive(true);
        ItemIcon.sprite = CSLoadAtlas.f_instance.LoadSprite(_staticifno.sIcon);
		fragTit.text = _staticifno.sDisplayName;
        // Fraction of fragments collected, e.g. 3 owned of 10 needed gives 0.3 and the text
        // "3/10".
        fragProgress.value = haveNum * 1.0f / heroItem.info.iComposeNum;
        fragCount.text = string.Format("{0}/{1}", haveNum, heroItem.info.iComposeNum);

        //设置碎片按钮
        GetBtn.gameObject.SetActive( isEnough );

        // Only the item whose iListID is 1022 skips the guide highlight; for every other item, the
        // guide follows isEnough.
        if (heroItem.info.iListID != 1022)
        {
            SCR_GuideUIEffect.ShowGuide(GetBtn.gameObject, isEnough, false, GuideType.eGT_Normal);
        }

        NotGetClick.gameObject.SetActive(!isEnough);






    }

    public void LinkHeroItem(HeroItem heroItem)
    {
        // A lock state of 0 or below selects the first sprite path; any positive state selects the
        // second.
        AcquireLinkParent.sprite = Lock.CheckLockState(TabEnum.LockHeroPanel) <= 0 ? CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01_bukeyong") : CSLoadAtlas.f_instance.LoadSprite("common/tongyonganniu01");

        AcquireLink.text = ConfigData.GetStaticText("80102");
    }

    //设置显示X个rect,其他的隐藏.
    public void RectCtrl(int index)
    {
        for (int i = 0; i < Rects.Length; i++)
        {
            // Exactly one entry stays active; an index outside the array hides all of them.
            Rects[i].gameObject.SetActive(i == index);
        }
    }

    
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void Open()
    {

        gameObject.SetActive(true);
        HeroItem heroItem = HeroBasicPanel.ClickedOne;
        NotGetHeroItem(heroItem);
        LinkHeroItem(heroItem);
        // The heroType enum value is the index into Rects.
        RectCtrl((int)heroItem.heroType);
        CheckGuide();
    }

    void OnEnable()
    {
        // Refreshes only when a hero has been selected.
        if (HeroBasicPanel.ClickedOne != null && gameObject.activeInHierarchy)
        {
            HeroItem heroItem = HeroBasicPanel.ClickedOne;
            NotGetHeroItem(heroItem);
            LinkHeroItem(heroItem);
            RectCtrl((int)heroItem.heroType);
            CheckGuide();
        }
    }

    public void CheckGuide()
    {
        if (GetBtn != null)
            Lock.CheckLock(TabEnum.LockHeroPanel_IsEnouth, GetBtn, Vector3.zero);
    }
}
