/*
 * Keeps a hidden panel of post rects for hero equipment and drives guide effects and locks for it.
 * On Awake it registers itself with the hero list panel's post panel, hides itself and fills a
 * label from static text. GetPostRect shows one rect and records its index, which CheckGuide and
 * CheckLock then read. GetPostRect should therefore run before either check.
 */
using UnityEngine;
using UnityEngine.UI;


public class CSHeroEquip : MonoBehaviour
{
    public PostRect[] Rects;

    public Text m_Text1;
    int postRectNum;//当前职位框的序数

    void Awake()
    {
        HeroListPanel.GetInst().postPanel.m_csHeroEquip = this;
        Vector3[] postPos = HeroListPanel.CalcPos(transform);

        // Stays hidden until Open is called.
        gameObject.SetActive(false);


        m_Text1.text = ConfigData.GetStaticText("80090");

    }

    /// <summary>
    /// 根据参数kind返回要显示的postRegion
    /// </summary>
    public PostRect GetPostRect(string sKind)
    {
        PostRect rect = null;
        // Each of the six listed kinds picks Rects[0]; any other string leaves rect null.
        switch (sKind)
        {
            case "单兵":
                rect = Rects[0];
                break;
            case "火炮":
                rect = Rects[0];
                break;
            case "战车":
                rect = Rects[0];
                break;
            case "战舰":
                rect = Rects[0];
                break;
            case "战机":
                rect = Rects[0];
                break;
            case "支援":
                rect = Rects[0];
                break;
        }

        //显示规定的postRect，隐藏不符和条件的postRect
        for (int i = 0; i < Rects.Length; i++)
        {
            // Only the matching rect stays visible; with a null rect, all are hidden.
            Rects[i].gameObject.SetActive(Rects[i] == rect ? true : false);

            // postRectNum ends as the index of the last active rect; if none is active it keeps
            // its previous value, 0 at first.
            if (Rects[i].gameObject.activeSelf)
            {
                postRectNum = i;
            }


        }
        return rect;
    }



    /// <summary>
    /// 检查因"士兵"位置玩家队里没有而无法进入步骤
    /// </summary>
    public void CheckGuide()
    {
        // If item 1 holds post 105, lock 34 is checked with item 1 as its target; otherwise item
        // 1's guide effect is hidden.
        if (Rects[postRectNum].postItems[1].PostInfo != null && Rects[postRectNum].postItems[1].PostInfo.iGovPostId == 105)
        {
            Lock.CheckLock(34, Rects[postRectNum].postItems[1].gameObject, Vector3.zero, 0, HeroListPanel.GetInst().postPanel.m_csHeroEquip.Rects[0].gameObject);
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[1].gameObject, false);
        }

        // The guide on items 5 and 2 is left alone only when item 5 holds post 203 and the clicked
        // hero has list id 1005.
        if (Rects[postRectNum].postItems[5].PostInfo != null && Rects[postRectNum].postItems[5].PostInfo.iGovPostId == 203 && HeroBasicPanel.ClickedOne != null && HeroBasicPanel.ClickedOne.info.iListID == 1005)
        {
            if (Rects[postRectNum].postItems[5].PostState == PostItem.State.Active)
            {
            }
        }
        else
        {
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[5].gameObject, false);
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[2].gameObject, false);
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 检查guide current部分(士兵，坦克.飞机)的lock判断
    /// </summary>
    public void CheckLock()
    {
        // Expects PostInfo on items 1 and 5 to be set.
        if (Rects[postRectNum].postItems[1].PostInfo.iGovPostId == 105)
        {
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[1].gameObject, false);
            Lock.OnClickCheckLock(34);
        }
        if (Rects[postRectNum].postItems[5].PostInfo.iGovPostId == 203)
        {
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[5].gameObject, false);
            SCR_GuideUIEffect.ShowGuide(Rects[postRectNum].postItems[2].gameObject, false);
        }
    }
}
