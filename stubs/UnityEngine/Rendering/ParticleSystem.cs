// Stand-in for UnityEngine.ParticleSystem: play state and time advancing with the clock (looping or stopping at its
// duration), Emit/Clear counting particles, and module structs whose setters write back to the system. Nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Play, Stop, Pause, Clear, IsAlive and Simulate act on this system and, unless told
    /// otherwise, on every ParticleSystem beneath it. Play adds a system to a static list that the
    /// engine's late pass walks, calling Advance once each, and an engine reset empties that list.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemShapeType { Sphere, SphereShell, Hemisphere, HemisphereShell, Cone, Box, Mesh, ConeShell, ConeVolume, ConeVolumeShell, Circle, CircleEdge, SingleSidedEdge, MeshRenderer, SkinnedMeshRenderer, BoxShell, BoxEdge, Donut, Rectangle, Sprite, SpriteRenderer }
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }


    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
            public float Evaluate(float time) => Evaluate(time, 1);
            public float Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemCurveMode.Constant => constantMax,
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0) * curveMultiplier,
                _ => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0, curveMax?.Evaluate(time) ?? 0, lerpFactor) * curveMultiplier,
            };
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public float angularVelocity { get; set; }
            public uint randomSeed { get; set; }
            /// <summary>
            /// Returns startColor unchanged; Unity applies the color modules over the particle's
            /// lifetime.
            /// </summary>
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
            public float GetCurrentSize(ParticleSystem system) => startSize;
        }


        // The values behind the modules: module structs read and write here.
        internal sealed class Values
        {
            public float duration = 5, simulationSpeed = 1;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true;
            public MinMaxCurve startLifetime = 5, startSize = 1, rateOverTime = 10, rateOverDistance = 0;
            public int maxParticles = 1000;
            public ParticleSystemStopAction stopAction;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1, angle = 25, arc = 360, randomDirectionAmount;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one, boxScale = Vector3.one;
        }

        public struct EmissionModule
        {
            internal Values v;
            public bool enabled { get => v.emissionEnabled; set => v.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => v.rateOverTime; set => v.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => v.rateOverTime.constantMax; set { var c = v.rateOverTime; c.constantMax = value; v.rateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get => v.rateOverDistance; set => v.rateOverDistance = value; }
        }
        public struct ShapeModule
        {
            internal Values v;
            public bool enabled { get => v.shapeEnabled; set => v.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => v.shapeType; set => v.shapeType = value; }
            public float radius { get => v.radius; set => v.radius = value; }
            public float angle { get => v.angle; set => v.angle = value; }
            public float arc { get => v.arc; set => v.arc = value; }
            public float randomDirectionAmount { get => v.randomDirectionAmount; set => v.randomDirectionAmount = value; }
            public Vector3 position { get => v.shapePosition; set => v.shapePosition = value; }
            public Vector3 rotation { get => v.shapeRotation; set => v.shapeRotation = value; }
            public Vector3 scale { get => v.shapeScale; set => v.shapeScale = value; }
            [Obsolete] public Vector3 box { get => v.boxScale; set => v.boxScale = value; }
        }
        static readonly List<ParticleSystem> playingSystems = new List<ParticleSystem>();
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.LateSystems += () => { foreach (var p in playingSystems.ToArray()) p.Advance(); };
            Engine.ResetSystems += () => playingSystems.Clear();
        }

        Values values = new Values();
        bool playing, paused, emitting;
        int count;
        public EmissionModule emission => new EmissionModule { v = values };
        public ShapeModule shape => new ShapeModule { v = values };

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && !paused && emitting;
        public bool isStopped => !playing && !paused;
        public bool isPaused => paused;
        public float time { get; set; }
        public int particleCount => count;
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        [Obsolete] public float duration => values.duration;

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren))
            {
                if (!p.paused && !p.playing) p.time = 0;
                p.playing = true; p.paused = false; p.emitting = true;
                if (!playingSystems.Contains(p)) playingSystems.Add(p);
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Systems(withChildren))
            {
                p.playing = false; p.paused = false; p.emitting = false; p.time = 0;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0;
                playingSystems.Remove(p);
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.playing) p.paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) p.count = 0; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.playing || p.count > 0) return true; return false; }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Systems(withChildren)) { if (restart) p.time = 0; p.time += t; p.paused = true; p.playing = true; }
        }
        public void Emit(int count) => this.count = Math.Min(values.maxParticles, this.count + Math.Max(0, count));
        /// <summary>
        /// Only returns how many particles would be copied and leaves the array untouched, whereas
        /// Unity fills it with particle data.
        /// </summary>
        public int GetParticles(Particle[] particles) => Math.Min(count, particles?.Length ?? 0);
        public int GetParticles(Particle[] particles, int size) => Math.Min(Math.Min(count, size), particles?.Length ?? 0);
        /// <summary>
        /// Only the size is kept and the particle data is ignored, unlike Unity, which writes the
        /// given particles into the system.
        /// </summary>
        public void SetParticles(Particle[] particles, int size) => count = Math.Max(0, size);
        public void SetParticles(Particle[] particles) => count = particles?.Length ?? 0;

        void Advance()
        {
            if (this == null) { playingSystems.Remove(this); return; }
            if (!playing || paused || !gameObject.activeInHierarchy) return;
            time += Time.deltaTime * values.simulationSpeed;
            if (time >= values.duration)
            {
                if (values.loop) time = values.duration > 0 ? time % values.duration : 0;
                else
                {
                    // A non-looping system here drops all its particles as soon as time reaches
                    // duration; in Unity, emission stops there but live particles run out their
                    // lifetimes first.
                    playing = false; emitting = false; time = values.duration; count = 0; playingSystems.Remove(this);
                    if (values.stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
                    else if (values.stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
                    else if (values.stopAction == ParticleSystemStopAction.Callback) SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        internal override void OnActivated()
        {
            bool first = !awoken;
            base.OnActivated();
            if (values.playOnAwake && (first || !playing)) Play(false);
        }
        internal override void OnDeactivated() { base.OnDeactivated(); if (playing) Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear); }
    }
}
