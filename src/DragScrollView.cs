using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Put on a button inside a scroll view: a drag that starts on the button is passed on to the
/// scroll view above it, so the view still scrolls.
/// </summary>
public class DragScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private ScrollRect m_ScrollRect;

    ScrollRect GetScrollRect()
    {
        if (m_ScrollRect == null)
        {
            m_ScrollRect = GetComponentInParent<ScrollRect>();
        }
        return m_ScrollRect;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetScrollRect();
        if (scrollRect != null)
        {
            scrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetScrollRect();
        if (scrollRect != null)
        {
            scrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetScrollRect();
        if (scrollRect != null)
        {
            scrollRect.OnEndDrag(eventData);
        }
    }
}
