// Stand-in for Thinksquirrel's Camera Shake (ThinksquirrelSoftware.Utilities.CameraShake).
// The static Shake() shakes the camera of every enabled CameraShake with that component's settings; isShaking
// is true while any shake runs. A shake is numberOfShakes swings, each 10 / speed seconds long, whose size
// starts at distance and shrinks by the factor (1 - decay) each swing. Nothing is drawn, so the shake's
// offset is kept in shakeOffset (the position the view would be pushed by this frame) and the camera's
// transform is not moved (the game's own camera code keeps steering it).
using System.Collections.Generic;
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        public int numberOfShakes = 2;
        public Vector3 shakeAmount = Vector3.one;
        public Vector3 rotationAmount = Vector3.one;
        public float distance = 0.10f;
        public float speed = 50.00f;
        public float decay = 0.20f;
        public bool multiplyByTimeScale = true;

        private static readonly List<CameraShake> ms_Instances = new List<CameraShake>();

        private bool m_bShaking;
        private int m_iShakeIndex;
        private float m_fShakeTime;
        private Vector3 m_ShakeDir;
        private Vector3 m_ShakeOffset;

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

        public bool IsShaking()
        {
            return m_bShaking;
        }

        /// The offset the shake gives the view this frame (zero when still).
        public Vector3 shakeOffset
        {
            get { return m_ShakeOffset; }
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

        public static void CancelShake()
        {
            foreach (CameraShake c in ms_Instances.ToArray())
            {
                if (c != null)
                {
                    c.StopShake();
                }
            }
        }

        private void DoShake()
        {
            if (numberOfShakes <= 0 || speed <= 0f)
            {
                return;
            }
            m_bShaking = true;
            m_iShakeIndex = 0;
            m_fShakeTime = 0f;
            NewDirection();
        }

        private void StopShake()
        {
            m_bShaking = false;
            m_ShakeOffset = Vector3.zero;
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
            m_ShakeOffset = m_ShakeDir * (size * Mathf.Sin(Mathf.PI * m_fShakeTime / swing));
        }
    }
}
