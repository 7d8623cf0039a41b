/*
 * Lists all tactics items except the one being upgraded, so the player can mark materials for the
 * star-up panel reached through HeroListPanel2nd. Each click asks that panel's SetSelected to add
 * or remove the item, and flips the item's marker only if the request is accepted. Star filter
 * toggles are saved as N星 tokens in the local RisingStarSet string, which the star-up panel reads
 * back. Closing, through the mask or the confirm button, makes the star-up panel rebuild its
 * material icons, reprice the upgrade and reload the filter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SCR_TacticsSelect : MonoBehaviour
{
    public UGUIList _uguiList;
    public GameObject _goFillin;
    public GameObject[] _goToggleStar;
    public GameObject[] _goStarSelect;
    public GameObject m_goMask;
    public Text UpBtnTxt;
    public Text TipsTxt;
    public Text Text1;
    public Text Text2;
    public Text Text3;
    
    List<int> m_lstStar = new List<int>();
    void Awake()
    {
        UpBtnTxt.text = ConfigData.GetStaticText("80120");
        Text1.text = ConfigData.GetStaticText("80121");
        Text2.text = ConfigData.GetStaticText("80122");
        Text3.text = ConfigData.GetStaticText("80123");
        TipsTxt.text = ConfigData.GetStaticText("80124");
    }
    void Start()
    {
        EventTriggerListener.Get(_goFillin).onClick = DoFillin;
        for (int i = 0; i < _goToggleStar.Length; i++)
        {
            // Each toggle stores its index as the listener parameter; SetToggle maps index 0 to
            // 1星, 1 to 2星 and 2 to 3星.
            EventTriggerListener.Get(_goToggleStar[i]).parameter = i;
            EventTriggerListener.Get(_goToggleStar[i]).onClick = SetToggle;
        }
        EventTriggerListener.Get(m_goMask).onClick = ClickMask;
    }
    private void ClickMask(GameObject go)
    {
        Close();
    }
    private void SetToggle(GameObject go)
    {
        // Flips one token in the saved string, e.g. index 1 on "1星2星" gives "1星". Nothing is saved
        // when the string already matches.
        string Str = LocalSaveData.GetKeyDate("RisingStarSet");
        int index = (int)EventTriggerListener.Get(go).parameter;
        GameObject temp = _goStarSelect[index];
        StringBuilder builder = new StringBuilder();
        builder.Append(index + 1).Append("星");
        if (temp.activeSelf)
        {
            if (Str.Contains(builder.ToString()))
            {
                Str = Str.Replace(builder.ToString(), string.Empty);
                LocalSaveData.SaveKeyData("RisingStarSet", Str);
            }
            temp.SetActive(false);
        }
        else
        {
            if (!Str.Contains(builder.ToString()))
            {
                Str += builder.ToString();
                LocalSaveData.SaveKeyData("RisingStarSet", Str);
            }
            temp.SetActive(true);
        }
        InitToggle();
	}
	
    #region 设置数据
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData()
    {
        //初始化升星面板中的星级选项
        InitToggle();
        //得到所有的宝物信息
        ArrayList TacticsItems = new ArrayList(ItemData.GetAll(ItemData.ItemType.Tactics));
        //按Id排序
        TacticsItems.Sort(new CollectionFixSort(ItemData.SortType.Id, false));
        //按星数排序
        TacticsItems.Sort(new CollectionFixSort(ItemData.SortType.Star, false));
        // The star sort runs last, so star count sets the final order; the item being upgraded is
        // left out by reference comparison.
        List<ItemInfo> itemLst = new List<ItemInfo>();
        for (int i = 0; i < TacticsItems.Count; i++)
        {
            ItemInfo info = (ItemInfo)TacticsItems[i];
            if (info != SCR_TacticsPanel.GetInst().f_tacticsItem.Info)
            {
                itemLst.Add(info);
            }
        }
        _uguiList.ShowOrHide(false);
        _uguiList.Clear();
        for (int i = 0; i < itemLst.Count; i++)
        {
            GameObject go = _uguiList.Append();
            //为多个宝物赋值
            TacticsItem mCHeroItem = go.GetComponent<TacticsItem>();
            mCHeroItem.Info = itemLst[i];
            mCHeroItem.AddClickListener(EClickType.eSelected);
            // Markers mirror the star-up panel's current selection, so reopening shows earlier
            // picks.
            if (HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.f_lstSelected.Contains(mCHeroItem.Info))
            {
                mCHeroItem._goSelected.SetActive(true);
            }
            else
            {
                mCHeroItem._goSelected.SetActive(false);
            }
        }
        _uguiList.ShowOrHide(true);
    }
    #endregion
    #region 初始化升星面板中的星级选项
    private void InitToggle()
    {
        // Turns on the marker for each saved token and adds its star to m_lstStar; this method
        // never turns markers off.
        string Str = LocalSaveData.GetKeyDate("RisingStarSet");
        if (Str.Contains("1星"))
        {
            _goStarSelect[0].SetActive(true);
            m_lstStar.Add(1);
        }
        if (Str.Contains("2星"))
        {
            _goStarSelect[1].SetActive(true);
            m_lstStar.Add(2);
        }
        if (Str.Contains("3星"))
        {
            _goStarSelect[2].SetActive(true);
            m_lstStar.Add(3);
        }
    }
    #endregion
    private void DoFillin(GameObject go)
    {
        // The confirm button only closes; Close passes the selection on.
        Close();
    }

    /// <summary>
    /// 执行选择统领
    /// </summary>
    public void DoSelected(TacticsItem suborItem)
    {
        GameObject goSelected = suborItem._goSelected;
        // Both deselect and select go through SetSelected. At the ten-item cap an add is refused
        // and the marker stays off.
        if (goSelected.activeSelf)
        {
            bool bSetSelected = HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.SetSelected(suborItem.Info, false, suborItem);
            if (bSetSelected)
            {
                suborItem._goSelected.SetActive(false);
            }
        }
        else
        {
            bool bSetSelected = HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.SetSelected(suborItem.Info, true, suborItem);
            if (bSetSelected)
            {
                suborItem._goSelected.SetActive(true);
            }
        }
    }
    public void Open()
    {
        transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        gameObject.SetActive(true);
        // Seeds the default filter before SetData shows the markers.
        SCR_TacticsRisingStar.f_instance.FirstInitFillin();
        SetData();
        if (m_goMask != null) m_goMask.SetActive(true);
    }
    public void Close()
    {
        gameObject.SetActive(false);
        if (m_goMask != null) m_goMask.SetActive(false);
        _uguiList.Clear();
        // Pushes the final selection to the star-up panel's icon list and cost, then reloads its
        // star filter.
        HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.ResetMaterials();
        HeroListPanel2nd.GetInst().m_tacticsRisingStarPanel.SetToggleValue();
    }
}
