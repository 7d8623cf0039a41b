/// <summary>
/// 通用摄像机自动适配模块
///     允许世界或UI手动调整摄像机角度，自动适配当前屏幕分辨率下垂直方向的视野角度
///     如果尺寸相同，调整的数值将会被保留
/// </summary>

using UnityEngine;

namespace Assets.Code.Framework
{
    class SCR_CameraFit : MonoBehaviour
    {
        /// <summary>
        /// Runs once at start, so a later change of resolution is not refitted. The object is
        /// expected to carry a Camera.
        /// </summary>
        private void Start()
        {
            // Example: on a 4:3 screen the aspect is 1.333, so the scale is 1.7778 / 1.333 ≈
            // 1.333, and a 60° field of view becomes about 80°.
            Camera thisCam = gameObject.GetComponent<Camera>();
            //获得目标的屏幕宽高比  
            float aspect = (float)Screen.width / Screen.height;
            //获得目标的调整比例 ，初始屏幕宽高比跟当前屏幕的百分比  
            float tempScale = 1.7777778f / aspect;   //1.7777778=16/9
            //视野角度=摄像机初始视野角度 * scale  
            thisCam.fieldOfView = thisCam.fieldOfView * tempScale;
        }
    }
}
