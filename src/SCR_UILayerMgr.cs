using UnityEngine;

/// <summary>
/// The main screen's UI layers (MainSceneLoader._uiLayerA.._uiLayerD). SetUILayer brings the named
/// layer to the front; ShowSameLayerUI leaves one panel of a layer open and closes the others.
/// </summary>
public class SCR_UILayerMgr
{
    private static SCR_UILayerMgr m_Instance;
    public static SCR_UILayerMgr ms_instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SCR_UILayerMgr();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Does nothing outside the main screen, where there is no MainSceneLoader.
    /// </summary>
    public void SetUILayer(string sLayerName)
    {
        Transform layer = GetLayer(sLayerName);
        if (layer == null)
        {
            return;
        }
        layer.gameObject.SetActive(true);
        layer.SetAsLastSibling();
    }

    /// <summary>
    /// Every panel under layerObj other than showObj is closed; showObj (may be null) is shown.
    /// </summary>
    public void ShowSameLayerUI(GameObject showObj, GameObject layerObj)
    {
        if (layerObj == null)
        {
            return;
        }
        Transform layer = layerObj.transform;
        for (int i = 0; i < layer.childCount; i++)
        {
            GameObject child = layer.GetChild(i).gameObject;
            if (child != showObj && child.activeSelf)
            {
                child.SetActive(false);
            }
        }
        if (showObj != null)
        {
            showObj.SetActive(true);
        }
    }

    Transform GetLayer(string sLayerName)
    {
        MainSceneLoader loader = MainSceneLoader.f_instance;
        if (loader == null)
        {
            return null;
        }
        switch (sLayerName)
        {
            case "UILayerA":
                return loader._uiLayerA;
            case "UILayerB":
                return loader._uiLayerB;
            case "UILayerC":
                return loader._uiLayerC;
            case "UILayerD":
                return loader._uiLayerD;
        }
        return null;
    }
}
