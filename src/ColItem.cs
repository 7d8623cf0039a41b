/*
 * Builds one column section of item prefabs under ItemList, laid out leftward one Wight apart, and
 * sizes the section's Line to its row count; created items stay tracked in Golist until ClearItem
 * destroys them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ColItem : MonoBehaviour
{

    public Image Line;
    public Text Tit;
    public int Height;
    public int Wight;
    public int Left;
    public int Right;
    public Transform ItemList;
    List<GameObject> Golist = new List<GameObject>();
    Dictionary<int, Vector3> dicVects = new Dictionary<int, Vector3>(); 

    /// <summary>
    /// Golist is not reset here, so the returned list also holds items from earlier calls unless
    /// ClearItem ran first. Positions are x = -(j*Wight + Wight/2), e.g. Wight 200 gives -100,
    /// -300, -500; Wight/2 is integer division. Line height is Height times ceil(Count/2) plus 10:
    /// 3 items with Height 100 give 210.
    /// </summary>
    public List<GameObject> AssignItem(GameObject itemPerfab, int Count)
    {
        int iCount = Mathf.CeilToInt(Count * 1f / 2);
        int j = 0;
        for (int i = 1; i <= Count; i++)
        {
            GameObject item = GameObject.Instantiate(itemPerfab) as GameObject;
            item.transform.SetParent(ItemList);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(j * -Wight - Wight / 2, 0);
            j++;
            Golist.Add(item);
        }
        if (Line != null)
        {
            RectTransform rect = Line.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.rect.width, Height * iCount + 10);
        }
        return Golist;
    }
    /// <summary>
    /// 生成单个道具
    /// </summary>
    /// <param name="i">位置</param>
    /// <param name="parent">Parent</param>
    public GameObject AssignSingleItem(GameObject itemPerfab, int i, Transform parent)
    {
        GameObject item = GameObject.Instantiate(itemPerfab) as GameObject;
        PostCtrl(item, i, parent);
        item.transform.localScale = Vector3.one;
        return item;
    }
    public void PostCtrl(GameObject go, int i, Transform parent)
    {
        go.transform.SetParent(parent);
        Vector3 postion = Vector3.zero;
        // Each slot index is computed once and cached, so later changes to Wight or Height do not
        // move slots already used.
        if (!dicVects.ContainsKey(i))
        {
            postion = new Vector3(i * -Wight - Wight / 2, Height / 2, 0);
            dicVects.Add(i, postion);
        }
        else
        {
            postion = dicVects[i];
        }
        go.transform.localPosition = postion;        //设置位置
    }
    public void ClearItem()
    {
        for (int i = 0; i < Golist.Count; i++)
        {
            GameObject.Destroy(Golist[i], 0.001f);
        }
        Golist.Clear();
    }
}
