/*
 * Two-slot pager for gift entries: m_GiftItem and m_SubGiftItem take turns as m_CurGiftItem. A
 * moving SetInfo fills the idle slot, places it off to one side and makes it current. Purchase and
 * drag handlers forward to BuyDiamond using the stored id, IAP id, price and name.
 */
using UnityEngine;
using Assets.Code.UI.Common;
using UnityEngine.UI;

public class GiftItem : MonoBehaviour
{
    public float m_MoveX;
    public float m_PagePointPerX;
    public GiftItem m_GiftItem;
    public GiftItem m_SubGiftItem;
    public GiftItem m_CurGiftItem;

    int m_GiftId;
    int m_Price;
    int m_PointNum;
    int m_CurPointIndex;
    string m_IAPId = string.Empty;
    string m_Name = string.Empty;
    Vector2 m_DragDelta;

    void Start()
    {

    }

    void OnOKBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(19, 0, null);
        BuyDiamond.GetInst().DoBuy(m_GiftId, m_IAPId, m_Price, m_Name, 1);
    }

    void OnDragItem(GameObject go, Vector2 delta)
    {
        m_DragDelta = delta;
    }

    void OnDragItemEnd(GameObject go)
    {
        BuyDiamond.GetInst().NextShowGift(true, m_DragDelta.x < 0);
    }

    /// <summary>
    /// With isMove and more than one gift, the slot not currently shown gets the data and becomes
    /// current; with only one gift, a move does nothing beyond SetPoint. Without isMove, the
    /// current slot is refreshed in place.
    /// </summary>
    public void SetInfo(int id, string time, int hot, bool isMove, bool isLeft, int index, int num)
    {
        SetPoint(index, num);
        if (isMove)
        {
            if (num > 1)
            {
                if (m_CurGiftItem == m_GiftItem)
                {
                    m_SubGiftItem.DoSetInfo(id, time, hot);
                    MoveItem(m_GiftItem, m_SubGiftItem, isLeft);
                    m_CurGiftItem = m_SubGiftItem;
                }
                else
                {
                    m_GiftItem.DoSetInfo(id, time, hot);
                    MoveItem(m_SubGiftItem, m_GiftItem, isLeft);
                    m_CurGiftItem = m_GiftItem;
                }
            }
        }
        else
        {
            m_CurGiftItem.DoSetInfo(id, time, hot);
        }
    }

    /// <summary>
    /// isLeft puts the incoming item at +m_MoveX, otherwise at -m_MoveX; its y is kept and z is
    /// reset to 0.
    /// </summary>
    public void MoveItem(GiftItem curItem, GiftItem nextItem, bool isLeft)
    {
        if (isLeft)
        {
            nextItem.transform.localPosition = new Vector3(m_MoveX, nextItem.transform.localPosition.y, 0);
        }
        else
        {
            nextItem.transform.localPosition = new Vector3(-m_MoveX, nextItem.transform.localPosition.y, 0);
        }
    }

    void DoSetInfo(int id, string time, int hot)
    {
    }

    void DoSetTime(string time)
    {
    }

    public void SetTime(string time)
    {
        m_CurGiftItem.DoSetTime(time);
    }

    void SetPoint(int index, int num)
    {
    }

    void SetIAPId(ConfigRow data)
    {
        m_IAPId = "0";
    }
}
