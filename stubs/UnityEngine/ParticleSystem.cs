// Stand-in for UnityEngine's ParticleSystem: no simulation or drawing. It holds the main and collision
// settings (the module structs write through to their system, like Unity's), plays and stops (playOnAwake
// starts it when enabled; a non-looping system ends after duration plus the longest start lifetime), and keeps
// the particles handed to SetParticles for GetParticles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] bool m_CollisionEnabled;
        [SerializeField] float m_RadiusScale = 1f;
        [SerializeField] MinMaxCurve m_Bounce = 1f, m_Dampen = 0f;

        bool playing;
        float playStart;
        readonly List<Particle> alive = new List<Particle>();

        public MainModule main => new MainModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public bool isPlaying => playing && (m_Loop || Time.time - playStart < m_Duration + m_StartLifetime.Max);
        public bool isStopped => !isPlaying;
        public int particleCount => alive.Count;

        void OnEnable() { if (m_PlayOnAwake) Play(false); }
        void OnDisable() { playing = false; alive.Clear(); }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) { ps.playing = true; ps.playStart = Time.time; }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.alive.Clear();
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) ps.alive.Clear();
        }

        IEnumerable<ParticleSystem> Family(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        // Copies the live particles into the array; returns how many were copied.
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, alive.Count);
            alive.CopyTo(0, particles, 0, n);
            return n;
        }

        // Replaces the live particles by the first size entries (all when size is negative), at most maxParticles.
        public void SetParticles(Particle[] particles, int size = -1)
        {
            if (size < 0 || size > particles.Length) size = particles.Length;
            alive.Clear();
            for (int i = 0; i < size && i < m_MaxParticles; i++) alive.Add(particles[i]);
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem system) { s = system; }

            public float duration { get => s.m_Duration; set => s.m_Duration = value; }
            public bool loop { get => s.m_Loop; set => s.m_Loop = value; }
            public bool playOnAwake { get => s.m_PlayOnAwake; set => s.m_PlayOnAwake = value; }
            public int maxParticles { get => s.m_MaxParticles; set => s.m_MaxParticles = Math.Max(0, value); }
            public MinMaxCurve startLifetime { get => s.m_StartLifetime; set => s.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => s.m_StartSpeed; set => s.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => s.m_StartSize; set => s.m_StartSize = value; }
            public MinMaxGradient startColor { get => s.m_StartColor; set => s.m_StartColor = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem s;
            internal CollisionModule(ParticleSystem system) { s = system; }

            public bool enabled { get => s.m_CollisionEnabled; set => s.m_CollisionEnabled = value; }
            public float radiusScale { get => s.m_RadiusScale; set => s.m_RadiusScale = value; }
            public MinMaxCurve bounce { get => s.m_Bounce; set => s.m_Bounce = value; }
            public MinMaxCurve dampen { get => s.m_Dampen; set => s.m_Dampen = value; }
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float startSize, startLifetime, remainingLifetime;
            public Color32 startColor;

            // No size-over-lifetime here: the current size is the start size.
            public float GetCurrentSize(ParticleSystem system) => startSize;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax, curveMultiplier;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }
            public MinMaxCurve(float min, float max) : this()
            {
                mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max;
            }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this()
            {
                mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            // The value at a point of the system's time (0..1); lerpFactor picks between the two constants.
            public float Evaluate(float time, float lerpFactor = 0f) => mode switch
            {
                ParticleSystemCurveMode.Constant => constant,
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                _ => curve != null ? curve.Evaluate(time) * curveMultiplier : curveMultiplier
            };

            internal float Max => mode switch
            {
                ParticleSystemCurveMode.Constant => constant,
                ParticleSystemCurveMode.TwoConstants => Math.Max(constantMin, constantMax),
                _ => curveMultiplier
            };
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color, colorMin, colorMax;

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; this.color = color; }
            public MinMaxGradient(Color min, Color max) : this()
            {
                mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
