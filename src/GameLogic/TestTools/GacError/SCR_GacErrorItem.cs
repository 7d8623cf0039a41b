/*
 * Handles a click on one grid item by looking up that item's message and opening the detail view
 * with it.
 */
using UnityEngine;

namespace GameLogic.TestTools.GacError
{
    class SCR_GacErrorItem : MonoBehaviour
    {
        /// <summary>
        /// 点击MsgItem后 在Msg显示MsgItem对应的ErrorMsg
        /// </summary>
        /// <param name="go"></param>
        public void DoClickItem(GameObject go)
        {
            CSErrorMsg emErrorMsg = SCR_GacErrorGrid.f_pGacErrorGrid.GetErrorMsg(go);
            SCR_GacLog.f_pGacLog.ShowErrorMsg(true, emErrorMsg);
        }
    }
}
