/*
 * Keeps a stack of open panels in four parallel static lists indexed together, recording each
 * panel's original local position, its camera and an optional focus callback. Pushing a panel
 * hides the previous top by moving it to z -20000 and deactivating its camera, or disables the
 * scene camera when the stack was empty. Popping the top restores the panel below, reactivates its
 * camera and runs its focus callback, or re-enables the scene camera. ClearStack puts every panel
 * back and forgets the scene camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelStackManager {
    private static List<Vector3> _zPosList = new List<Vector3>();
    private static List<Transform> _transList = new List<Transform>();
    private static List<Camera> _camList = new List<Camera>();
    private static List<FocusCallback> _focusCbList = new List<FocusCallback>();
    private static Camera _sceneCam;

    public static void PushPanel(Transform trans,Camera cam = null, FocusCallback focusCb = null)
    {
        _PushPanel(trans, false, cam, focusCb);
    }

    /// <summary>
    /// Records the push at once but returns a delegate that hides the previous top only when
    /// invoked, so the caller can defer it; it returns null when nothing needs hiding.
    /// </summary>
    public static PushPanelStepCallback PushPanelStep(Transform trans, Camera cam = null, FocusCallback focusCb = null)
    {
        return _PushPanel(trans, true, cam, focusCb);
    }

    static void HidePanel(Transform t, Camera c)
    {
        if (c)
            c.gameObject.SetActive(false);
        // Moves the panel far back on z instead of deactivating it; PopPanel and ClearStack
        // restore the recorded position.
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, -20000f);
    }
    
    static PushPanelStepCallback _PushPanel(Transform trans, bool bStep, Camera cam, FocusCallback focusCb)
    {
        PushPanelStepCallback returnCB = null;
        int count = _zPosList.Count;
        if (count > 0)
        {
            bool bRet = true;
            Transform theTrans = null;
            Camera theCam = null;
            FocusCallback topCallback = null;
            for (int i = 0; i < count; ++i)
            {
                theTrans = _transList[i];
                theCam = _camList[i];
                topCallback = _focusCbList[i];
                // A panel already in the stack first has its old entry removed, with its position
                // and camera restored, and the new top becomes the panel to hide. With A,B,C
                // pushing B removes B, hides C and adds B after C. Without a duplicate, the loop
                // ends on the top entry.
                if (theTrans.Equals(trans))//移除重复项
                {
                    _transList[i].localPosition = _zPosList[i];
                    if (theCam)
                        theCam.gameObject.SetActive(true);
                    _transList.RemoveAt(i);
                    _zPosList.RemoveAt(i);
                    _camList.RemoveAt(i);
                    _focusCbList.RemoveAt(i);
                    //将当前最上层的界面恢复
                    if (_zPosList.Count > 0)
                    {
                        theTrans = _transList[_zPosList.Count - 1];
                        theCam = _camList[_camList.Count - 1];
                    }
                    else
                        bRet = false;
                    break;
                }
            }

            //移走当前最上层的界面
            if (bRet)
            {
                if (bStep)
                {
                    returnCB = delegate()
                    {
                        HidePanel(theTrans, theCam);
                    };
                }
                else
                {
                    HidePanel(theTrans, theCam);
                }
            }
             
        }
        else if (null != _sceneCam)//禁用场景摄像机
            _sceneCam.enabled = false;

        //记录当前状态
        _transList.Add(trans);
        // Captured at push time, before anything hides this panel, so it is the position restored
        // later.
        _zPosList.Add(trans.localPosition);
        _camList.Add(cam);
        _focusCbList.Add(focusCb);

        return returnCB;
    }

    public static void PopPanel(Transform trans)
    {
        Camera camReturn = null;
        FocusCallback topCallback = null;
        int iCount = _zPosList.Count;
        if (iCount > 0)
        {
            Transform theTrans = null;
            // Searches from the top down and removes only the nearest match; popping a panel below
            // the top restores that panel but leaves the top one as it is.
            for (int i = iCount - 1; i >= 0; --i)
            {
                theTrans = _transList[i];
                if (theTrans.Equals(trans))
                {
                    _transList[i].localPosition = _zPosList[i];
                    camReturn = _camList[i];
                    if (camReturn)
                        camReturn.gameObject.SetActive(true);
                    _transList.RemoveAt(i);
                    _zPosList.RemoveAt(i);
                    _camList.RemoveAt(i);
                    _focusCbList.RemoveAt(i);
                    //判断是否为顶层项
                    if (i == iCount - 1)
                    {
                        if (iCount > 1)
                        {
                            // After the former top is removed, index iCount - 2 is the new top, so
                            // it is brought back and its focus callback runs.
                            _transList[iCount - 2].localPosition = _zPosList[iCount - 2];
                            //执行之前注册的回掉
                            topCallback = _focusCbList[iCount - 2];
                            if (topCallback != null)
                                topCallback();
                            camReturn = _camList[iCount - 2];
                            if (camReturn)
                                camReturn.gameObject.SetActive(true);
                        }
                        else if (null != _sceneCam)//启用场景摄像机
                            _sceneCam.enabled = true;
                    }

                    break;
                }

            }
        }
    }

    public static void ClearStack()
    {
        for (int i = 0; i < _transList.Count; i++)
        {
            // Null entries are skipped, as a destroyed Transform compares equal to null; cameras
            // are left as they are.
            if (null != _transList[i])
                _transList[i].localPosition = _zPosList[i];
        }
        _transList.Clear();
        _zPosList.Clear();
        _camList.Clear();
        _focusCbList.Clear();
        _sceneCam = null;
    }

    /// <summary>
    /// Only the scene camera set here is disabled by the first push and re-enabled when the last
    /// panel is popped.
    /// </summary>
    public static void SetSceneCam(Camera cam)
    {
        _sceneCam = cam;
    }


}
