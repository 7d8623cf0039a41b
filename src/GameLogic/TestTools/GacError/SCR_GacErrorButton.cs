/*
 * Makes the GacError launcher button draggable and clickable. Pressing shrinks it, dragging moves
 * it to the pointer, and a release without a drag opens the log window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GameLogic.TestTools.GacError
{
    class SCR_GacErrorButton : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Set by any drag, so the matching release is treated as a move rather than a click.
        /// </summary>
        private bool m_bIsMoveGacErrorButton = false;

        public void OnDrag(PointerEventData eventData)
        {
            m_bIsMoveGacErrorButton = true;
            GetComponent<RectTransform>().pivot.Set(0, 0);
            transform.position = Input.mousePosition;

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = new Vector3(1, 1, 1);

            if (m_bIsMoveGacErrorButton == false)
            {
                SCR_GacLog.f_pGacLog.ClickOpenButton();
            }
            // Reset after each release, so the next press starts out as a click again.
            m_bIsMoveGacErrorButton = false;
        }
    }
}
