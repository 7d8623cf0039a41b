/*
 * Parents a set of HeroItem objects under this object and resets each one to the center with unit
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroList : MonoBehaviour {

    public List<HeroItem> heroList = new List<HeroItem>();
    private static HeroList m_Inst;

    public static HeroList GetInst()
    {
        return m_Inst;
    }
    void Awake()
    {
        m_Inst = this;
    }

    /// <summary>
    /// 创建武将排序列表
    /// </summary>
    /// <param name="itemList"></param>
    public void CreatHeroList(List<HeroItem> itemList)
    {
        SetHeroListValue(itemList);
        SetHeroItem();
    }

    /// <summary>
    /// Walks itemList backwards and skips items already present, so [A,B,C] on an empty list yields
    /// [C,B,A]; items from earlier calls are kept.
    /// </summary>
    private void SetHeroListValue(List<HeroItem> itemList)
    {
        //将武将逐一添加到列表中
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            if (!heroList.Contains(itemList[i]))
            {
                heroList.Add(itemList[i]);
            }
        }

    }

    private void SetHeroItem()
    {
        // Every item in heroList is repositioned, including those added by earlier calls.
        for (int j = 0; j < heroList.Count ; j ++)
        {
            //子节点设置
            heroList[j].gameObject.transform.SetParent(gameObject.transform);
            heroList[j].gameObject.transform.localPosition = Vector3.zero;
            heroList[j].gameObject.transform.localScale = Vector3.one;
            heroList[j].gameObject.SetActive(true);
            RectTransform rect = heroList[j].gameObject.GetComponent<RectTransform>();
            // Setting both anchors to 0.5 centers each item in the parent.
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
        }
    }

}
