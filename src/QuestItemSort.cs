/*
 * Reorders quest rows among their siblings by tag, using a lazily created singleton. Each AllSort
 * call re-reads the active objects for five tags and then moves them group by group. CanGet rows
 * end up first and HasBeGet rows last.
 */
using UnityEngine;

public class QuestItemSort{

    #region SingleTon
    private static QuestItemSort m_Inst;
    public static QuestItemSort GetInst() {
        if (m_Inst == null) {
            m_Inst = new QuestItemSort();
        }
        return m_Inst;
    }
    #endregion
    
    /// <summary>
    /// Counts and arrays are overwritten on each RefreshCount and kept between calls.
    /// </summary>
    private int m_iCanGetCount;                 //一键完成数量
    private int m_iMcCanGetCount;               //一键领取数量
    private GameObject [] CanGetItems;          //一键完成任务栈
    private GameObject [] McCanGetItems;        //一键领取任务战
    private GameObject [] CheckItems;           //查看
    private GameObject [] RechargeItems;        //前往充值
    private GameObject [] HasBeGetItems;        //已领取

    /// <summary>
    /// The order of the passes matters. McCanGet and Check rows are placed at indices counted past
    /// the CanGet rows, CanGet rows are then moved to the front, and Recharge and HasBeGet rows go
    /// to the end, with HasBeGet last.
    /// </summary>
    public void AllSort() {
        RefreshCount();

        McCanGetSort();
        CheckSort();
        CanGetSort();
        RechargeSort();
        HasBeGetSort();
    }

    /// <summary>
    /// FindGameObjectsWithTag searches the whole scene and returns only active objects, so hidden
    /// rows are not moved.
    /// </summary>
    private void RefreshCount() {
        if (GameObject.FindGameObjectsWithTag("CanGet") != null) {
            CanGetItems = GameObject.FindGameObjectsWithTag("CanGet");
            m_iCanGetCount = CanGetItems.Length;
        }
        if (GameObject.FindGameObjectsWithTag("McCanGet") != null) {
            McCanGetItems = GameObject.FindGameObjectsWithTag("McCanGet");
            m_iMcCanGetCount = McCanGetItems.Length;
        }
        if (GameObject.FindGameObjectsWithTag("Recharge") != null) {
            RechargeItems = GameObject.FindGameObjectsWithTag("Recharge");
        }
        if (GameObject.FindGameObjectsWithTag("HasBeGet") != null) {
            HasBeGetItems = GameObject.FindGameObjectsWithTag("HasBeGet");
        }
        if (GameObject.FindGameObjectsWithTag("Check") != null) {
            CheckItems = GameObject.FindGameObjectsWithTag("Check");
        }
        
    }

    /// <summary>
    /// Each McCanGet row is inserted at index m_iCanGetCount, so later rows in the array land ahead
    /// of earlier ones.
    /// </summary>
    private void McCanGetSort() {
        for (int i = 0; i < McCanGetItems.Length;i++ ) {
            McCanGetItems[i].transform.SetSiblingIndex(m_iCanGetCount);
        }
    }

    /// <summary>
    /// Iterating backward while inserting at one fixed index leaves Check rows in their array
    /// order.
    /// </summary>
    private void CheckSort() {
        for (int i = CheckItems.Length - 1; i >=0;i-- ) {
            CheckItems[i].transform.SetSiblingIndex(m_iCanGetCount + m_iMcCanGetCount);
        }
    }

    /// <summary>
    /// Moving rows to the front in reverse leaves CanGetItems[0] first.
    /// </summary>
    private void CanGetSort() {
        for (int i = m_iCanGetCount - 1; i >= 0; i--) {
            CanGetItems[i].transform.SetAsFirstSibling();
        }
    }

    private void RechargeSort() {
        for (int i = 0; i < RechargeItems.Length; i++) {
            RechargeItems[i].transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Running after RechargeSort puts HasBeGet rows after Recharge rows.
    /// </summary>
    private void HasBeGetSort() {
        for (int i = 0; i < HasBeGetItems.Length; i++) {
            HasBeGetItems[i].transform.SetAsLastSibling();
        }
    }
}
