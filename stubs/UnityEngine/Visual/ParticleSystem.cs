// Stand-in for UnityEngine's ParticleSystem (no particles are simulated): it only keeps the timing that
// IsAlive/isPlaying report. A system plays on enable (playOnAwake), emits for `duration` (forever when
// looping) and its last particles live `startLifetime` more seconds. Time is Time.time.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        /// <summary>
        /// Setting duration here is accepted at any time; Unity rejects a duration change while the
        /// system is still playing and reports an error.
        /// </summary>
        float duration = 5f;
        bool loop;
        MinMaxCurve startLifetime = 5f;
        MinMaxGradient startColor = Color.white;
        bool playing, hasPlayed;
        double startTime, stopTime;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            readonly bool twoConstants;
            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constantMax = 0f; twoConstants = false; }
            public MinMaxCurve(float min, float max) { constant = 0f; constantMin = min; constantMax = max; twoConstants = true; }
            internal float Longest => twoConstants ? Math.Max(constantMin, constantMax) : constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color color) { this.color = color; colorMin = colorMax = default(Color); }
            public MinMaxGradient(Color min, Color max) { color = default(Color); colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        void OnEnable() { if (playOnAwake) Play(false); }
        void OnDisable() { Stop(false, true); }

        public bool isPlaying => playing && SelfAlive;

        bool SelfAlive
        {
            get
            {
                if (!hasPlayed) return false;
                if (playing && loop) return true;
                double emitEnd = startTime + duration;
                if (!playing && (loop || stopTime < emitEnd)) emitEnd = stopTime;
                return Time.timeD < emitEnd + startLifetime.Longest - 1e-6;
            }
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (!ps.playing || !ps.SelfAlive) { ps.playing = ps.hasPlayed = true; ps.startTime = Time.timeD; }
        }

        public void Stop(bool withChildren = true) { Stop(withChildren, false); }

        void Stop(bool withChildren, bool clear)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.playing) { ps.playing = false; ps.stopTime = Time.timeD; }
                if (clear) ps.hasPlayed = false;
            }
        }

        // True while this system (or, with children, any active child system) still has particles.
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) if (ps.SelfAlive) return true;
            return false;
        }
    }
}
