/*
 * Static tab helpers. A click passes true to ColorCtrl for the clicked button and false for every
 * other button in the group. ReturnCrtTagColor does the same for the button at a given index.
 */
using UnityEngine;
using UnityEngine.UI;

//标签页
public class WTag : MonoBehaviour//点击按钮组处理
{
    private readonly static string grayCode = "bfbfbf";

    //点击按钮组处理
    public static void OnCommonClick(GameObject go, GameObject[] btns)
    {
        foreach (GameObject tagItem in btns)
        {
            if (tagItem == go)
                ColorCtrl(tagItem);
            else
                ColorCtrl(tagItem, false);
        }
    }

    //读取当前按钮
    public static void ReturnCrtTagColor(int index, GameObject[] btns)
    {
        // index must lie within btns.
        OnCommonClick(btns[index], btns);
    }

    //颜色处理
    public static void ColorCtrl(GameObject go, bool isShow = true)
    {
    }
}
