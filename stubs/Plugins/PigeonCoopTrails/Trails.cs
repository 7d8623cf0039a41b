// Stand-in for PigeonCoopToolkit's Better Trails (PigeonCoopToolkit.Effects.Trails: Trail, SmokePlume).
// Nothing is drawn: a trail keeps whether it emits and a count of the points it has laid since it was cleared,
// one per frame while it emits and is active.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public abstract class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit = true;

        private int m_iPointCount;

        /// Points laid since the last clear.
        public int NumSegments()
        {
            return m_iPointCount;
        }

        /// Drops every laid point; emitState becomes the new Emit.
        public void ClearSystem(bool emitState)
        {
            m_iPointCount = 0;
            Emit = emitState;
        }

        protected virtual void Update()
        {
            if (Emit)
            {
                m_iPointCount++;
            }
        }
    }

    public class Trail : TrailRenderer_Base
    {
    }

    public class SmokePlume : TrailRenderer_Base
    {
        public float TimeBetweenPoints = 0.1f;
        public Vector3 ConstantForce = Vector3.up * 0.5f;
        public float RandomForceScale = 0.05f;
        public int MaxNumberOfPoints = 50;
    }
}
