/*
 * Pools item GameObjects under _goItemParent. Append reuses the child at the running count or
 * creates one from the prefab, and Clear deactivates every child and resets the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIList : MonoBehaviour
{
    public GameObject _goItemPrefab;
    public ScrollRect _goScrollRect;
    public Transform _goItemParent;

    Vector3 m_vecHidePos;
    RectTransform m_scrollRectContent;
    int m_uCount;

    void Start()
    {
        m_vecHidePos = new Vector3(0, 0, -20000);

        m_scrollRectContent = _goScrollRect.content;

        ResetPosition();
    }

    public GameObject Append()
    {
        GameObject gTemp;
        // Existing children are reused in sibling order before any new instance is made.
        if (m_uCount < _goItemParent.childCount)
        {
            gTemp = _goItemParent.GetChild(m_uCount).gameObject;
            Transform tempTrans = gTemp.transform;
        }
        else
        {
            gTemp = GameObject.Instantiate(_goItemPrefab) as GameObject;
            Transform tempTrans = gTemp.transform;
            // Passing false keeps the prefab's local layout instead of its world position; scale
            // and position are then reset.
            tempTrans.SetParent(_goItemParent, false);
            tempTrans.localScale = Vector3.one;
            tempTrans.localPosition = Vector3.zero;
        }

        gTemp.SetActive(true);
        m_uCount++;
        return gTemp;
    }

    public void ShowOrHide(bool bIsShow = true)
    {
        if (bIsShow)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0);
        }
        else
        {
            // Hiding pushes the list far back on z and zeroes the count, so the next Append starts
            // reusing from the first child. Children are not deactivated here.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -20000); m_uCount = 0;
        }
    }

    public void Clear()
    {
        Transform tempTrans;
        for (int i = 0; i < _goItemParent.childCount; i++)
        {
            tempTrans = _goItemParent.GetChild(i);
            tempTrans.gameObject.SetActive(false);
        }

        m_uCount = 0;
    }

    public void ResetPosition()
    {
        this._goItemParent.transform.localPosition = Vector3.zero;
    }
}
