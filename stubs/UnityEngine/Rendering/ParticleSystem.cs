// Stand-in for UnityEngine.ParticleSystem: play state and time advancing with the clock (looping or stopping at its
// duration), Emit/Clear counting particles, and module structs whose setters write back to the system. Nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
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

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public Color Evaluate(float time) => Evaluate(time, 1);
            public Color Evaluate(float time, float lerpFactor) => mode switch
            {
                ParticleSystemGradientMode.Color => colorMax,
                ParticleSystemGradientMode.TwoColors => Color.Lerp(colorMin, colorMax, lerpFactor),
                ParticleSystemGradientMode.Gradient => gradientMax?.Evaluate(time) ?? Color.white,
                _ => Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor),
            };
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public Burst(float time, short count) : this() { this.time = time; this.count = count; cycleCount = 1; }
            public Burst(float time, MinMaxCurve count) : this() { this.time = time; this.count = count; cycleCount = 1; }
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
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
            public float GetCurrentSize(ParticleSystem system) => startSize;
        }


        // The values behind the modules: module structs read and write here.
        internal sealed class Values
        {
            public float duration = 5, startDelay, simulationSpeed = 1, gravityModifier;
            public bool loop = true, playOnAwake = true, prewarm, emissionEnabled = true, shapeEnabled = true, colEnabled, solEnabled, volEnabled, noiseEnabled, trailsEnabled;
            public MinMaxCurve startLifetime = 5, startSpeed = 5, startSize = 1, startRotation = 0, startDelayCurve = 0, rateOverTime = 10, rateOverDistance = 0, gravity = 0;
            public MinMaxCurve sizeOverLifetime = 1, velX = 0, velY = 0, velZ = 0, noiseStrength = 1, noiseFrequency = 0.5f;
            public MinMaxGradient startColor = Color.white, colorOverLifetime = Color.white;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1, angle = 25, arc = 360, randomDirectionAmount;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one, boxScale = Vector3.one;
            public Burst[] bursts = new Burst[0];
        }

        public struct MainModule
        {
            internal Values v;
            public float duration { get => v.duration; set => v.duration = value; }
            public bool loop { get => v.loop; set => v.loop = value; }
            public bool prewarm { get => v.prewarm; set => v.prewarm = value; }
            public bool playOnAwake { get => v.playOnAwake; set => v.playOnAwake = value; }
            public MinMaxCurve startDelay { get => v.startDelayCurve; set => v.startDelayCurve = value; }
            public MinMaxCurve startLifetime { get => v.startLifetime; set => v.startLifetime = value; }
            public MinMaxCurve startSpeed { get => v.startSpeed; set => v.startSpeed = value; }
            public MinMaxCurve startSize { get => v.startSize; set => v.startSize = value; }
            public MinMaxCurve startRotation { get => v.startRotation; set => v.startRotation = value; }
            public MinMaxGradient startColor { get => v.startColor; set => v.startColor = value; }
            public MinMaxCurve gravityModifier { get => v.gravity; set => v.gravity = value; }
            public float simulationSpeed { get => v.simulationSpeed; set => v.simulationSpeed = value; }
            public int maxParticles { get => v.maxParticles; set => v.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => v.simulationSpace; set => v.simulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => v.scalingMode; set => v.scalingMode = value; }
            public ParticleSystemStopAction stopAction { get => v.stopAction; set => v.stopAction = value; }
            public float startLifetimeMultiplier { get => v.startLifetime.constantMax; set { var c = v.startLifetime; c.constantMax = value; v.startLifetime = c; } }
            public float startSpeedMultiplier { get => v.startSpeed.constantMax; set { var c = v.startSpeed; c.constantMax = value; v.startSpeed = c; } }
            public float startSizeMultiplier { get => v.startSize.constantMax; set { var c = v.startSize; c.constantMax = value; v.startSize = c; } }
        }
        public struct EmissionModule
        {
            internal Values v;
            public bool enabled { get => v.emissionEnabled; set => v.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => v.rateOverTime; set => v.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => v.rateOverTime.constantMax; set { var c = v.rateOverTime; c.constantMax = value; v.rateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get => v.rateOverDistance; set => v.rateOverDistance = value; }
            public int burstCount { get => v.bursts.Length; set => Array.Resize(ref v.bursts, value); }
            public void SetBursts(Burst[] bursts) => v.bursts = (Burst[])bursts.Clone();
            public int GetBursts(Burst[] bursts) { Array.Copy(v.bursts, bursts, Math.Min(bursts.Length, v.bursts.Length)); return v.bursts.Length; }
            public Burst GetBurst(int index) => v.bursts[index];
            public void SetBurst(int index, Burst burst) => v.bursts[index] = burst;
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
        public struct ColorOverLifetimeModule
        {
            internal Values v;
            public bool enabled { get => v.colEnabled; set => v.colEnabled = value; }
            public MinMaxGradient color { get => v.colorOverLifetime; set => v.colorOverLifetime = value; }
        }
        public struct SizeOverLifetimeModule
        {
            internal Values v;
            public bool enabled { get => v.solEnabled; set => v.solEnabled = value; }
            public MinMaxCurve size { get => v.sizeOverLifetime; set => v.sizeOverLifetime = value; }
        }
        public struct VelocityOverLifetimeModule
        {
            internal Values v;
            public bool enabled { get => v.volEnabled; set => v.volEnabled = value; }
            public MinMaxCurve x { get => v.velX; set => v.velX = value; }
            public MinMaxCurve y { get => v.velY; set => v.velY = value; }
            public MinMaxCurve z { get => v.velZ; set => v.velZ = value; }
        }
        public struct NoiseModule
        {
            internal Values v;
            public bool enabled { get => v.noiseEnabled; set => v.noiseEnabled = value; }
            public MinMaxCurve strength { get => v.noiseStrength; set => v.noiseStrength = value; }
            public float frequency { get => v.noiseFrequency.constantMax; set => v.noiseFrequency = value; }
        }
        public struct TrailModule
        {
            internal Values v;
            public bool enabled { get => v.trailsEnabled; set => v.trailsEnabled = value; }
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
        public MainModule main => new MainModule { v = values };
        public EmissionModule emission => new EmissionModule { v = values };
        public ShapeModule shape => new ShapeModule { v = values };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { v = values };
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { v = values };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { v = values };
        public NoiseModule noise => new NoiseModule { v = values };
        public TrailModule trails => new TrailModule { v = values };

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && !paused && emitting;
        public bool isStopped => !playing && !paused;
        public bool isPaused => paused;
        public float time { get; set; }
        public int particleCount => count;
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        [Obsolete] public float duration => values.duration;
        [Obsolete] public bool loop { get => values.loop; set => values.loop = value; }
        [Obsolete] public float startSize { get => values.startSize.constantMax; set => values.startSize = value; }
        [Obsolete] public Color startColor { get => values.startColor.colorMax; set => values.startColor = value; }
        [Obsolete] public float startLifetime { get => values.startLifetime.constantMax; set => values.startLifetime = value; }
        [Obsolete] public float startSpeed { get => values.startSpeed.constantMax; set => values.startSpeed = value; }
        [Obsolete] public float emissionRate { get => values.rateOverTime.constantMax; set => values.rateOverTime = value; }
        [Obsolete] public bool enableEmission { get => values.emissionEnabled; set => values.emissionEnabled = value; }
        [Obsolete] public float playbackSpeed { get => values.simulationSpeed; set => values.simulationSpeed = value; }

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
        public int GetParticles(Particle[] particles) => Math.Min(count, particles?.Length ?? 0);
        public int GetParticles(Particle[] particles, int size) => Math.Min(Math.Min(count, size), particles?.Length ?? 0);
        public void SetParticles(Particle[] particles, int size) => count = Math.Max(0, size);
        public void SetParticles(Particle[] particles) => count = particles?.Length ?? 0;
        public void TriggerSubEmitter(int subEmitterIndex) { }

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
