/*
 * Hides two line renderers in play and, during the editor's gizmo pass, moves two pairs of point
 * objects to configured Z depths and draws a line between each pair. The component exposes itself
 * through a static field while it exists, and it holds public distance and hero spawn X values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图宽度的限制
/// </summary>
/// 
namespace Assets.Code.MapWidthLimit
{
    class SCR_MapWidthLimit : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so the most recently woken instance wins.
        /// </summary>
        public static SCR_MapWidthLimit ms_instance;

        public float ms_fMoveDis = 75.5f;
        //上面的线的Z轴位置
        public float _fUpLinePosZ;
        //下面线的Z轴位置
        public float _fDownLinePosZ;

        public LineRenderer _LineUp;
        public LineRenderer _LineDown;

        public List<GameObject> _lstUpPoint;
        public List<GameObject> _lstDownPoint;


        //为双方英雄重生出的横向位置
        public float m_fSpawnMineHeroPosX = -35;
        public float m_fSpawnEnemyHeroPosX = 15;


        void Awake()
        {
            ms_instance = this;

            // The lines stay hidden during play.
            _LineUp.gameObject.SetActive(false);
            _LineDown.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each point list needs at least two entries or indexing throws. Only Z is overwritten: a
        /// point at (10, 0, 3) with _fUpLinePosZ 40 becomes (10, 0, 40).
        /// </summary>
        void OnDrawGizmos()
        {
            _lstUpPoint[0].transform.position = new Vector3(_lstUpPoint[0].transform.position.x, _lstUpPoint[0].transform.position.y, _fUpLinePosZ);
            _lstUpPoint[1].transform.position = new Vector3(_lstUpPoint[1].transform.position.x, _lstUpPoint[1].transform.position.y, _fUpLinePosZ);
                       
            _lstDownPoint[0].transform.position = new Vector3(_lstDownPoint[0].transform.position.x, _lstDownPoint[0].transform.position.y, _fDownLinePosZ);
            _lstDownPoint[1].transform.position = new Vector3(_lstDownPoint[1].transform.position.x, _lstDownPoint[1].transform.position.y, _fDownLinePosZ);

            // Endpoints are read after the Z snap so the lines follow the moved points.
            _LineUp.SetPosition(0, _lstUpPoint[0].transform.position);
            _LineUp.SetPosition(1, _lstUpPoint[1].transform.position);

            _LineDown.SetPosition(0, _lstDownPoint[0].transform.position);
            _LineDown.SetPosition(1, _lstDownPoint[1].transform.position);
        }
        void OnDestroy()
        {
            ms_instance = null;
        }
    }
}
