using UnityEngine;
using UnityEngine.UI;

//战法图标详情界面
public class PropInfoPanel : MonoBehaviour
{

    public Text propInfoText;

    static   PropInfoPanel m_Inst;  
    public static PropInfoPanel GetInst()
    {
        return m_Inst;
    }  
    public void Awake()
    {
        m_Inst = this;
        // Hidden right after registering, so Start runs only once Show first activates it, and the
        // text is filled in then.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 初始化 界面文字表达
    /// </summary>
	// Use this for initialization
	public void Start () {

        propInfoText.text = ConfigData.GetStaticText("61040");
	}
	
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    public void Close( GameObject go )
    {
        gameObject.SetActive(false);
    }

}
