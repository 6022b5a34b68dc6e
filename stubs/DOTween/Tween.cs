// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings. Tweens play on scaled time, ticked by
// DOTween each frame from StandIn.OnUpdate; start values are taken when a tween first plays. Nested tweens are
// driven by their Sequence.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InBack, OutBack, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public abstract class Tween
    {
        public object id;
        public object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float overshootOrAmplitude = 1.70158f, period;
        internal bool killed, nested, reached, completeFired;
        internal TweenCallback onComplete;
        double elapsed;
        int currentLoop = -1;

        internal float FullDuration { get { return duration * Math.Max(loops, 1); } }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Complete(); return; }
            killed = true;
            DOTween.Remove(this);
        }

        // Jumps to the end (for infinite loops, the end of the current loop), calls OnComplete and kills the tween.
        public void Complete()
        {
            if (killed) return;
            if (loops < 0) RenderLoop(Math.Max(currentLoop, 0), duration);
            else Goto(duration * loops);
            if (killed) return; // killed by one of its own callbacks
            killed = true;
            DOTween.Remove(this);
            onComplete?.Invoke();
        }

        // One frame of a top-level tween.
        internal void Tick(float dt)
        {
            elapsed += dt;
            double pos = elapsed;
            if (loops >= 0 && pos >= duration * loops - 1e-4) Complete();
            else Goto((float)pos);
        }

        // Sets the tween at a position (time after its delay, all loops laid end to end).
        internal void Goto(float pos)
        {
            int loop = duration > 0 ? (int)(pos / duration) : 0;
            float t = duration > 0 ? pos - loop * duration : duration;
            if (loops >= 0 && loop >= Math.Max(loops, 1)) { loop = Math.Max(loops, 1) - 1; t = duration; }
            if (currentLoop >= 0 && loop != currentLoop)
            {
                RenderLoop(currentLoop, duration);
                if (loopType == LoopType.Restart) Rewind();
            }
            currentLoop = loop;
            RenderLoop(loop, t);
        }

        void RenderLoop(int loop, float t) { Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t); }

        internal abstract void Render(float t);
        internal virtual void Rewind() { }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;
        bool started;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(duration, 0f);
            this.startup = startup;
            this.apply = apply;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override void Render(float t)
        {
            if (target is UnityEngine.Object o && o == null) return;
            if (!started) { started = true; startup(); }
            apply(t >= duration ? 1f : EaseFunction.Evaluate(ease, t / duration, overshootOrAmplitude, period));
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float lastT = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            if (t == null || t.nested) return this;
            DOTween.Remove(t);
            t.nested = true;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { at = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += Math.Max(interval, 0f); return this; }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        // Nested tweens after t are set back to their start; those begun by t are set at their own time, in order, so
        // the latest begun wins; callbacks run once as the playhead passes them going forward.
        internal override void Render(float t)
        {
            if (ease != Ease.Linear && duration > 0) t = duration * EaseFunction.Evaluate(ease, t / duration, overshootOrAmplitude, period);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween tw = items[i].tween;
                if (tw != null && tw.reached && items[i].at > t) { tw.Goto(0f); tw.reached = tw.completeFired = false; }
            }
            float before = lastT;
            lastT = t;
            foreach (Item it in items.ToArray())
            {
                if (killed && !nested) return;
                if (it.callback != null) { if (it.at > before && it.at <= t) it.callback(); continue; }
                Tween tw = it.tween;
                if (tw.killed || it.at > t) continue;
                tw.reached = true;
                float pos = Math.Min(t - it.at, tw.FullDuration);
                tw.Goto(Math.Max(0f, pos));
                if (pos >= tw.FullDuration && !tw.completeFired) { tw.completeFired = true; tw.onComplete?.Invoke(); }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween tw = items[i].tween;
                if (tw != null && tw.reached) { tw.Goto(0f); tw.reached = tw.completeFired = false; }
            }
            lastT = -1f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t.SetEase(ease, 1.70158f, 0f);
        }

        // overshootOrAmplitude: the overshoot of Back eases, the amplitude of Elastic ones; period: Elastic's period.
        public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.overshootOrAmplitude = overshootOrAmplitude;
            t.period = period;
            return t;
        }

        // loops -1 = infinite (not inside a Sequence, where it plays once).
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    static class EaseFunction
    {
        internal static float Evaluate(Ease ease, float t, float a, float p)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float Pi = (float)Math.PI, HalfPi = Pi * 0.5f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * HalfPi);
                case Ease.OutSine: return Mathf.Sin(t * HalfPi);
                case Ease.InOutSine: return (1f - Mathf.Cos(Pi * t)) * 0.5f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InBack: return t * t * ((a + 1f) * t - a);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((a + 1f) * u + a) + 1f; }
                case Ease.OutElastic:
                {
                    // A sine wave decaying towards 1; period in fractions of the duration (0 = 0.3), amplitude at least 1.
                    if (p <= 0f) p = 0.3f;
                    float s;
                    if (a < 1f) { a = 1f; s = p / 4f; }
                    else s = p / (2f * Pi) * (float)Math.Asin(1f / a);
                    return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * 2f * Pi / p) + 1f;
                }
                default: return t * (2f - t); // OutQuad, DOTween's default ease
            }
        }
    }
}
