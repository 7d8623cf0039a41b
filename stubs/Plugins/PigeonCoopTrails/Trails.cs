// Stand-in for PigeonCoopToolkit's Better Trails (PigeonCoopToolkit.Effects.Trails: Trail, SmokePlume).
// Nothing is drawn, so a trail has no points to lay: it keeps only whether it emits, which ClearSystem sets
// anew when it drops the trail.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public abstract class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit = true;

        /// Drops the trail laid so far; emitState becomes the new Emit.
        public void ClearSystem(bool emitState)
        {
            Emit = emitState;
        }
    }

    public class Trail : TrailRenderer_Base
    {
    }

    public class SmokePlume : TrailRenderer_Base
    {
    }
}
