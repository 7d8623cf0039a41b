/*
 * Shows a pop-up list of stat items the player holds, one row per item, with a final row for the
 * shop. Open reads the item ids for the chosen type from config, keeps only those the player has,
 * and shows the panel only if some remain. SetData builds or reuses the rows, pressing a row shows
 * its tips, and Close hides everything. The panel registers itself as the static instance in
 * Start, so GetInst is null before then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreferredPanel : MonoBehaviour {

    /// <summary>
    /// Selects which config list, label text and buy panel are used.
    /// </summary>
    public enum OpenType
    {
        Strength = 0,
        Skill
    }
    public GameObject CancelBtn;
    public GameObject Prefab;
    public GameObject ItemsPanel;

    /// <summary>
    /// Set in Start, so static callers get null until the panel's Start has run.
    /// </summary>
    private static PreferredPanel _inst;
    private static bool useResult;
    private List<ItemInfo> ItemInfos = new List<ItemInfo>();
    private Dictionary<int, GameObject> goList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Static, so it keeps the last opened type for the UseRes setter and the row builders.
    /// </summary>
    public static OpenType preferredType = OpenType.Strength;

    public static PreferredPanel GetInst()
    {
        return _inst;
    }

    public static bool UseRes
    {
        get { return useResult; }
        // Refreshes the skill panel first (only when it is showing and the type is Skill), then
        // this panel; both instances must exist or GetInst returns null.
        set
        {
            useResult = value;
            if (preferredType == OpenType.Skill && HeroListPanel.GetInst().skillPanel.gameObject.activeInHierarchy)
            {
                HeroListPanel.GetInst().skillPanel.SetData();
            }
            GetInst().SetData();
        }
    }
    private void Start()
    {
        _inst = this;
        gameObject.SetActive(false);
    }
    //刷新
    public void SetData()
    {
        InitCtrl();

    }

    //这里生成对应物品
    private void InitCtrl()
    {
        // Builds count + 1 rows: one per held item, plus a trailing shop row at index count.
        int count = ItemInfos.Count;

        // Shifts the list up by 50 per extra item so it stays centred, e.g. 3 items give y = 100
        // and 1 item gives 0.
        ItemsPanel.transform.localPosition = new Vector3(0, count > 1 ? (count - 1) * 50 : 0, 0);
        for (int i = 0; i < count + 1; i++)
        {
            GameObject go;
            if (goList.ContainsKey(i))
            {
                go = goList[i];
                go.gameObject.SetActive(true);
            }
            else
            {//第一次创建
                // Row 0 reuses the Prefab object itself rather than a copy, so goList keys always
                // run 0..count without gaps.
                if (i == 0)
                {
                    go = Prefab;
                }
                else
                {//2次已经创建过实例化

                    go = InitItem();

                }
                goList.Add(i, go);
            }
            // Rows step down 90 units from the prefab's y, e.g. row 2 sits at prefab y − 180.
            go.transform.localPosition = new Vector3(Prefab.transform.localScale.x, Prefab.transform.localPosition.y - i * 90, 0);
            PreferredItem preItem = go.GetComponent<PreferredItem>();
            BagItem bagitem = preItem.bagItem;
            bagitem.transform.localScale = Vector3.one * 0.7f;
            // Scales the label back up inside the 0.7 item, so text ends up at about 0.91 of full
            // size.
            bagitem.f_textNameLb.transform.localScale = Vector3.one*1.3f;
            if (i < count)
            {
                ItemInfo info = ItemInfos[i];
                string extraStr = "";
                if (preferredType == OpenType.Strength)
                    extraStr = ConfigData.GetStaticText("40196");
                else
                    extraStr = ConfigData.GetStaticText("40197");

                bagitem.Name = string.Format("{0}+{1}", extraStr, info.iNumber);
                bagitem.num1.text = info.iHaveNum.ToString();
                bagitem.Quality = info.iQuality;
                bagitem.IconName = info.sIcon;
                bagitem.num1.gameObject.SetActive(true);
                // Items with none held are drawn grey, including their background and count.
                bool flag = info.iHaveNum > 0;
                bagitem.icon.color = flag ? Color.white : Color.gray;
                bagitem.background1.color = bagitem.icon.color;
                bagitem.num1.color = bagitem.icon.color;
                // The list id is stored on the listener so OnItemPress can look the item up.
                EventTriggerListener.Get(bagitem.gameObject).parameter = info.iListID;
                EventTriggerListener.Get(bagitem.gameObject).onPress = OnItemPress;
            }
            else
            {
                bagitem.f_textNameLb.text = ConfigData.GetStaticText("40195");//去商城购买
                // Clears any press handler left from when this row showed an item, so the shop row
                // shows no tips.
                EventTriggerListener.Get(bagitem.gameObject).onPress = null;
                bagitem.HaveNum = 0;
                bagitem.icon.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite("A_Qd_006");
                bagitem.background1.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(ItemData.QualityColor(5));
            }
        }
    }

    private void OnBuyClick(GameObject go)
    {
        // After closing, sends the player to the panel that sells the current type's items.
        AudioHelper.GetInst().PlayEffect(19,0,null,-1,1,0,1,false);
        Close();
        if (preferredType == OpenType.Strength)
            StrenthShow.GetInst().ShowPanel();
        else if (preferredType==OpenType.Skill)
            DiamondToSkillPoint.ShowPanel();
    }

    private void OnCancelClick(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null, -1, 1, 0, 1, false); 
        Close();
    }

    //长按物品详情
    void OnItemPress(GameObject go, bool state)
    {
        // Press down shows the tips for the stored list id, and release hides them.
        int iListId = (int)EventTriggerListener.Get(go).parameter;
        if (state)
            ShowTips(iListId, go);
        else
            HideTips();
    }

    public void ShowTips(int iListId, GameObject go)
    {
        TipsData tipsData = GetTipsData(iListId);
        // Unity's overloaded equality makes a destroyed panel compare equal to null, so tips are
        // skipped then.
        if (this != null)//别删掉
            TipsManager.GetInst().ShowTips(gameObject, Enum_Tips.PropItems, tipsData, GetColliderPos(go));
    }
    void HideTips()
    {
        TipsManager.GetInst().HideTips();
    }

    void UseItem(int iListId)
    {
        // Sends a use request only if the player holds at least one; otherwise shows a message
        // box.
        int num = ItemData.GetItemInfo(iListId, true).iHaveNum;

        if (num > 0)
            CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_ITEM_USE, new System.Collections.ArrayList() {
                RoleData.m_iRoleId,
                iListId,
                false
            }, false, false);
        else
        {
            MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("40189"), null);
        }
    }

    public static TipsData GetTipsData(int m_Id)
    {
        // Copies the local item data into a ResTipsData that the tips view can show.
        ItemInfo itemInfo = ItemData.GetLocalItemInfo(m_Id);
        TipsData tipsData = new ResTipsData
        {
            iHaveNum = itemInfo.iHaveNum,
            iType = itemInfo.iType,
            iPrice = itemInfo.iPrice,
            iNeedLevel = itemInfo.iLimitLevel,
            sIconBg = itemInfo.sIconBg,
            sIconName = itemInfo.sIcon,
            sText = itemInfo.sDescription,
            sName = itemInfo.sDisplayName,
            iFormatIndex = itemInfo.iFormatIndex
        };
        return tipsData;
    }

    /// <summary>
    /// 获得物品的localPosition
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static Vector3 GetColliderPos(GameObject go)
    {
        Transform trans = go.transform;
        Vector3 vec = trans.localPosition;
        Vector3 vec2 = new Vector3(vec.x, vec.y, 0);
        // Walks up to, but not including, the parent named AnchorRoot, scaling by each parent then
        // adding its offset: child (10,0) under a parent at (5,5) with scale 2 gives (25,5).
        while (trans.parent != null && trans.parent.gameObject.name != "AnchorRoot")
        {
            trans = trans.parent;
            vec2 = new Vector3(vec2.x * trans.localScale.x, vec2.y * trans.localScale.y, 0);
            vec2 += new Vector3(trans.localPosition.x, trans.localPosition.y, 0);
        }
        return vec2;
    }

    private GameObject InitItem()
    {
        GameObject go = Instantiate(Prefab) as GameObject;
        go.transform.SetParent(ItemsPanel.gameObject.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    private void ResetItems()
    {
        // Keys are contiguous from 0, so index lookup covers every row; rows are hidden, not
        // destroyed, and get reused by InitCtrl.
        for (int i = 0; i < goList.Count; i++)
        {
            goList[i].gameObject.SetActive(false);
        }
    }

    //先检测有有额外属性丹
    private List<ItemInfo> CheckItemCount()
    {

        // The value is a bracketed, comma-separated id list; int.Parse throws on any empty or
        // non-numeric entry.
        string itemValue = ConfigData.GetValue("InitValues_Common", preferredType == OpenType.Strength ? "PREFERRED_STREGNTGH_ITEMS" : "PREFERRED_SKILL_ITEMS", "Value");
        List<ItemInfo> list = new List<ItemInfo>();
        itemValue = itemValue.Replace("[", string.Empty).Replace("]", string.Empty);
        string[] items = itemValue.Split(',');
        for (int i = 0; i < items.Length; ++i)
        {
            ItemInfo itemInfo = ItemData.GetItemInfo(int.Parse(items[i]), false);
            if (itemInfo != null)
            {
                // Ids with no item info, or with none held, are dropped.
                if (itemInfo.iHaveNum > 0)
                {
                    list.Add(itemInfo);
                }
            }
        }
        return list;
    }

    public bool Open(OpenType openType = OpenType.Strength)
    {
        preferredType = openType;
        ItemInfos = CheckItemCount();
        // Returns false and leaves the panel hidden so the caller can go to another screen.
        if (ItemInfos.Count == 0) //没额外属性丹  直接跳产品要求的界面
        {
            return false;
        }
        else
        {
            SetData();
            gameObject.SetActive(true);
            return true;
        }

    }

    public void Close()
    {
        gameObject.SetActive(false);
        ResetItems();
    }
}
