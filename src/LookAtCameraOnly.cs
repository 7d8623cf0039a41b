/*
 * Each frame, sets this object's world rotation to the fixed Euler angles in Rot, overriding any
 * rotation from its parent.
 */
using UnityEngine;

public class LookAtCameraOnly : MonoBehaviour
{
    Transform _transform;

    public Vector3 Rot;

    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        _transform.rotation = Quaternion.Euler(Rot);
    }
}
