using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps UI panels alive across scene changes, one per resource path. A panel returned before a
/// scene change is parked under this object (which lives on the game's main object) and handed
/// back by FetchPanel, in the active state it had when returned.
/// </summary>
public class SCR_UIPool : MonoBehaviour
{
    private static SCR_UIPool m_Inst;

    private Dictionary<string, Transform> m_dicPanel = new Dictionary<string, Transform>();
    private Dictionary<Transform, bool> m_dicReturnedActive = new Dictionary<Transform, bool>();

    public static SCR_UIPool GetInst()
    {
        return m_Inst;
    }

    void Awake()
    {
        m_Inst = this;
    }

    void OnDestroy()
    {
        if (m_Inst == this)
        {
            m_Inst = null;
        }
    }

    /// <summary>
    /// True when a live panel is registered for the path.
    /// </summary>
    public bool BeContain(string sPath)
    {
        Transform tran;
        if (!m_dicPanel.TryGetValue(sPath, out tran))
        {
            return false;
        }
        if (tran == null)
        {
            m_dicPanel.Remove(sPath);
            return false;
        }
        return true;
    }

    public void AddPanel(string sPath, Transform tran)
    {
        m_dicPanel[sPath] = tran;
    }

    /// <summary>
    /// The caller parents the panel again; a panel parked by ReturnPanel gets back its active
    /// state.
    /// </summary>
    public Transform FetchPanel(string sPath)
    {
        if (!BeContain(sPath))
        {
            return null;
        }
        Transform tran = m_dicPanel[sPath];
        bool bActive;
        if (m_dicReturnedActive.TryGetValue(tran, out bActive))
        {
            m_dicReturnedActive.Remove(tran);
            tran.SetParent(null);
            tran.gameObject.SetActive(bActive);
        }
        return tran;
    }

    /// <summary>
    /// Parks the panel under the pool so the coming scene change does not destroy it.
    /// </summary>
    public void ReturnPanel(Transform tran)
    {
        if (tran == null)
        {
            return;
        }
        m_dicReturnedActive[tran] = tran.gameObject.activeSelf;
        tran.gameObject.SetActive(false);
        tran.SetParent(transform);
    }
}
