// Stand-in for Unity's Animator, AnimatorStateInfo, legacy Animation, AnimationState, AnimationClip and
// WrapMode. There are no controllers or clips: an Animator keeps its parameters and the state last
// started by Play/CrossFade, and that state's time runs with the game clock (scaled, or unscaled for
// AnimatorUpdateMode.UnscaledTime) times speed; every state is 1 s long. A legacy Animation plays named
// states the same way (a state is made on first use, 1 s long unless a clip with a length was added), and
// stops a non-looping state at its end.
//
// What the controller and its clips would add comes from two serialized lists, written in the prefab of
// the model (the format of stubs/UnityEngine/Core/PrefabLoader.cs, values separated by '|'):
//   m_Transitions   "Param=Value:State": setting the int (or bool, 1/0) parameter Param to Value starts
//                   State, as a controller's transition from Any State would. Setting it to a value with
//                   no entry leaves the current state playing.
//   m_Events        "State:Event,Event(arg),...": the animation events of State's clip. They all fire once,
//                   in order, when the state reaches its end (1 s after it was started, or restarted by
//                   Play/CrossFade/a transition), sent like Unity's animation events: by name to the
//                   scripts on the Animator's object (GameObject.SendMessage), with the int, float or
//                   string argument if one is given. The state then stays at its end until another starts.
// The events are checked once a frame, after Update (EngineLoop.Updating), for every enabled Animator
// that has some.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct AnimatorStateInfo
    {
        private readonly int m_FullPath;
        private readonly int m_Name;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;
        private readonly float m_Speed;
        private readonly bool m_Loop;
        private readonly string m_StateName;
        private readonly string m_LayerName;

        internal AnimatorStateInfo(string layerName, string stateName, float normalizedTime, float length, float speed, bool loop)
        {
            m_LayerName = layerName;
            m_StateName = stateName ?? "";
            m_Name = Animator.StringToHash(m_StateName);
            m_FullPath = Animator.StringToHash(layerName + "." + m_StateName);
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        /// <summary>True for the state's name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            if (name == null || m_StateName == null)
            {
                return false;
            }
            return name == m_StateName || name == m_LayerName + "." + m_StateName;
        }

        /// <summary>
        /// No state has a tag in this stub, so IsTag is false for every tag and tagHash is 0,
        /// whereas Unity compares with the tag set on the state in the controller.
        /// </summary>
        public bool IsTag(string tag)
        {
            return false;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        /// <summary>
        /// Fixed at 1 in this stub. In Unity it is the value of the state's speed multiplier
        /// parameter.
        /// </summary>
        public float speedMultiplier { get { return 1f; } }
        public int tagHash { get { return 0; } }
        public bool loop { get { return m_Loop; } }
    }

    public class Animator : Behaviour
    {
        private const float kStateLength = 1f;
        private const string kLayerName = "Base Layer";

        [SerializeField]
        private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField]
        private bool m_ApplyRootMotion;

        [System.NonSerialized]
        private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        [System.NonSerialized]
        private float m_Speed = 1f;
        [System.NonSerialized]
        private string m_State = "";
        [System.NonSerialized]
        private float m_StateTime;
        [System.NonSerialized]
        private float m_LastSample = float.NaN;

        // the controller's transitions and the clips' events (see the top of this file)
        [SerializeField]
        private string[] m_Transitions = new string[0];
        [SerializeField]
        private string[] m_Events = new string[0];
        // whether the current state's events have been sent
        [System.NonSerialized]
        private bool m_EventsSent;

        private static readonly List<Animator> s_WithEvents = new List<Animator>();
        private static bool s_Hooked;

        public static int StringToHash(string name)
        {
            // a stable hash (Unity's is CRC32-based; only equality matters to the callers)
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "")
                {
                    h = (h ^ c) * 16777619;
                }
                return (int)h;
            }
        }

        public AnimatorUpdateMode updateMode
        {
            get { return m_UpdateMode; }
            set
            {
                Advance();
                m_UpdateMode = value;
                m_LastSample = Now();
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Advance();
                m_Speed = value;
            }
        }

        public bool applyRootMotion
        {
            get { return m_ApplyRootMotion; }
            set { m_ApplyRootMotion = value; }
        }

        public bool isInitialized
        {
            get { return gameObject.activeInHierarchy; }
        }

        private float Now()
        {
            return m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
        }

        // moves the state's time on to now; an animator that is off or inactive does not advance
        private void Advance()
        {
            float now = Now();
            if (!float.IsNaN(m_LastSample) && isActiveAndEnabled)
            {
                m_StateTime += (now - m_LastSample) * m_Speed;
            }
            m_LastSample = now;
        }

        // ---- states ----

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The layer argument is ignored, since there is only Base Layer. Playing a state on any
        /// layer replaces the one current state, unlike Unity, where each layer keeps its own.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Advance();
            bool same = m_State == stateName;
            m_State = stateName ?? "";
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                m_StateTime = normalizedTime * kStateLength;
                m_EventsSent = m_StateTime >= kStateLength;
            }
            else if (!same)
            {
                m_StateTime = 0f;
                m_EventsSent = false;
            }
            Watch();
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// transitionDuration and layer are ignored. The new state starts at once, with no blend
        /// from the old one, unlike Unity's CrossFade, which blends over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Advance();
            m_State = stateName ?? "";
            m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * kStateLength;
            m_EventsSent = m_StateTime >= kStateLength;
            Watch();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            // The length is always 1 s and loop is always false here. In Unity both come from the
            // state's clip.
            return new AnimatorStateInfo(kLayerName, m_State, m_StateTime / kStateLength, kStateLength, m_Speed, false);
        }

        /// <summary>
        /// Always false, because CrossFade switches at once. In Unity the layer reports true while
        /// a crossfade or transition is blending.
        /// </summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>
        /// Leaves no state playing (empty name), and does not clear m_EventsSent or the parameters.
        /// Unity's Rebind instead returns the animator to its controller's default state.
        /// </summary>
        public void Rebind()
        {
            Advance();
            m_State = "";
            m_StateTime = 0f;
        }

        public void Update(float deltaTime)
        {
            Advance();
            m_StateTime += deltaTime * m_Speed;
        }

        // ---- transitions and events ----

        // a transition "Param=Value:State" of the parameter just set starts its state
        private void Transit(string name, int value)
        {
            string key = name + "=" + value + ":";
            foreach (string t in m_Transitions)
            {
                if (t != null && t.StartsWith(key, StringComparison.Ordinal))
                {
                    Play(t.Substring(key.Length).Trim(), -1, 0f);
                    return;
                }
            }
        }

        // an Animator with events is checked each frame
        private void Watch()
        {
            if (m_Events.Length == 0 || s_WithEvents.Contains(this))
            {
                return;
            }
            s_WithEvents.Add(this);
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.Updating += SendDueEvents;
            }
        }

        private static void SendDueEvents()
        {
            foreach (Animator a in s_WithEvents.ToArray())
            {
                if (IsNull(a))
                {
                    s_WithEvents.Remove(a);
                    continue;
                }
                if (!a.isActiveAndEnabled || a.m_EventsSent)
                {
                    continue;
                }
                a.Advance();
                if (a.m_StateTime >= kStateLength)
                {
                    a.m_EventsSent = true;
                    a.SendEvents(a.m_State);
                }
            }
        }

        // the events of the state's clip, in order; a handler that starts another state ends the list
        private void SendEvents(string state)
        {
            string prefix = state + ":";
            foreach (string e in m_Events)
            {
                if (e == null || !e.StartsWith(prefix, StringComparison.Ordinal))
                {
                    continue;
                }
                foreach (string one in e.Substring(prefix.Length).Split(','))
                {
                    string name = one.Trim();
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    object arg = null;
                    int open = name.IndexOf('(');
                    if (open > 0 && name.EndsWith(")", StringComparison.Ordinal))
                    {
                        string text = name.Substring(open + 1, name.Length - open - 2);
                        name = name.Substring(0, open);
                        int i;
                        float f;
                        if (int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i))
                        {
                            arg = i;
                        }
                        else if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
                        {
                            arg = f;
                        }
                        else
                        {
                            arg = text;
                        }
                    }
                    if (IsNull(this) || !gameObject.activeInHierarchy || m_State != state)
                    {
                        return;
                    }
                    gameObject.SendMessage(name, arg);
                }
            }
        }

        // ---- parameters ----

        private T GetParam<T>(int id, T fallback)
        {
            object v;
            return m_Parameters.TryGetValue(id, out v) && v is T ? (T)v : fallback;
        }

        public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; Transit(name, value); }
        /// <summary>
        /// Setting a parameter by hash id starts no transition, because only the name overloads
        /// look in m_Transitions. In Unity both forms drive the controller alike; the same holds
        /// for SetBool.
        /// </summary>
        public void SetInteger(int id, int value) { m_Parameters[id] = value; }
        public int GetInteger(string name) { return GetParam(StringToHash(name), 0); }
        public int GetInteger(int id) { return GetParam(id, 0); }

        public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Parameters[id] = value; }
        public float GetFloat(string name) { return GetParam(StringToHash(name), 0f); }
        public float GetFloat(int id) { return GetParam(id, 0f); }

        public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; Transit(name, value ? 1 : 0); }
        public void SetBool(int id, bool value) { m_Parameters[id] = value; }
        public bool GetBool(string name) { return GetParam(StringToHash(name), false); }
        public bool GetBool(int id) { return GetParam(id, false); }

        /// <summary>
        /// A trigger here stays true until ResetTrigger. In Unity a transition that uses the
        /// trigger resets it automatically.
        /// </summary>
        public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Parameters[id] = true; }
        public void ResetTrigger(string name) { m_Parameters.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Parameters.Remove(id); }
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Settable here, and 1 s for a new clip. In Unity, length is read-only and comes from the
        /// clip's curves.
        /// </summary>
        public float length { get; set; }
        public float frameRate { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }

        public AnimationClip()
        {
            length = 1f;
            frameRate = 60f;
            legacy = true;
        }
    }

    public sealed class AnimationState
    {
        private readonly Animation m_Animation;
        private float m_Time;
        [System.NonSerialized]
        private float m_LastSample = float.NaN;
        [System.NonSerialized]
        private float m_Speed = 1f;

        internal bool m_Playing;

        internal AnimationState(Animation animation, string name, AnimationClip clip)
        {
            m_Animation = animation;
            this.name = name;
            this.clip = clip;
            weight = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }

        public bool enabled
        {
            get { return m_Playing; }
            set
            {
                Advance();
                m_Playing = value;
            }
        }

        public float length
        {
            get { return clip != null && clip.length > 0f ? clip.length : 1f; }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Advance();
                m_Speed = value;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                Advance();
                m_Time = value;
            }
        }

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        private WrapMode EffectiveWrap()
        {
            return wrapMode == WrapMode.Default ? m_Animation.wrapMode : wrapMode;
        }

        internal void Advance()
        {
            float now = Time.time;
            if (!float.IsNaN(m_LastSample) && m_Playing && m_Animation != null && m_Animation.isActiveAndEnabled)
            {
                m_Time += (now - m_LastSample) * m_Speed;
                WrapMode wrap = EffectiveWrap();
                if ((wrap == WrapMode.Once || wrap == WrapMode.Default) && m_Time >= length)
                {
                    // a clip played once stops and rewinds at its end
                    m_Time = 0f;
                    m_Playing = false;
                }
            }
            m_LastSample = now;
        }

        internal void Start()
        {
            Advance();
            m_Playing = true;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField]
        private AnimationClip m_Clip;
        [SerializeField]
        private bool m_PlayAutomatically = true;
        [SerializeField]
        private WrapMode m_WrapMode = WrapMode.Default;

        [System.NonSerialized]
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        /// <summary>
        /// Stored only: nothing in this stub plays the default clip when the object starts, which
        /// Unity does when this is true.
        /// </summary>
        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    s.Advance();
                    if (s.m_Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private string DefaultName()
        {
            return m_Clip != null ? m_Clip.name : "";
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        // states are made on first use: the clips themselves are not in the stand-in
        private AnimationState GetOrCreate(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                AnimationClip c = m_Clip != null && m_Clip.name == name ? m_Clip : null;
                s = new AnimationState(this, name, c);
                m_States.Add(s);
            }
            return s;
        }

        public AnimationState this[string name]
        {
            // An unknown name gets a new state here (see GetOrCreate), whereas Unity's indexer
            // gives null for a name with no clip.
            get { return GetOrCreate(name); }
        }

        public bool Play()
        {
            return Play(DefaultName());
        }

        public bool Play(PlayMode mode)
        {
            return Play(DefaultName(), mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Always returns true, since any name gets a state. Unity's Play returns false when there
        /// is no clip of that name to play.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = GetOrCreate(animation ?? "");
            foreach (AnimationState s in m_States)
            {
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            if (!target.m_Playing)
            {
                target.time = 0f;
            }
            target.Start();
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// fadeLength is ignored. The animation starts at once and the others stop at once, instead
        /// of blending over fadeLength as in Unity.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                return false;
            }
            s.Advance();
            return s.m_Playing;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States)
            {
                s.time = 0f;
            }
        }

        public void Rewind(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                s.time = 0f;
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's Sample writes the current animation state to
        /// the object.
        /// </summary>
        public void Sample()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = Find(newName);
            if (old != null)
            {
                m_States.Remove(old);
            }
            m_States.Add(new AnimationState(this, newName, clip));
        }

        public void RemoveClip(string clipName)
        {
            AnimationState old = Find(clipName);
            if (old != null)
            {
                m_States.Remove(old);
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        /// <summary>
        /// Counts states, including those made on first use by Play, CrossFade or the indexer.
        /// Unity counts only the clips added to the component.
        /// </summary>
        public int GetClipCount()
        {
            return m_States.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return m_States.GetEnumerator();
        }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
