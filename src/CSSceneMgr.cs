/*
 * A singleton, created lazily, that shows or hides two scene root objects. Each root is found by
 * name the first time it is needed and then cached. ShowSceneParent calls SetActive only when the
 * current state differs from the one requested.
 */
using UnityEngine;
using Assets.Code.Scene;

/// <summary>
/// 场景父节点的显示管理
/// </summary>
public class CSSceneMgr
{
    private GameObject m_goMainInterfaceParent;
    private GameObject m_goShowHeroSceneParent;
    private static CSSceneMgr ms_instance;

    /// <summary>
    /// The constructor is private, so f_instance is the only way to get the instance.
    /// </summary>
    private CSSceneMgr()
    {
    }

    public static CSSceneMgr f_instance
    {
        get
        {
            if (ms_instance == null)
            {
                ms_instance = new CSSceneMgr();
            }
            return ms_instance;
        }
    }

    public void ShowSceneParent(SceneParentType eSceneParentType, bool bIsShow)
    {
        switch (eSceneParentType)
        {
            case SceneParentType.eSPT_MainInterface:
                GameObject goMainInterface = GetMainInterfaceParent();
                // activeInHierarchy is also false when a parent is inactive. In that case a hide
                // request is skipped, and a show request sets the object active even though it
                // stays hidden.
                if (goMainInterface != null && goMainInterface.activeInHierarchy != bIsShow)
                {
                    goMainInterface.SetActive(bIsShow);
                }
                break;
            case SceneParentType.eSPT_ShowHeroScene:
                GameObject goShowHeroScene = GetShowHeroSceneParent();
                if (goShowHeroScene != null && goShowHeroScene.activeInHierarchy != bIsShow)
                {
                    goShowHeroScene.SetActive(bIsShow);
                }
                break;
        }
    }

    private GameObject GetMainInterfaceParent()
    {
        // A destroyed cached object compares equal to null, so the search runs again.
        // GameObject.Find only finds active objects, so an inactive root yields null and
        // ShowSceneParent does nothing.
        if (m_goMainInterfaceParent == null)
        {
            m_goMainInterfaceParent = GameObject.Find("MainInterfaceParent");
        }
        return m_goMainInterfaceParent;
    }

    private GameObject GetShowHeroSceneParent()
    {
        if (m_goShowHeroSceneParent == null)
        {
            m_goShowHeroSceneParent = GameObject.Find("ShowHeroSceneParent");
        }
        return m_goShowHeroSceneParent;
    }
}
