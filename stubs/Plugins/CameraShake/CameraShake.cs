// Stand-in for Thinksquirrel's Camera Shake (ThinksquirrelSoftware.Utilities.CameraShake).
// The static Shake() shakes, for every enabled CameraShake, the cameras of its list (when the list is empty:
// the camera on its own object, else Camera.main) with that component's settings; isShaking is true while any
// shake runs. A shake is numberOfShakes swings, each 10 / speed seconds long, whose size starts at distance
// and shrinks by the factor (1 - decay) each swing, along a random direction scaled by shakeAmount in the
// camera's own axes. Each frame (LateUpdate) the camera's position is its resting position plus the offset;
// at the end it is put back at rest. A camera moved by someone else in the meantime keeps that move as its new
// resting position.
using System.Collections.Generic;
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        public List<Camera> cameras = new List<Camera>();
        public int numberOfShakes = 2;
        public Vector3 shakeAmount = Vector3.one;
        public float distance = 0.10f;
        public float speed = 50.00f;
        public float decay = 0.20f;
        public bool multiplyByTimeScale = true;

        private static readonly List<CameraShake> ms_Instances = new List<CameraShake>();

        // One shaken camera: where it rests and where the shake last put it.
        private class ShakenCamera
        {
            public Transform m_Transform;
            public Vector3 m_RestPos;
            public Vector3 m_SetPos;
        }

        private readonly List<ShakenCamera> m_Shaken = new List<ShakenCamera>();
        private bool m_bShaking;
        private int m_iShakeIndex;
        private float m_fShakeTime;
        private Vector3 m_ShakeDir;

        public static bool isShaking
        {
            get
            {
                foreach (CameraShake c in ms_Instances)
                {
                    if (c != null && c.m_bShaking)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static void Shake()
        {
            foreach (CameraShake c in ms_Instances.ToArray())
            {
                if (c != null)
                {
                    c.DoShake();
                }
            }
        }

        private void DoShake()
        {
            if (numberOfShakes <= 0 || speed <= 0f)
            {
                return;
            }
            foreach (Camera cam in ShakeTargets())
            {
                if (m_Shaken.Find(s => s.m_Transform == cam.transform) == null)
                {
                    ShakenCamera s = new ShakenCamera();
                    s.m_Transform = cam.transform;
                    s.m_RestPos = s.m_Transform.position;
                    s.m_SetPos = s.m_RestPos;
                    m_Shaken.Add(s);
                }
            }
            m_bShaking = true;
            m_iShakeIndex = 0;
            m_fShakeTime = 0f;
            NewDirection();
        }

        private List<Camera> ShakeTargets()
        {
            List<Camera> list = new List<Camera>();
            foreach (Camera cam in cameras)
            {
                if (cam != null)
                {
                    list.Add(cam);
                }
            }
            if (list.Count == 0)
            {
                Camera own = GetComponent<Camera>();
                Camera cam = own != null ? own : Camera.main;
                if (cam != null)
                {
                    list.Add(cam);
                }
            }
            return list;
        }

        private void StopShake()
        {
            m_bShaking = false;
            foreach (ShakenCamera s in m_Shaken)
            {
                if (s.m_Transform != null && s.m_Transform.position == s.m_SetPos)
                {
                    s.m_Transform.position = s.m_RestPos;
                }
            }
            m_Shaken.Clear();
        }

        private void NewDirection()
        {
            Vector3 r = Random.insideUnitSphere;
            m_ShakeDir = new Vector3(r.x * shakeAmount.x, r.y * shakeAmount.y, r.z * shakeAmount.z);
        }

        void OnEnable()
        {
            if (!ms_Instances.Contains(this))
            {
                ms_Instances.Add(this);
            }
        }

        void OnDisable()
        {
            StopShake();
            ms_Instances.Remove(this);
        }

        void LateUpdate()
        {
            if (!m_bShaking)
            {
                return;
            }
            float swing = 10f / speed;
            m_fShakeTime += multiplyByTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
            while (m_fShakeTime >= swing)
            {
                m_fShakeTime -= swing;
                m_iShakeIndex++;
                if (m_iShakeIndex >= numberOfShakes)
                {
                    StopShake();
                    return;
                }
                NewDirection();
            }
            float size = distance * Mathf.Pow(1f - decay, m_iShakeIndex);
            Vector3 offset = m_ShakeDir * (size * Mathf.Sin(Mathf.PI * m_fShakeTime / swing));
            foreach (ShakenCamera s in m_Shaken)
            {
                if (s.m_Transform == null)
                {
                    continue;
                }
                if (s.m_Transform.position != s.m_SetPos)
                {
                    // Moved by the game's own camera code since the last frame: that is where it rests now.
                    s.m_RestPos = s.m_Transform.position;
                }
                s.m_Transform.position = s.m_RestPos + s.m_Transform.rotation * offset;
                s.m_SetPos = s.m_Transform.position;
            }
        }
    }
}
