/*
 * A reference-counted wait indicator: each pending request adds one with Show and removes one with
 * Hide, and the object stays active until the count is back to zero.
 */
using UnityEngine;

/// <summary>
/// 等待服务器回复时的"连接中"遮罩
/// Show/Hide 成对计数: 每个等待回复的请求 Show 一次, 回复结束时 Hide 一次, 计数归零才隐藏;
/// ForceHide 直接清零隐藏 (收到回复的面板、回到登陆界面时)
/// 遮罩是一个 DontDestroyOnLoad 的 GameObject "Connecting", 显示时激活
/// </summary>
public class Connecting : MonoBehaviour
{
    private static Connecting f_instance;
    private int m_iCount = 0;

    public static Connecting GetInst()
    {
        if (f_instance == null)
        {
            GameObject go = new GameObject("Connecting");
            DontDestroyOnLoad(go);
            // AddComponent on the still-active object runs Awake at once, which also sets
            // f_instance, before the object is deactivated.
            f_instance = go.AddComponent<Connecting>();
            go.SetActive(false);
        }
        return f_instance;
    }

    void Awake()
    {
        f_instance = this;
    }

    void OnDestroy()
    {
        if (f_instance == this)
        {
            f_instance = null;
        }
    }

    public void Show()
    {
        m_iCount++;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Extra Hide calls stop at zero. For example, Show, Show, Hide leaves it visible, and a
        // second Hide hides it.
        if (m_iCount > 0)
        {
            m_iCount--;
        }
        if (m_iCount == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void ForceHide()
    {
        m_iCount = 0;
        gameObject.SetActive(false);
    }
}
