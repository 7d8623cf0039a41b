/*
 * Draws a LineRenderer through the spine bones of a list of targets while a named skill effect
 * lasts on the first of them. SetInfo activates the object, sizes the vertex count and keeps the
 * caller's list by reference; Update moves each vertex every frame. Dead targets are dropped one
 * per frame, and ClearLine runs once the list is empty or the effect's remaining time reaches
 * zero, emptying that shared list, despawning and deactivating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 连接线类
/// </summary>
public class ConnectLine : MonoBehaviour
{
    public UnityEngine.LineRenderer lineRenderer;
	List<FightBase> _listAims;
    Transform _transform;
    string _skillInfoName;
    /// <summary>
    /// While false, ClearLine returns without doing anything; SetInfo holds it false during setup.
    /// </summary>
    bool _bClearLine = true;

    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        if (_listAims != null && _listAims.Count > 0)
        {
            for (int i = 0; i < _listAims.Count; i++)
            {
                FightBase fb = _listAims[i];
                if (fb.m_CharData.m_fCurHp < 0 || fb.m_CharData.m_enumState == Enum_CharState.Dead || fb.m_CharData.m_enumState == Enum_CharState.Corpse)
                {
                    // After removing one target the indices no longer match the vertices, so the
                    // frame ends and positions are rewritten next frame.
                    _listAims.Remove(fb);
                    lineRenderer.SetVertexCount(_listAims.Count);
                    return;
                }
                Vector3 vPos = _listAims[i].m_BoneInfo.BipSpine1.position;
                lineRenderer.SetPosition(i, vPos);
            }
            // Only the first target's remaining time for this skill decides when the whole line is
            // cleared.
            float fTimeCount = _listAims[0].m_SkillEffect.GetLastSec(_skillInfoName);
            if (fTimeCount <= 0)
            {
                ClearLine();
                return;
            }
        }
        else
        {
            ClearLine();
        }
    }

    /// <summary>
    /// 清空线条
    /// </summary>
    public void ClearLine()
    {
        if (!_bClearLine)
        {
            return;
        }
        if (_listAims != null)
        {
            _listAims.Clear();
            // Nulling the field makes the next Update take the empty branch.
            _listAims = null;
        }
        if (PoolHandler.GetInst().spawnPool.IsSpawned(_transform))
        {
            PoolHandler.GetInst().spawnPool.Despawn(_transform);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 赋值连线位置
    /// </summary>
    public void SetInfo(List<FightBase> listAim, float fLong, string sSkillName)
	{
        _bClearLine = false;
        _skillInfoName = sSkillName;
        gameObject.SetActive(true);
		lineRenderer.SetVertexCount(listAim.Count);
        _listAims = listAim;
        _bClearLine = true;
	}
}
