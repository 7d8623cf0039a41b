/*
 * Only applies SetAnchor's scale factor to this object's camera when it is not 1; it loads no UI
 * and overrides no cleanup.
 */
using UnityEngine;

//主场景资源创建类
public class LoadingSceneLoader : SceneLoaderBase
{
    #region ---Methods---
    #region ---Public---
    protected override void AwakeInit()
    {
		float multiply = 1.0f;
		SetAnchor (ref multiply);
		if (multiply != 1.0f)
		{
			_transform.GetComponent<Camera>().orthographicSize = multiply;
		}
    }

    #endregion

    #region ---Private---

    #endregion
    #endregion

}
