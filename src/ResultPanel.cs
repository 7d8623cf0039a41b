/*
 * Lays out and reveals sweep results, one row per sweep, followed by a final "add" row. Awake
 * pools 10 normal rows, 10 taller rows and one add row under m_SweepCon. ShowInfo picks the tall
 * row when a sweep has more than 5 items and stacks the rows downward by 190 or 280 units. SetBar
 * then fades the rows in one per 0.8 s and enables the back button at the end. DealTipPanel shows
 * a 2.5-second item tip, and the back button or mask hides the panel and cancels pending timers.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Assets.Code.UI.Common;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ResultPanel : MonoBehaviour
{
    public SweepResultItem m_SweepResultItem;
    public SweepResultItem m_SweepResultMaxItem;
    public SweepAddItem m_SweepResultAddItem;
    public GameObject m_SweepCon;
    public GameObject m_BackBtn;
    public GameObject m_MaskImg;

    public Text m_TitleName;

    //提示
    public GameObject m_TipCon;
    public Text m_TipTxt;

    public static ResultPanel inst = null;

    private int m_MinHeight = 190;
    private int m_MaxHeight = 280;

    private PanelTween m_pt;
    private Transform _transform;

    private List<SweepResultItem> m_ResultItemArr;
    private List<SweepResultItem> m_ResultItemMaxArr;
    private SweepAddItem m_AddItem;

    private SweepResultItem m_ResultItem;

    private int m_LastPos;
    private int m_LastCount = 0;

    private bool m_BtnState = false;

    private List<List<ItemInfo>> m_ItemArr;

    public static bool m_Sweeped = false;

    private int m_Index = 0;

    private ArrayList m_ShowItemArr;


    public static ResultPanel GetInst()
    {
        return inst;
    }

    private void OnDestroy()
    {
        inst = null;
    }

    private void Awake()
    {
        inst = this;

        _transform = transform;

        m_pt = new PanelTween(gameObject);

        // The panel starts hidden; ShowInfo activates it. The back button and the full-screen mask
        // both close it.
        gameObject.SetActive(false);

        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackFun;
        EventTriggerListener.Get(m_MaskImg.gameObject).onClick = OnBackFun;

        m_TitleName.text = ConfigData.GetStaticText("30059");

        m_ResultItemArr = new List<SweepResultItem>();
        m_ResultItemMaxArr = new List<SweepResultItem>();

        // Fixed pool of 10 of each row type, so ShowInfo can lay out at most 10 sweeps.
        for (var i = 0; i < 10; ++i)
        {
            var tItem = Instantiate(m_SweepResultItem);
            var tItemMax = Instantiate(m_SweepResultMaxItem);
            tItem.transform.SetParent(m_SweepCon.transform);
            tItemMax.transform.SetParent(m_SweepCon.transform);
            m_ResultItemArr.Add(tItem);
            m_ResultItemMaxArr.Add(tItemMax);
        }
        m_AddItem = Instantiate(m_SweepResultAddItem);
        m_AddItem.transform.SetParent(m_SweepCon.transform);

        m_TipCon.SetActive(false);
    }

    /// <summary> 场景切换前销毁当前UI 返回资源池 </summary>
    public void PreSceneChangeOut()
    {
        SCR_UIPool.GetInst().ReturnPanel(_transform);
    }

    /// <summary>
    /// The row height is chosen by nCount, the item count of the previous row, because each step
    /// adds the height of the row above. Example with counts 3, 7, 2: row 0 sits at 0, row 1 at
    /// -190 and row 2 at -470. The running offset is kept in m_LastPos.
    /// </summary>
    private float GetPosFun(int nIndex, int nCount)
    {
        var nNextPos = 0;

        if (nIndex == 0)
        {
            nNextPos = 0;
        }
        else
        {
            if (nCount <= 5)
            {
                nNextPos = m_LastPos + m_MinHeight;
            }
            else
            {
                nNextPos = m_LastPos + m_MaxHeight;
            }
        }

        m_LastPos = nNextPos;

        return nNextPos * -1f;
    }

    /// <summary>
    /// Returns the fraction of the total stacked height that lies before row nIndex, with nTotal
    /// seeded at 1. The integer math truncates to three decimals. Example with counts 3 and 7:
    /// total is 471, index 1 gives 191000/471 = 405, so 0.405. Index 0 gives 0 and an index past
    /// the end gives 1.
    /// </summary>
    private float GetPercentFun(int nIndex)
    {
        var fPercent = 0f;

        var nTotal = 1;

        var nNow = 0;

        for (var i = 0; i < m_ItemArr.Count; ++i)
        {
            if (m_ItemArr[i].Count <= 5)
            {
                nTotal += m_MinHeight;
            }
            else
            {
                nTotal += m_MaxHeight;
            }

            if (i < nIndex)
            {
                nNow = nTotal;
            }
        }

        fPercent = (nNow * 1000 / nTotal) * 0.001f;

        if (nIndex >= m_ItemArr.Count)
        {
            fPercent = 1f;
        }

        return fPercent;
    }

    /// <summary>
    /// Expects iTimes between 1 and 10, no more than the number of sweep entries. Rows are added to
    /// m_ShowItemArr in order and the add row goes last, which is the order SetBar reveals them in.
    /// </summary>
    public void ShowInfo(int iTimes)
    {
        m_BtnState = false;

        m_TipCon.SetActive(false);

        m_ShowItemArr = new ArrayList();
        m_LastPos = 0;
        //隐藏掉卡片的

        for (var i = 0; i < 10; ++i)
        {
            m_ResultItemArr[i].gameObject.SetActive(false);
            m_ResultItemMaxArr[i].gameObject.SetActive(false);
        }

        m_AddItem.gameObject.SetActive(false);

        gameObject.SetActive(true);
        m_Sweeped = true;

        var nPos = 0f;

        // Holds one item list per sweep; a list's length decides the row type and the spacing of
        // the row below it.
        m_ItemArr = BattleData.m_BattleItemInfo.iBattleItemArr;

        //背包的数目不一样所以显示的大小就不一样
        for (var i = 0; i < iTimes; ++i)
        {
            if (m_ItemArr[i].Count <= 5)
            {
                m_ResultItem = m_ResultItemArr[i];
            }
            else
            {
                m_ResultItem = m_ResultItemMaxArr[i];
            }

            nPos = GetPosFun(i, m_LastCount);
            var fPercent = GetPercentFun(i);


            m_LastCount = m_ItemArr[i].Count;

            m_ResultItem.ShowInfo(i);

            InitItem(m_ResultItem.gameObject, nPos);
        }

        //增加提升功能
        if (m_LastCount <= 5)
        {
            nPos -= m_MinHeight;
        }
        else
        {
            nPos -= m_MaxHeight;
        }

        m_AddItem.ShowInfo();
        InitItem(m_AddItem.gameObject, nPos - 50f, true);


        m_Index = 0;

        // For several sweeps, the first row shows now and the rest are revealed by SetBar. A
        // single sweep shows its row and the add row at once and enables the back button
        // immediately.
        if (iTimes != 1)
        {
            ((GameObject)m_ShowItemArr[0]).GetComponent<SweepResultItem>().ShowAlpha(1);
            AudioHelper.GetInst().PlayEffect(AudioSet.Zoo);
            InvokeRepeating("SetBar", 0.8f, 0.8f);
        }
        else
        {
            AudioHelper.GetInst().PlayEffect(AudioSet.Zoo);
            m_BtnState = true;
            m_BackBtn.gameObject.SetActive(true);
            ((GameObject)m_ShowItemArr[0]).GetComponent<SweepResultItem>().ShowAlpha(1);

            ((GameObject)m_ShowItemArr[1]).GetComponent<SweepAddItem>().ShowAlpha(1);
        }
    }

    /// <summary>
    /// Example with 3 sweeps, so 4 shown items: tick 1 reveals row 1 and tick 2 reveals row 2. On
    /// tick 3, m_Index is 2, so the back button is enabled, the repeat is cancelled, and the add
    /// row (index 3) is revealed.
    /// </summary>
    private void SetBar()
    {
        if (m_Index >= BattleData.m_BattleItemInfo.iBattleItemArr.Count - 1)
        {
            m_BtnState = true;
            m_BackBtn.gameObject.SetActive(true);
            CancelInvoke("SetBar");
        }

        ++m_Index;

        if (m_Index < m_ShowItemArr.Count - 1)
        {
            ((GameObject)m_ShowItemArr[m_Index]).GetComponent<SweepResultItem>().ShowAlpha(1);
        }
        else
        {
            ((GameObject)m_ShowItemArr[m_Index]).GetComponent<SweepAddItem>().ShowAlpha(1);
        }
    }

    private void InitItem(GameObject ItemObj, float nPosY, bool bAdd = false)
    {
        ItemObj.SetActive(true);

        if (!bAdd)
        {
            // Each row starts fully transparent and is revealed later by ShowAlpha(1).
            ItemObj.GetComponent<SweepResultItem>().ShowAlpha(0);
        }
        else
        {
            ItemObj.GetComponent<SweepAddItem>().ShowAlpha(0);
        }

        m_ShowItemArr.Add(ItemObj);

        ItemObj.transform.localPosition = new Vector3(0f, nPosY, 0f);
        ItemObj.transform.localScale = Vector3.one;
    }

    public void DealTipPanel()
    {
        // Cancelling first means a repeated call restarts the 2.5-second hide timer instead of
        // letting an earlier one close the new tip.
        CancelInvoke("CloseTipPanel");
        m_TipCon.SetActive(true);
        var mei = ItemData.GetItemInfo(EquipAcquire.ItemId);
        string showText;
        // Type 1 items show an owned/needed count. The needed count comes from EquipDetails when
        // its bToAcqure flag is set, otherwise from EquipAcquire.
        if (mei.iType == 1)
        {
            showText = string.Format("{0}({1}/{2})", mei.sDisplayName, mei.iHaveNum,
                EquipDetails.f_instance.bToAcqure
                    ? EquipDetails.f_instance.iNeedCount
                    : EquipAcquire.ItemNeedCount);
        }
        else
        {
            showText = mei.sDisplayName;
        }
        m_TipTxt.text = string.Format("<color=#ffebcf>{0}</color><color=#0cff00>{1}</color>",
            ConfigData.GetStaticText("30142"), showText);
        Invoke("CloseTipPanel", 2.5f);
    }

    private void CloseTipPanel()
    {
        m_TipCon.SetActive(false);
        CancelInvoke("CloseTipPanel");
    }

    private void OnBackFun(GameObject obj)
    {
        m_BtnState = true;


        if (!m_BtnState)
        {
            return;
        }

        AudioHelper.GetInst().PlayEffect(AudioSet.Guanbi);

        DoClosePanel();
    }

    private void DoClosePanel()
    {
        // Stops the SetBar repeat and any pending tip close. The panel is only deactivated, so its
        // pooled rows are reused by the next ShowInfo.
        CancelInvoke();
        gameObject.SetActive(false);
    }
}
