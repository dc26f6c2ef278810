// Stand-in for DOTween (DG.Tweening): sequences of intervals and callbacks, and tweens that advance with the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() { var s = new Sequence(); active.Add(s); return s; }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.AnimationSystems += () =>
            {
                foreach (var t in active.ToArray()) if (t.IsPlaying()) t.Advance(Time.deltaTime);
                active.RemoveAll(t => !t.IsActive());
            };
            Engine.ResetSystems += () => active.Clear();
        }
    }

    public abstract class Tween
    {
        internal float elapsed;
        internal bool paused, killed, complete;
        internal TweenCallback onComplete;
        internal abstract float Duration { get; }
        internal abstract void Goto(float from, float to);

        public bool IsActive() => !killed;
        public bool IsPlaying() => !killed && !paused && !complete;
        public void Pause() => paused = true;
        public void Play() => paused = false;
        public void Kill(bool complete = false) { if (killed) return; if (complete) Advance(Duration - elapsed); killed = true; }

        internal void Advance(float dt)
        {
            float from = elapsed, dur = Duration;
            elapsed = Mathf.Min(elapsed + dt, dur);
            Goto(from, elapsed);
            if (elapsed >= dur && !complete && !killed)
            {
                complete = true;
                onComplete?.Invoke();
                killed = true;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action<float> setter;
        internal Tweener(float duration, Action<float> setter) { this.duration = duration; this.setter = setter; DOTween.active.Add(this); }
        internal override float Duration => duration;
        /// <summary>
        /// In this stub the setter receives progress as a straight fraction of elapsed time over
        /// duration. Real DOTween passes progress through the tween's ease, which is OutQuad unless
        /// changed.
        /// </summary>
        internal override void Goto(float from, float to) => setter(duration > 0 ? to / duration : 1f);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float length;
        int next;
        internal Sequence() { }
        internal override float Duration => length;

        public Sequence AppendInterval(float interval) { length += Mathf.Max(0, interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { callbacks.Add((length, callback)); return this; }

        internal override void Goto(float from, float to)
        {
            while (next < callbacks.Count && callbacks[next].at <= to) callbacks[next++].callback?.Invoke();
        }
    }
}
