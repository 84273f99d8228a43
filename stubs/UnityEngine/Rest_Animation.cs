// Stand-in for the Unity engine: Animation and ParticleSystem (state holders with no output)
// and AnimationCurve / Keyframe / WrapMode, which evaluate for real (Hermite curves as Unity).
// Animation has no clips here: Play() marks it played and it ends at once (isPlaying false).
// A ParticleSystem plays for its duration in game time (Time.time), for ever when looping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Animation, ParticleSystem and AnimationCurve: Animation only counts Play
    /// calls and never reports playing, ParticleSystem tracks play, pause and stop against
    /// Time.time without any particles, and AnimationCurve evaluates cubic Hermite segments between
    /// its keys.
    /// </summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Animation : Behaviour
    {
        /// <summary>How many times Play was called (stand-in member, for tests).</summary>
        public int playCount { get; private set; }
        /// <summary>The clip name last asked for ("" for the default clip).</summary>
        public string lastPlayed { get; private set; }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Fixed at false here, unlike Unity, where it is true while a clip plays.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public bool Play() { return Play(""); }
        public bool Play(PlayMode mode) { return Play(""); }
        public bool Play(string animation) { playCount++; lastPlayed = animation ?? ""; return true; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public bool IsPlaying(string name) { return false; }
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Sample() { }
    }

    public class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        float m_StartTime;
        float m_PausedAt;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startDelay { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        /// <summary>
        /// Always 0 here, unlike Unity, which counts the live particles.
        /// </summary>
        public int particleCount { get { return 0; } }

        float Elapsed { get { return m_Paused ? m_PausedAt : Time.time - m_StartTime; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (loop || Elapsed < duration) return true;
                m_Playing = false;
                return false;
            }
        }

        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !isPlaying && !m_Paused; } }

        public float time
        {
            get
            {
                if (!m_Playing && !m_Paused) return 0f;
                float e = Elapsed;
                return loop && duration > 0f ? e % duration : Math.Min(e, duration);
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else m_StartTime = Time.time - value;
            }
        }

        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored here, while Unity also plays the child systems.
        /// </summary>
        public void Play(bool withChildren)
        {
            if (m_Paused) { m_Paused = false; m_StartTime = Time.time - m_PausedAt; return; }
            if (isPlaying) return;
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Elapsed;
            m_Paused = true;
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }
        /// <summary>
        /// Does nothing here, while Unity emits count particles.
        /// </summary>
        public void Emit(int count) { }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        /// <summary>
        /// Only sets time here. Unity simulates particles over t and leaves the system paused, but
        /// here a stopped system stays stopped and its time reads 0.
        /// </summary>
        public void Simulate(float t) { time = t; }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            tangentMode = 0;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public int tangentMode { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null) foreach (Keyframe k in keys) AddKey(k);
            preWrapMode = WrapMode.ClampForever;
            postWrapMode = WrapMode.ClampForever;
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys.Clear(); if (value != null) foreach (Keyframe k in value) AddKey(k); }
        }

        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == key.time) return -1;
                if (m_Keys[i].time > key.time) { m_Keys.Insert(i, key); return i; }
            }
            m_Keys.Add(key);
            return m_Keys.Count - 1;
        }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            return AddKey(key);
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float t = (time - a.time) / dt;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
            return time;
        }

        /// <summary>
        /// Empty here, while Unity recomputes the key's tangents.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
