// Stand-in for DOTween (namespace DG.Tweening): the shortcut tweens the game calls (DOLocalMove, DOLocalMoveY,
// DOScale on a Transform or RectTransform) and OnComplete.
// Tweens are run by the engine stand-in's frame loop (EngineLoop.Updating, once a frame after the scripts'
// Update): each frame a tween moves its value by Time.deltaTime along DOTween's default ease (OutQuad), from
// the value it finds on its first frame to the end value, and calls its OnComplete callback on the frame it
// arrives. A tween whose target is destroyed is killed without completing, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        private static readonly List<Tween> ms_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            ms_Tweens.Add(t);
            // Subscribed again each time: the engine's Reset forgets its subscribers.
            EngineLoop.Updating -= Update;
            EngineLoop.Updating += Update;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in ms_Tweens.ToArray())
            {
                if (t.m_bActive)
                {
                    EngineLoop.Guard(() => t.Step(dt));
                }
            }
            ms_Tweens.RemoveAll(t => !t.m_bActive);
        }
    }

    public abstract class Tween
    {
        internal bool m_bActive = true;
        internal TweenCallback m_OnComplete;

        internal void Step(float dt)
        {
            if (!m_bActive)
            {
                return;
            }
            if (!TargetAlive())
            {
                m_bActive = false;
                return;
            }
            if (Advance(dt))
            {
                Finish();
            }
        }

        private void Finish()
        {
            m_bActive = false;
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
        }

        internal abstract bool TargetAlive();

        // Moves the tween on by dt seconds; true when it has arrived.
        internal abstract bool Advance(float dt);
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object m_Target;
        private readonly Func<Vector3> m_Getter;
        private readonly Action<Vector3> m_Setter;
        private readonly Vector3 m_EndValue;
        private readonly bool m_bYOnly;
        private readonly float m_fDuration;
        private Vector3 m_StartValue;
        private bool m_bStarted;
        private float m_fElapsed;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool yOnly)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_bYOnly = yOnly;
            m_fDuration = duration;
        }

        internal override bool TargetAlive()
        {
            return m_Target != null;
        }

        internal override bool Advance(float dt)
        {
            if (!m_bStarted)
            {
                m_StartValue = m_Getter();
                m_bStarted = true;
            }
            m_fElapsed += dt;
            if (m_fDuration <= 0f || m_fElapsed >= m_fDuration)
            {
                Apply(1f);
                return true;
            }
            Apply(m_fElapsed / m_fDuration);
            return false;
        }

        // Sets the value at position t (0..1) of the tween.
        private void Apply(float t)
        {
            // DOTween's default ease, OutQuad.
            float e = t >= 1f ? 1f : -t * (t - 2f);
            Vector3 v = Vector3.LerpUnclamped(m_StartValue, m_EndValue, e);
            if (m_bYOnly)
            {
                Vector3 cur = m_Getter();
                cur.y = v.y;
                v = cur;
            }
            m_Setter(v);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.m_OnComplete = action;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Start(new Tweener(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, true));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Start(new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, false));
        }

        private static Tweener Start(Tweener t)
        {
            DOTween.Add(t);
            return t;
        }
    }
}
