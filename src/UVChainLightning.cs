using UnityEngine;

/// <summary>
/// 闪电链: a jagged line drawn by the LineRenderer on this object from start to target, its
/// bends redrawn every frame so the bolt flickers.
/// </summary>
public class UVChainLightning : MonoBehaviour
{
    public Transform start;

    public Transform target;

    //折点数量
    public int m_iSegments = 8;

    //折点偏移
    public float m_fOffset = 0.5f;

    private LineRenderer m_LineRenderer;

    void Awake()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        if (m_LineRenderer == null || start == null || target == null)
        {
            return;
        }
        Vector3 vecStart = start.position;
        Vector3 vecEnd = target.position;
        m_LineRenderer.SetVertexCount(m_iSegments + 1);
        m_LineRenderer.SetPosition(0, vecStart);
        // Inner points lie on the straight line, each pushed sideways at random; the two ends stay
        // on the anchors.
        for (int i = 1; i < m_iSegments; i++)
        {
            Vector3 vecPoint = Vector3.Lerp(vecStart, vecEnd, (float)i / m_iSegments);
            vecPoint += Random.insideUnitSphere * m_fOffset;
            m_LineRenderer.SetPosition(i, vecPoint);
        }
        m_LineRenderer.SetPosition(m_iSegments, vecEnd);
    }
}
