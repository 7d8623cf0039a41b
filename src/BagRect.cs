/*
 * Drives the bag screen's item list: opening it checks a system lock, shows the bag panel, selects
 * the first tab and fills the list with owned items of that tab's item types. Choosing a tab
 * through TypeTag rebuilds the list and binds the panel's intro section to the first entry, while
 * clicking an entry binds the intro to that entry instead. The selected item info is also kept in
 * the static clickInfo. m_HaveItem, set while the list is filled, decides whether ShowFirstItem
 * shows the intro or hides it, and which of the two is recorded with the UI navigation manager.
 */
using System;
using System.Collections.Generic;
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.UI.Common;


public class BagRect : MonoBehaviour
{
    public UGUIList List;
    public GameObject CloseBtn;
    public GameObject[] Type;
    public Text[] TypeTxtArr;

    Transform _transform;
    private float _OrgPosZ;

    /// <summary>
    /// Static so the current selection can be read without an instance; each place in this class
    /// that changes the intro's item writes it in the same statement.
    /// </summary>
    public static ItemInfo clickInfo;

    /// <summary>
    /// True once any loaded item type has an owned entry; reset at the start of every list rebuild.
    /// </summary>
    bool m_HaveItem = false;

    /// <summary>
    /// Singleton set in Awake; GetInst returns null before that runs.
    /// </summary>
    static BagRect _inst;

    public static BagRect GetInst()
    {
        return _inst;
    }

    int typeTag;

    public int TypeTag
    {
        get { return typeTag; }
        // The rebuild happens only when the value changes, so clicking the active tab again does
        // nothing; Open writes typeTag directly and rebuilds itself, so reopening on tab 0 still
        // refreshes.
        set
        {
            if (typeTag != value)
            {
                typeTag = value;
                AssignItem();
                ShowFirstItem();
            }
        }

    }


    void Awake()
    {
        _inst = this;
        // Hidden right after registering, so the panel stays closed until Open activates it
        // through Show.
        gameObject.SetActive(false);
        TypeTxtArr[0].text = ConfigData.GetStaticText("40000");
        TypeTxtArr[1].text = ConfigData.GetStaticText("80228");
        TypeTxtArr[2].text = ConfigData.GetStaticText("11003");
    }

    void Start()
    {
        EventTriggerListener.Get(CloseBtn).onClick = OnCloseClick;

        for (int i = 0; i < Type.Length; i++)
        {
            // Each tab button carries its own index as the listener parameter, which OnTypeCtrl
            // reads back, so the order of Type must match the tab numbers handled in AssignItem.
            EventTriggerListener.Get(Type[i]).parameter = i;
            EventTriggerListener.Get(Type[i]).onClick = OnTypeCtrl;
        }
    }

    void OnTypeCtrl(GameObject go)
    {
        TypeTag = (int)EventTriggerListener.Get(go).parameter;
        OnButtonCtrl(Type[TypeTag].gameObject, Type);
    }

    void OnCloseClick(GameObject go)
    {
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void OnItemClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(11);
        // A null info means the intro has not been given an item yet, so it is shown before the
        // data is set.
        if (BagPanel.GetInst().introRect.bagItem.info == null)
        {
            BagPanel.GetInst().introRect.Show();
        }
        BagPanel.GetInst().introRect.bagItem.Info = clickInfo = go.GetComponent<BagItem>().info;
        BagPanel.GetInst().introRect.SetData();
    }

    public void Open()
    {
        // A result of 0 from the lock check stops the open: a reminder built from the lock config
        // is shown and nothing is activated.
        int iResult = Lock.CheckLockState(6);

        if (iResult == 0)
        {
            Lock.LockRemindMsg(ConfigData.GetValue("EnterLock_Common", "6", "BattleID"), "0");

            return;
        }

        m_HaveItem = false;

        BagPanel.GetInst().gameObject.SetActive(true);
        // Recording the panel lets OnCloseClick return through ToLastUIState.
        CSUISkipMgr.f_instance.RecordOpenedUI(BagPanel.GetInst().gameObject);

        MainScenePanel.GetInst().SetResouceDepth(53, true);

        Show(true);
        // Set on the field rather than through TypeTag, so the setter's change check cannot skip
        // the rebuild that follows.
        typeTag = 0;
        OnButtonCtrl(Type[0].gameObject, Type);

        

        AssignItem();

        ShowFirstItem();
    }

    void Close()
    {
        MainScenePanel.GetInst().SetResouceDepth(0, false, 53);
        Show(false);
    }

    /// <summary>
    /// Clears the list, then appends owned items type by type; the call order sets display order,
    /// so synthesizable pieces come first. Tab 0 loads all ten types, tab 1 all except Post and
    /// Deeds, tab 2 only Post and Deeds, and any other tag leaves the list empty.
    /// </summary>
    public void AssignItem()
    {
        m_HaveItem = false;
        List.Clear();

        switch (TypeTag)
        {
            case 0:
                {
                    //可合成装备碎片
                    LoadItem(ItemData.ItemType.CanSynPiece);

                    LoadItem(ItemData.ItemType.Basic);
                    LoadItem(ItemData.ItemType.Funtion);
                    LoadItem(ItemData.ItemType.Exp);
                    LoadItem(ItemData.ItemType.BoxAward);
                    LoadItem(ItemData.ItemType.Piece);
                    LoadItem(ItemData.ItemType.Compose);
                    LoadItem(ItemData.ItemType.Effect);
                    LoadItem(ItemData.ItemType.Post);
                    LoadItem(ItemData.ItemType.Deeds);
                }
                break;
            case 1:
                //可合成装备碎片
                LoadItem(ItemData.ItemType.CanSynPiece);

                LoadItem(ItemData.ItemType.Basic);
                LoadItem(ItemData.ItemType.Funtion);
                LoadItem(ItemData.ItemType.Exp);
                LoadItem(ItemData.ItemType.BoxAward);
                LoadItem(ItemData.ItemType.Piece);
                LoadItem(ItemData.ItemType.Compose);
                LoadItem(ItemData.ItemType.Effect);
                break;
            case 2:
                {
                    LoadItem(ItemData.ItemType.Post);
                    LoadItem(ItemData.ItemType.Deeds);
                }
                break;
            default:
                break;
        }

        List.ShowOrHide();
    }

    /// <summary>
    /// Gives the selected tab sprite to the button equal to go and the normal sprite to every other
    /// button; each entry needs an Image component.
    /// </summary>
    void OnButtonCtrl(GameObject go, GameObject[] gos)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            Image img = gos[i].GetComponent<Image>();
            if (go == gos[i].gameObject)
            {
                img.sprite = CSLoadAtlas.f_instance.LoadSprite("common/biaoqianye_xuanzhong");
            }
            else
            {
                img.sprite = CSLoadAtlas.f_instance.LoadSprite("common/biaoqianye_zhengchang");
            }
        }
    }

    void LoadItem(ItemData.ItemType Type)
    {
        List<ItemInfo> lis = ItemData.GetAll(Type);
        if (lis.Exists(x => x.iHaveNum >= 1))
        {
            // This is set only when the type has an owned entry, so at least one item is appended
            // before ShowFirstItem runs.
            m_HaveItem = true;
        }

        for (int i = 0; i < lis.Count; i++)
        {

            ItemInfo info = lis[i];
            
            // Only entries with a count of at least 1 get a list row; zero-count entries are
            // skipped.
            if (info.iHaveNum >= 1)
            {
                GameObject go = List.Append();
                BagItem item = go.GetComponent<BagItem>();
                item.Info = info;

                // Box rewards always get the RpCtrl mark; synthesizable pieces get it only when
                // their id is in ItemData.SatisfyIds.
                if (Type == ItemData.ItemType.BoxAward)
                {
                    item.RpCtrl();
                }
                if (Type == ItemData.ItemType.CanSynPiece)
                {
                    if (ItemData.SatisfyIds.Contains(info.iItemId))
                    {
                        item.RpCtrl();
                    }
                }
            }
        }
    }

    public void Show(bool isShow)
    {
        BagPanel.GetInst().Show(isShow);
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// With items present, the intro is activated, bound to the first child under the list's item
    /// parent and recorded as opened; with none, it is hidden and recorded as closed.
    /// </summary>
    void ShowFirstItem()
    {
        if (m_HaveItem)
        {
            BagPanel.GetInst().introRect.gameObject.SetActive(true);

            if (BagPanel.GetInst().introRect.bagItem.info == null)
            {
                BagPanel.GetInst().introRect.Show();
            }
            BagPanel.GetInst().introRect.bagItem.Info = clickInfo = List._goItemParent.GetChild(0).gameObject.GetComponent<BagItem>().info;
            BagPanel.GetInst().introRect.SetData();

            CSUISkipMgr.f_instance.RecordOpenedUI(BagPanel.GetInst().introRect.gameObject);
        }
        else
        {
            BagPanel.GetInst().introRect.gameObject.SetActive(false);

            CSUISkipMgr.f_instance.RecordClosedUI(BagPanel.GetInst().introRect.gameObject);
        }
    }

    /// <summary>
    /// Binds the intro to the first of three configured ids that the player owns; if none is owned,
    /// nothing changes.
    /// </summary>
    public void ShowDrums()
    {
        string value = ConfigData.GetValue("InitValues_Common", "PREFERRED_STREGNTGH_ITEMS", "Value");
        // Brackets become spaces and are trimmed before splitting, e.g. "[101,102,103]" gives
        // "101", "102", "103"; int.Parse accepts surrounding spaces by default. The value must
        // hold at least three entries, or the indexing below throws.
        string[] destring = value.Replace('[', ' ').Replace(']', ' ').Trim().Split(',');
        ItemInfo info1 = ItemData.GetItemInfo(int.Parse(destring[0]), false);
        ItemInfo info2 = ItemData.GetItemInfo(int.Parse(destring[1]), false);
        ItemInfo info3 = ItemData.GetItemInfo(int.Parse(destring[2]), false);

        // Checked in order, so an owned first id wins even when the later ones are also owned.
        if (info1 != null&&info1.iHaveNum!=0)
        {
            BagPanel.GetInst().introRect.bagItem.Info = clickInfo = info1;
            BagPanel.GetInst().introRect.SetData();
        }
        else if (info2 != null&&info2.iHaveNum!=0)
        {
            BagPanel.GetInst().introRect.bagItem.Info = clickInfo = info2;
            BagPanel.GetInst().introRect.SetData();
        }
        else if (info3 != null&&info3.iHaveNum!=0)
        {
            BagPanel.GetInst().introRect.bagItem.Info = clickInfo = info3;
            BagPanel.GetInst().introRect.SetData();
        }
    }
}
