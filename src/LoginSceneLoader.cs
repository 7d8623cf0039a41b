/*
 * Sets up the login scene: scales this object's camera by SetAnchor's factor, loads the tips
 * manager only on the first entry, and clears the panel stack and unused assets when destroyed.
 */
using UnityEngine;

//登陆界面的场景 
public class LoginSceneLoader : SceneLoaderBase
{
    #region ---Methods---
    #region ---Public---
    protected override void AwakeInit()
    {
		float multiply = 1.0f;
		SetAnchor (ref multiply);
        LoadUI();
		if (multiply != 1.0f)
		{
			_transform.GetComponent<Camera>().orthographicSize = multiply;
			_transform.GetComponent<Camera>().orthographicSize = multiply;
		}
    }

    #endregion

    #region ---Private---
	/// <summary>
	/// 释放场景资源
	/// </summary>
    override protected void Destroyed()
    {
        PanelStackManager.ClearStack();
        Resources.UnloadUnusedAssets();
    }

    protected override void LoadUI(Transform cam1 = null, Transform cam2 = null)
    {
        // The TipsManager prefab goes under this object only while
        // ApplicationEntry.bFirstIntoLoginScene is true; on later entries nothing is loaded here.
        if (ApplicationEntry.bFirstIntoLoginScene)
        {
            LoadPrefab("UI_Prefabs/Common/TipsManager", Vector3.zero, _transform);
        }
    }
    #endregion
    #endregion

}
