/*
 * Sets up the character creation scene: applies SetAnchor's scale factor to this object's camera
 * only when it is not 1, calls the inherited LoadUI, and on destruction clears the panel stack and
 * unloads unused assets.
 */
using UnityEngine;
using Assets.Code.Framework;


//创建角色界面的场景 
public class FirstLoginSceneLoader : SceneLoaderBase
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
    #endregion
    #endregion

}
