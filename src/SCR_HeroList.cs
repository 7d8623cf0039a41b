/*
 * Keeps a list of hero entries on a single instance, which Awake registers and GetInst returns.
 * CreatHeroList adds entries not yet held, giving each its index in the list. It then places every
 * held entry under this object. GetIndexByID maps a hero ID back to that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SCR_HeroList : MonoBehaviour
{
    public GameObject _scrollBar;
    public List<HeroItem> _HeroList = new List<HeroItem>();
    private static SCR_HeroList m_Inst;

    public static SCR_HeroList GetInst()
    {
        return m_Inst;
    }
    void Awake()
    {
        m_Inst = this;          
    }
    public void CreatHeroList(List<HeroItem> itemList)
    {
        if (itemList != null)
        {
            SetHeroListValue(itemList);
            SetHeroItem();
        }
    }
    private void SetHeroListValue(List<HeroItem> itemList)
    {
        // Walks the input from last to first, so an empty list fed A, B, C gives C index 0, B 1
        // and A 2. Entries already held are skipped and keep their index.
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            if (_HeroList.Contains(itemList[i]) == false)
            {
                _HeroList.Add(itemList[i]);
                itemList[i].HeroIndex = _HeroList.Count - 1;
            }
        }
    }
    private void SetHeroItem()
    {
        // Covers every held entry, not only new ones, so earlier entries are also reset to zero
        // position, unit scale and centred anchors.
        for (int i = 0; i < _HeroList.Count; i++)
        {
            if (_HeroList[i] != null)
            {
                _HeroList[i].gameObject.transform.SetParent(transform);
                _HeroList[i].gameObject.transform.localPosition = Vector3.zero;
                _HeroList[i].gameObject.transform.localScale = Vector3.one;
                _HeroList[i].gameObject.SetActive(true);
                RectTransform rectTransform = _HeroList[i].GetComponent<RectTransform>();
                rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            }
        }
    }
    /// <summary>
    /// The _scrollBar object must carry a Scrollbar component.
    /// </summary>
    public void ReSetValue(float value)
    {
        _scrollBar.gameObject.GetComponent<Scrollbar>().value = value;
    }
    public int GetIndexByID(int heroID)
    {
        for (int i = 0; i < _HeroList.Count; i++)
        {
            if (heroID == _HeroList[i].Info.iListID)
            {
                return _HeroList[i].HeroIndex;
            }
        }
        // An unmatched ID yields 0, the same value as the entry at index 0.
        return 0;
    }
}
