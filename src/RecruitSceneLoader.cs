/*
 * Sets up the manual recruit scene: places the message box and starts recruit UI through
 * MainUIManager, then scales the UI camera, SceneRoot and SceneCam by SetAnchor's factor;
 * OnDestroy releases resources.
 */
using UnityEngine;

/// <summary>
/// 手动招募资源管理类(挂载在抽卡界面上)。
/// </summary>
public class RecruitSceneLoader : SceneLoaderBase
{
	/// <summary>
	/// 场景摄像机
	/// </summary>
	public Camera SceneCam;
	/// <summary>
	/// 场景根节点
	/// </summary>
	public Transform SceneRoot;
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
			// With multiply 1.25, the root scales to 0.8 in x and y, and the camera moves down by
			// 0.25*1.25*0.48 = 0.15, the opposite direction to the main scene's shift.
			SceneRoot.localScale = new Vector3(1/multiply, 1/multiply, 1);

			Vector3 pos = SceneCam.transform.localPosition;
			SceneCam.transform.localPosition = new Vector3(pos.x, pos.y - (multiply-1) * multiply * 0.48f, pos.z);
		}
    }

    #endregion

    #region ---Private---
	/// <summary>
	/// 释放场景资源
	/// </summary>
    void OnDestroy()
    {
        PanelStackManager.ClearStack();
        Resources.UnloadUnusedAssets();
    }

    private void LoadUI()
    {
		MsgBoxPanel.GetInst().m_Transform.localPosition = new Vector3(0, 20, 0); 
		MainUIManager.f_instance.RecruitInit (true);
    }
    #endregion
    #endregion

}
