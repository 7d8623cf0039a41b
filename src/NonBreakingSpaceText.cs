//引用的命名空间
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>  
/// 不可断空格.  
/// </summary>  
[RequireComponent(typeof(UnityEngine.UI.Text))]  
public class NonBreakingSpaceText : MonoBehaviour
{  
    //类・变量  
    protected Text text;//依存组件  
    /// <summary>
    /// U+00A0 renders like a space, but Text does not wrap lines at it.
    /// </summary>
    public static readonly string no_breaking_space = "\u00A0";//不可断空字符（装饰性带来不可断空字符,仅作为成员变量的初始化列表之类的[希望]很稳定常数表达时，可以使用） 
 
    //method  
    private void Awake()  
    {  
        text = GetComponent<Text>();//取得依存组件  
        // Runs OnTextChange whenever the Text's vertices are marked dirty.
        text.RegisterDirtyVerticesCallback(OnTextChange);//追加文本变更时顶点变更完了的回调函数（可以避免循环性追加也是理由之一）  
    }  
  
    /// <summary>  
    /// 文本变更完了实行（带来与UICanvas离异）.  
    /// </summary>  
    public  void OnTextChange()  
    {  
        // The replacement dirties the vertices again, but the second pass finds no spaces, so the
        // callback stops there.
        if (text.text.Contains(" "))//文本含有空格只在扩展可能（系统执行）时进行.  
        {  
            text.text = text.text.Replace(" ",no_breaking_space);//换成不可断空格显示  
        }  
    }  
}
