// Stand-in for UnityEngine.Animator, AnimationClip, AnimationCurve, Keyframe, Gradient and ParticleSystem (Unity engine):
// no animation or particles run; parameters and settings are kept, curves evaluate for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { public float length; }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }

    public class Animator : Behaviour
    {
        struct Param { public string n; public float v; }
        List<Param> pars = new();   // list of structs: each clone gets its own copy
        string state = "";
        public float speed = 1f;
        public bool applyRootMotion;
        float Get(string n) { foreach (var p in pars) if (p.n == n) return p.v; return 0f; }
        /// <summary>
        /// A parameter that was never defined is created here the first time it is set; Unity's
        /// Animator only has the parameters of its controller and logs a warning for an unknown
        /// name.
        /// </summary>
        void Set(string n, float v) { int i = pars.FindIndex(p => p.n == n); if (i >= 0) pars[i] = new Param { n = n, v = v }; else pars.Add(new Param { n = n, v = v }); }
        public void SetBool(string n, bool v) => Set(n, v ? 1f : 0f);
        public bool GetBool(string n) => Get(n) != 0f;
        public void SetFloat(string n, float v) => Set(n, v);
        public float GetFloat(string n) => Get(n);
        public void SetInteger(string n, int v) => Set(n, v);
        public int GetInteger(string n) => (int)Get(n);
        /// <summary>
        /// Setting a trigger also makes its name the current state here; in Unity a trigger only
        /// feeds transitions and does not change the state by itself.
        /// </summary>
        public void SetTrigger(string n) { Set(n, 1f); state = n; }
        public void ResetTrigger(string n) => Set(n, 0f);
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;
        // The "current clip" is named after the last state played or trigger set.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state }, weight = 1f } };
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
        public int length => keys.Length;
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A key at a time that already has a key is added as a second key here; Unity refuses it
        /// and returns -1.
        /// </summary>
        public int AddKey(Keyframe key) { var l = new List<Keyframe>(keys) { key }; keys = new AnimationCurve(l.ToArray()).keys; return Array.IndexOf(keys, key); }
        // Cubic Hermite between neighbouring keys; clamped outside the key range.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[^1].time) return keys[^1].value;
            int i = 0; while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1]; float dt = b.time - a.time; if (dt <= 0f) return b.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    /// <summary>
    /// This class is empty, unlike Unity's Gradient, which holds colour and alpha keys and can be
    /// evaluated.
    /// </summary>
    public class Gradient { }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        // Modules are views on the system, as in Unity: setting through a copy changes the system.
        public struct MainModule
        {
            internal ParticleSystem ps;
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
        bool loop = true, emissionEnabled = true, playing;
        float duration = 5f, simulationSpeed = 1f, playStart;
        MinMaxCurve startLifetime = 5f, startSize = 1f;
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public bool isPlaying => playing && (loop || Time.time < playStart + (duration + startLifetime.constantMax) / Mathf.Max(0.01f, simulationSpeed));
        public bool isStopped => !isPlaying;
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) { p.playing = true; p.playStart = Time.time; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Family(withChildren)) p.playing = false; }
        public void Clear(bool withChildren = true) { }
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
