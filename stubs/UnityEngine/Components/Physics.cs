// Stand-in for Unity's colliders (BoxCollider, CapsuleCollider), RaycastHit and Physics
// raycasts: no simulation. A ray is tested against the world-space box around each enabled collider on
// an active object (its local shape's corners through the transform), the nearest hit wins; the Ignore
// Raycast layer is skipped as in Unity.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // the collider's shape as a local box (centre, half size)
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 extents)
        {
            center = Vector3.zero;
            extents = new Vector3(0.5f, 0.5f, 0.5f);
        }

        // the world-space box around the local box
        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c, e;
            GetLocalBox(out c, out e);
            Transform t = transform;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            // With a rotated transform, the eight corners give an axis-aligned box larger than the
            // collider, so rays hit near its edges where Unity, which tests the rotated shape,
            // would miss.
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z));
                Vector3 w = t.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 extents)
        {
            center = m_Center;
            extents = new Vector3(Mathf.Abs(m_Size.x), Mathf.Abs(m_Size.y), Mathf.Abs(m_Size.z)) * 0.5f;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;
        [SerializeField]
        private float m_Radius = 0.5f;
        [SerializeField]
        private float m_Height = 2f;
        [SerializeField]
        private int m_Direction = 1;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        /// <summary>
        /// The capsule is tested as this box, not as its rounded shape, so a ray through a corner
        /// of the box hits here but misses in Unity.
        /// </summary>
        internal override void GetLocalBox(out Vector3 center, out Vector3 extents)
        {
            center = m_Center;
            float r = Mathf.Abs(m_Radius);
            float h = Mathf.Max(Mathf.Abs(m_Height) * 0.5f, r);
            extents = new Vector3(m_Direction == 0 ? h : r, m_Direction == 1 ? h : r, m_Direction == 2 ? h : r);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        // the nearest enabled collider on an active object, outside the Ignore Raycast layer, that the ray meets
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            bool found = false;
            hitInfo = new RaycastHit();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (c.enabled && (DefaultRaycastLayers & (1 << c.gameObject.layer)) != 0
                    && RaycastCollider(c, ray, maxDistance, out hit) && (!found || hit.m_Distance < hitInfo.m_Distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // slab test of the ray against the collider's world box
        private static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 min, max;
            c.GetWorldBox(out min, out max);
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            float tNear = 0f;
            float tFar = maxDistance;
            int nearAxis = -1;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] mins = { min.x, min.y, min.z };
            float[] maxs = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(ds[axis]) < 1e-8f)
                {
                    if (os[axis] < mins[axis] || os[axis] > maxs[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[axis] - os[axis]) / ds[axis];
                float t2 = (maxs[axis] - os[axis]) / ds[axis];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    nearAxis = axis;
                }
                if (t2 < tFar)
                {
                    tFar = t2;
                }
                if (tNear > tFar)
                {
                    return false;
                }
            }
            if (nearAxis < 0)
            {
                // a ray that starts inside a collider does not hit it, as in Unity
                return false;
            }
            Vector3 normal;
            if (nearAxis == 0)
            {
                normal = new Vector3(-Mathf.Sign(d.x), 0f, 0f);
            }
            else if (nearAxis == 1)
            {
                normal = new Vector3(0f, -Mathf.Sign(d.y), 0f);
            }
            else
            {
                normal = new Vector3(0f, 0f, -Mathf.Sign(d.z));
            }
            hit.m_Collider = c;
            hit.m_Distance = tNear;
            hit.m_Point = ray.GetPoint(tNear);
            hit.m_Normal = normal;
            return true;
        }
    }
}
