/*
 * Exposes CameraShake under the Utilities/Camera Shake component menu without adding behaviour.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    [AddComponentMenu("Utilities/Camera Shake")]
    public class _CameraShake : CameraShake{}

}
