/*
 * Settings panel kept as a static instance that hides itself on Awake and clears the instance when
 * destroyed; ShowPanel and ClosePanel only switch its active state.
 */
using UnityEngine;
using Assets.Code.Sound;
using Assets.Code.SaveData;
using Assets.Code.Tool.Tick;

public class InstanceSettting : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject All;
    static private InstanceSettting m_Init = null;

    public static InstanceSettting GetInit()
    {
        return m_Init;
    }

    void Awake()
    {
        m_Init = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        m_Init = null;
    }

    public void ChangeAll(GameObject go)
    {
    }

    public void ShowPanel(bool bShow)
    {
        gameObject.SetActive(bShow);
    }

    void ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
