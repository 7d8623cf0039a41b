using UnityEngine;

/// <summary>
/// 头顶UI跟随: keeps this UI object over a target in the 3D scene, mapping the target's place in
/// the game camera's view onto the same place in the UI camera's view.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
    //跟随目标
    public Transform target;

    //场景相机
    public Camera gameCamera;

    //UI相机
    public Camera uiCamera;

    //不可见时是否禁用
    public bool disableIfInvisible = true;

    private Transform m_Transform;

    private bool m_bVisible = true;

    void Awake()
    {
        m_Transform = transform;
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null)
        {
            return;
        }
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        // In front of the camera and inside the view rectangle.
        bool bVisible = (gameCamera.orthographic || pos.z > 0f) && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
        if (disableIfInvisible && bVisible != m_bVisible)
        {
            m_bVisible = bVisible;
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.SetActive(bVisible);
            }
        }
        if (bVisible || !disableIfInvisible)
        {
            Vector3 uiPos = uiCamera.ViewportToWorldPoint(pos);
            uiPos.z = m_Transform.position.z;
            m_Transform.position = uiPos;
        }
    }
}
