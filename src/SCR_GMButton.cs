/*
 * Makes the GM button draggable and clickable. Pressing shrinks it, dragging follows the pointer,
 * and a release without a drag opens GMPanel. The static instance is set in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SCR_GMButton : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private bool m_bIsMoveGMButton = false;
    private static SCR_GMButton ms_pGMButton;



    public static SCR_GMButton f_pGMButton
    {
        get { return ms_pGMButton; }
    }

    void Start()
    {
        ms_pGMButton = this;
    }



    public void OnDrag(PointerEventData eventData)
    {
        m_bIsMoveGMButton = true;
        GetComponent<RectTransform>().pivot.Set(0,0);//设置对中心点
        transform.position = Input.mousePosition;//将GM按钮的位置设置成鼠标位置
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = new Vector3(1, 1, 1);

        // A release after any drag counts as a move, not a click.
        if (m_bIsMoveGMButton == false)
        {
            GMPanel.GetInst().OpenPanel();
        }
        m_bIsMoveGMButton = false;
    }
    /// <summary>
    /// Reactivates this button's object.
    /// </summary>
    public void ChickCloseGM()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }
}
