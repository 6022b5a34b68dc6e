// Stand-in for UnityEngine's ParticleSystem: no simulation or drawing. It holds the main and collision
// settings (the module structs write through to their system, like Unity's), plays from when it is
// enabled until it is disabled, and keeps the particles handed to SetParticles for GetParticles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] bool m_CollisionEnabled;
        [SerializeField] float m_RadiusScale = 1f;
        [SerializeField] MinMaxCurve m_Bounce = 1f, m_Dampen = 0f;

        bool playing;
        readonly List<Particle> alive = new List<Particle>();

        public MainModule main => new MainModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public bool isPlaying => playing;

        void OnEnable() { Play(false); }
        void OnDisable() { playing = false; alive.Clear(); }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) { ps.playing = true; }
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

            public int maxParticles { get => s.m_MaxParticles; }
            public MinMaxGradient startColor { get => s.m_StartColor; set => s.m_StartColor = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem s;
            internal CollisionModule(ParticleSystem system) { s = system; }

            public bool enabled { get => s.m_CollisionEnabled; set => s.m_CollisionEnabled = value; }
            public float radiusScale { get => s.m_RadiusScale; set => s.m_RadiusScale = value; }
            public MinMaxCurve bounce { get => s.m_Bounce; set => s.m_Bounce = value; }
            public MinMaxCurve dampen { get => s.m_Dampen; }
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float startSize;

            // No size-over-lifetime here: the current size is the start size.
            public float GetCurrentSize(ParticleSystem system) => startSize;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax;

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) : this() { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
