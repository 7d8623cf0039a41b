/*
 * Routes clicks on this object, via EventTriggerListener, to SCR_GacLog's close handling through
 * its static instance.
 */
using UnityEngine;

namespace GameLogic.TestTools.GacError
{
    class SCR_GacClose : MonoBehaviour
    {

        void Awake()
        {
            EventTriggerListener.Get(gameObject).onClick = DoClickCloseButton;
        }

        private void DoClickCloseButton(GameObject obj)
        {
            SCR_GacLog.f_pGacLog.ClickCloseButton();
        }
    }
}
