/*
 * Drives the tactic-item collection panel. It reads every entry of the TacticItem_Common table,
 * splits the entries into unequipped and equipped lists sorted by CollectionFixSort, and derives
 * the 18-per-page count shown in the page label. Changing Type or PageIndex, or clicking a sort
 * button, reruns AssignItem 0.1 s later through Invoke. Open resets sort, type and page through
 * the backing fields and calls AssignItem at once. Each type keeps its own page number in
 * DicPageIndex, and clicking an item opens EquipRect in a mode chosen by whether the server holds
 * CltInfo.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CollectionPanel : MonoBehaviour
{
    public GameObject Panel;
    public ScrollRect Sv;
    public Image[] SortTypeBg;
    public Text[] SortTypeLb;
    public GameObject[] SortTypeArrow;
    public Image[] TypeBg;
    public Text[] TypeLb;

    public UGUIList HaveList;

    public CltEquipedRect EquipRect;

    public GameObject PreBtn;
    public GameObject NexBtn;
    public Text PageLb;
    public GameObject CloseBtn;


    /// <summary>
    /// Must be set before OnClick runs, since OnClick reads its iListID.
    /// </summary>
    public static ItemInfo CltInfo;//将点击攻略的数据
    private ItemData.SortType sortType;

    private int pageIndex = 1;
    private int PageIndex
    {
        get { return pageIndex; }
        set
        {
            pageIndex = value;
            PageLb.text = string.Format("{0}/{1}", value, AllPage);
            // Invoke finds AssignItem by its name string, so renaming that method breaks the
            // refresh without a compile error.
            Invoke("AssignItem", 0.1f);
        }
    }
    private int AllPage;


    private PanelTween panelTween;
    private PanelTween panelTween2;

    int type;
    public int Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            Invoke("AssignItem", 0.1f);
        }
    }


    Dictionary<int, GameObject> CltItems = new Dictionary<int, GameObject>();

    /// <summary>
    /// Page number per type for keys 0 to 5; a Type outside that range makes OnPageClick and
    /// AssignItem throw KeyNotFoundException.
    /// </summary>
    Dictionary<int, int> DicPageIndex = new Dictionary<int, int> { 
        { 0,1},{ 1,1}, {2,1},{3,1},{4,1},{5,1} 
    };

    private int count;
    private int index;

    private static CollectionPanel _inst;
    public static CollectionPanel GetInst()
    {
        return _inst;
    }
    void Awake()
    {
        panelTween = new PanelTween(Panel);
        panelTween2 = new PanelTween(Sv.gameObject);
    }

    void Start()
    {
        // Set in Start rather than Awake, so GetInst returns null until Start has run.
        _inst = this;

        BaseData.GetInst().SetBackBtnFun(CloseBtn);


    }
    void SetData()
    {
        EventCtrl();
    }





    void EventCtrl()
    {


    }



    void OnTypeClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
    }


    void OnSortClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        Invoke("AssignItem", 0.1f);
    }

    void OnPageClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);
        // The page stays within 1..AllPage, e.g. on page 3 of 3 Next leaves it at 3; the value is
        // stored for the type and then assigned to PageIndex to trigger a refresh.
        int index = DicPageIndex[Type];
        if (go == PreBtn && index > 1)
            index--;
        else if (go == NexBtn && index < AllPage)
            index++;
        DicPageIndex[Type] = index;
        PageIndex = index;
    }

    void OnCloseClick(GameObject go)
    {
    }

    void TypeCtrl(int index)
    {
        for (int i = 0; i < TypeBg.Length; i++)
        {
            // A_Ty_004 marks the selected type and A_Ty_003 the rest; index -1 selects none.
            TypeBg[i].sprite = i == index ? GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Ty_004") : GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Ty_003");
        }
    }

    /// <summary>
    /// Same scheme as TypeCtrl, with A_Ty_033 and an arrow for the chosen sort; Open passes -1 so
    /// no sort button looks selected.
    /// </summary>
    void SortTypeCtrl(int index)
    {
        for (int i = 0; i < SortTypeBg.Length; i++)
        {
            if (i == index)
            {
                SortTypeBg[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Ty_033");
                SortTypeArrow[i].gameObject.SetActive(true);
            }
            else
            {
                SortTypeBg[i].sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Ty_034");
                SortTypeArrow[i].gameObject.SetActive(false);
            }
        }
    }

    void AssignItem()
    {
        count = 0;
        index = 0;
        ClearItem();
        // false gives items with no equipping hero, true gives items equipped by a hero.
        ArrayList hasList = GetCltData(sortType, false);
        ArrayList notHasList = GetCltData(sortType, true);
        count = hasList.Count + notHasList.Count;
        // Pages of 18, rounded up, with a minimum of 1: 37 items give 2 + 1 = 3 pages, 36 give 2,
        // and 0 to 17 give 1.
        AllPage = ((count >= 18) ? (count / 18 + ((count % 18 == 0) ? 0 : 1)) : 1);
        PageLb.text = string.Format("{0}/{1}", DicPageIndex[Type], AllPage);
        HaveList.ShowOrHide(true);
    }

    void OnClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19);

        int type;

        // Mode 1 for an item the server doesn't hold, 0 for one it does; the int is cast to
        // CltEquipedRect.Type.
        if (ItemData.IsHaveInServer(CltInfo.iListID, ItemData.ItemType.All) == false)
            type = 1;
        else
            type = 0;

        CltEquipedRect.openType = (CltEquipedRect.Type)type;
        EquipRect.Open();
    }

    void ClearItem()
    {
        // Treats Count as a key range, so keys must run from 0 to Count-1 without gaps or a lookup
        // throws.
        for (int i = 0; i < CltItems.Count; i++)
            CltItems[i].gameObject.SetActive(false);
    }

    public ArrayList GetCltData(ItemData.SortType sortType, bool isEquiped)
    {
        // Loads the table once and caches it on ItemData for later calls.
        if (ItemData.TacticItem == null)
            ItemData.TacticItem = ConfigData.GetValue("TacticItem_Common");    //锦囊表

        ArrayList list = new ArrayList();
        foreach (var item in ItemData.TacticItem.m_Data)
        {
            int iListID = int.Parse(item.Key);

            // Server record for held items, local config record otherwise.
            ItemInfo info = ItemData.IsHaveInServer(iListID, ItemData.ItemType.All) ? ItemData.GetItemInfo(iListID) : ItemData.GetLocalItemInfo(iListID);

            if ((isEquiped && info.iEquipedHero != 0) || (!isEquiped && info.iEquipedHero == 0))
                list.Add(info);
        }
        // isCollection false ranks higher quality first; quality leads with the key breaking ties
        // only for the Id sort, and for every other sort the chosen key decides alone.
        list.Sort(new CollectionFixSort(sortType, isCollection: false, isCareQuality: (sortType == ItemData.SortType.Id) ? true : false));
        return list;

    }


    public void Open()
    {
        gameObject.SetActive(true);
        SetData();
        sortType = ItemData.SortType.Id;
        SortTypeCtrl(-1);
        TypeCtrl(0);
        // Backing fields are set directly so the setters don't queue a delayed refresh on top of
        // the immediate AssignItem call.
        pageIndex = 1;
        type = 0;
        AssignItem();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (MainScenePanel.GetInst() != null)
        {
            MainScenePanel.GetInst().SetResouceDepth(0);
        }
        EquipRect.Close();

    }

}

/// <summary>
/// Orders ItemInfo objects for ArrayList.Sort, first by quality and then by the chosen sort key.
/// </summary>
public class CollectionFixSort : System.Collections.IComparer
{
    public ItemData.SortType sk;
    public bool isCollection;
    public bool isCareQuality;

    /// <summary>
    /// Hold the pair from the most recent Compare call.
    /// </summary>
    public ItemInfo infoX;
    public ItemInfo infoY;

    public CollectionFixSort(ItemData.SortType send, bool isCollection = true, bool isCareQuality = true)
    {
        sk = send;
        this.isCollection = isCollection;
        this.isCareQuality = isCareQuality;
    }


    //        将一个对象与另一个对象进行比较
    //返回值：小于零 x小于y，
    //	等于零x等于y，
    //	大于零 x大于y
    public int Compare(System.Object x, System.Object y)
    {
        //默认规则是按算法升序排列
        infoX = (ItemInfo)x;
        infoY = (ItemInfo)y;

        int r = -2;

        // isCollection true sorts quality ascending; false sorts it descending.
        if (isCollection)
            r = infoX.iQuality.CompareTo(infoY.iQuality);
        else
            r = infoY.iQuality.CompareTo(infoX.iQuality);//结果反排，低级品质的排在前面

        // With isCareQuality false, any matched key below overwrites the quality result, so
        // quality only decides for unmatched sort types.
        if ((isCareQuality && r == 0) || isCareQuality==false)
        {
            if (sk == ItemData.SortType.Id)
                r = infoX.iListID.CompareTo(infoY.iListID);
            if (sk == ItemData.SortType.Price)
            {
                // Keys other than Id sort descending, with ascending id on ties, e.g. prices 100
                // and 50 give -(1) = -1, so the 100 item comes first.
                r = -infoX.iPrice.CompareTo(infoY.iPrice);
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.HaveNum)
            {
                r = -infoX.iHaveNum.CompareTo(infoY.iHaveNum);
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Exp)
            {
                r = -infoX.iExp.CompareTo(infoY.iExp);
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }

            if (sk == ItemData.SortType.Attack)
            {
                r = -infoX.fAttack.CompareTo(infoY.fAttack); //按攻击力降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Hp)
            {
                r = -infoX.iHp.CompareTo(infoY.iHp); //按生命降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Force)
            {
                r = -infoX.fForce.CompareTo(infoY.fForce); //按武力降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Resourcefulness)
            {
                r = -infoX.fResourcefulness.CompareTo(infoY.fResourcefulness); //按智力降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.RuleWorld)
            {
                r = -infoX.fRuleWorld.CompareTo(infoY.fRuleWorld); //按统帅降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Polity)
            {
                r = -infoX.fPolity.CompareTo(infoY.fPolity); //按政治降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Charm)
            {
                r = -infoX.fCharm.CompareTo(infoY.fCharm); //按亲和降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
            if (sk == ItemData.SortType.Star)
            {
                r = -infoX.iTacticsStar.CompareTo(infoY.iTacticsStar); //按武将星级降序排列
                if (r == 0) r = infoX.iListID.CompareTo(infoY.iListID);
            }
        }
        return r;
    }


}
