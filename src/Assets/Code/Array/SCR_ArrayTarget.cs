/*
 * Finds, among a list of scene objects, the one nearest to a given transform.
 */
namespace Assets.Code.Array
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class SCR_ArrayTarget : MonoBehaviour
    {
        public List<GameObject> _lstArrayTarget;

        /// <summary>
        /// Scans the list linearly by straight-line distance, and the strict comparison keeps the
        /// earlier entry on ties. The list needs at least one entry, because index starts at -1 and
        /// is set only inside the loop.
        /// </summary>
        public Transform GetNearestArrayTarget(Transform trans)
        {
            int count = this._lstArrayTarget.Count;
            int index = -1;
            float minDistance = float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                float distance = Vector3.Distance(trans.position, this._lstArrayTarget[i].transform.position);
                if (minDistance > distance)
                {
                    minDistance = distance;
                    index = i;
                }
            }
            return this._lstArrayTarget[index].transform;
        }
    }
}
