/*
 * Lays out pooled items from itemPrefab under myTrans as a grid, and shows or hides the whole list
 * by z position: z 0 is visible and -20000 is hidden. Items follow the same rule. Append reuses
 * children at z 0 or creates new ones, Clear pushes every child to the hidden z, and Show(true)
 * runs SpringToPos. SpringToPos places only children with non-negative z into rows of maxPerLine.
 * The list starts hidden after Awake.
 */
using UnityEngine;

public class WList : MonoBehaviour
{
    public GameObject itemPrefab;
    public int maxPerLine;          //每行最大数量
    public int cellWidth;          //宽度
    public int cellHeight;         //高度

    private float ClippingW;
    private float ClippingH;

    public Transform myTrans;

    private Transform _transform;
    private GameObject scrollViewPanelObj;
    private int _iPoint;
    private int x;
    private int y;

    private Vector3 _hidePos;
    private bool _Order = true;

    void Awake()
    {
        _transform = this.transform;
        _hidePos = new Vector3(0, 0, -20000);
        if (scrollViewPanelObj != null)
            myTrans = scrollViewPanelObj.transform;
        _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, -20000);
    }

    public bool IsActive()
    {
        // Visibility is read from z alone, the same way Show and ShowWithoutSpring set it.
        return _transform.localPosition.z >= 0;
    }

    // 显示或隐藏
    public void Show(bool bShow = true)
    {
        if (bShow)
        {
            // Layout runs before the list moves to z 0, so items are already in place when it
            // becomes visible. ShowWithoutSpring skips this step.
            SpringToPos();
            _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, 0);
        }
        else
            _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, -20000);
    }
    // 显示或隐藏
    public void ShowWithoutSpring(bool bShow)
    {
        _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, bShow ? 0 : -20000);
    }

    // 从尾部添加一个gameObject
    public GameObject Append()
    {
        GameObject childPanelObj;
        if (_iPoint < myTrans.childCount)
        {
            Transform obj = myTrans.GetChild(_iPoint);
            // Resetting a reused child to zero gives it z 0, so ChildToPos includes it again after
            // Clear hid it.
            obj.localPosition = Vector3.zero;
            childPanelObj = obj.gameObject;
        }
        else
        {
            childPanelObj = Instantiate(itemPrefab);
            Transform tempTrans = childPanelObj.transform;
            // Unlike reused children, a new instance keeps its world position when parented, and
            // only its scale is reset.
            tempTrans.SetParent(myTrans);
            tempTrans.localScale = Vector3.one;
        }
        _iPoint++;
        return childPanelObj;
    }

    // 重置到初始位置
    public void Clear()
    {
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform obj = myTrans.GetChild(i);
            obj.localPosition = _hidePos;
        }
        _iPoint = 0;
    }

    // 归位
    private void SpringToPos()
    {
        // x is the column and y is the row. Both restart on every layout pass. The clipping area
        // is the rect of the panel that holds the items.
        x = 0;
        y = 0;
        // myTrans must be a RectTransform, otherwise the cast throws.
        ClippingW = ((RectTransform)myTrans).rect.width;
        ClippingH = ((RectTransform)myTrans).rect.height;
        if (_Order)
        {
            for (int i = 0; i < myTrans.childCount; i++)
            {
                ChildToPos(i);
            }
        }
        else
        {
            // With SetOrder(false), the last child takes the first cell.
            for (int i = myTrans.childCount - 1; i >= 0; i--)
            {
                ChildToPos(i);
            }
        }
    }

    // 子对象归位
    private void ChildToPos(int i)
    {
        Transform child = myTrans.GetChild(i);
        if (child.localPosition.z >= 0)
        {
            // Cells are centred from the top-left of the clipping rect. Example: width 400 and
            // cellWidth 100 put column 0 at x -150 and column 1 at -50. Height 300 and cellHeight
            // 100 put row 0 at y 100. Hidden children are skipped, so they leave no gap.
            Vector3 newPosition = new Vector3(cellWidth * x - (ClippingW - cellWidth) / 2, -cellHeight * y + (ClippingH - cellHeight) / 2, 0);
            child.localPosition = newPosition;

            x++;
            // A maxPerLine of zero or less never wraps, so every item stays in one row.
            if (x >= maxPerLine && maxPerLine > 0)
            {
                //换行
                x = 0;
                y++;
            }
        }
    }

	public void SetOrder( bool SetOrder )
	{
		_Order = SetOrder;
	}

    public void ResetPosition()
    {
    }
}
