// Stands in for DOTween (DG.Tweening): a small tween engine on the simulated clock, driven once a frame by DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutCirc, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>Holds the running tweens and advances them; the frame loop calls ManualUpdate once a frame.</summary>
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new DG.Tweening.Sequence();
            Add(s);
            return s;
        }

        /// <summary>Advances every running tween by the frame's scaled time, in creation order. Tweens made
        /// during this call (in callbacks) start on the next call. Errors inside a tween are logged and
        /// end that tween only, as DOTween's safe mode does. No tween of the game runs on unscaled time,
        /// so unscaledDeltaTime is not used.</summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in active.ToArray())
            {
                if (!t.alive) continue;
                bool finished;
                try { finished = t.Step(deltaTime); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween stopped on an error: " + e);
                    finished = true;
                    t.alive = false;
                }
                if (finished)
                {
                    active.Remove(t);
                    if (t.alive) { t.alive = false; t.Complete(); }
                }
            }
            active.RemoveAll(t => !t.alive);
        }

        internal static void Add(Tween t) { active.Add(t); }

        internal static void Detach(Tween t) { active.Remove(t); }

        /// <summary>Kills the running tweens whose target is exactly this object; complete jumps them to their end first.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in active.ToArray())
            {
                if (!t.alive || !ReferenceEquals(t.target, target)) continue;
                n++;
                active.Remove(t);
                t.alive = false;
                if (complete && t.loops >= 0) { t.Finish(); t.Complete(); }
            }
            return n;
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (p - 1f) * (p - 1f));
                case Ease.OutBounce:
                    if (p < 1f / 2.75f) return 7.5625f * p * p;
                    if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return -p * (p - 2f); // OutQuad, DOTween's default ease
            }
        }
    }

    /// <summary>A running animation: a delay, then its loops, then OnComplete.</summary>
    public abstract class Tween
    {
        internal object target;
        internal bool alive = true;
        internal float delay;
        internal int loops = 1; // -1: endless
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        float waited, elapsed;

        internal abstract float Duration { get; }

        /// <summary>The time from start to end, delay included, as one step of a Sequence (endless loops count once there).</summary>
        internal float FullDuration => delay + Duration * Math.Max(loops, 1);

        /// <summary>Advances by dt; true once finished.</summary>
        internal bool Step(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return false;
                dt = waited - delay;
            }
            elapsed += dt;
            return Goto(elapsed);
        }

        /// <summary>Shows the state at time t after the delay; true once past the end (or the target is gone).</summary>
        internal abstract bool Goto(float t);

        internal void Finish() { Goto(Duration * Math.Max(loops, 1)); }

        internal void Complete()
        {
            var cb = onComplete;
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback: " + e); }
        }

        /// <summary>Loop number and the eased 0..1 progress within it for time t; done once t reaches the last loop's end.</summary>
        internal float Progress(float t, out bool done)
        {
            float d = Duration;
            int total = Math.Max(loops, 1);
            done = loops >= 0 && t >= d * total;
            if (d <= 0f) { done = true; return DOTween.Evaluate(ease, 1f); }
            int loop;
            float p;
            if (done) { loop = total - 1; p = 1f; }
            else { loop = (int)(t / d); p = (t - loop * d) / d; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            return DOTween.Evaluate(ease, p);
        }
    }

    /// <summary>Moves one value of a target from where it is at the start (after the delay) to an end value.</summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>begin runs when the tween starts: it reads the start value and gives back the setter for an eased 0..1 progress.</summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.Add(this);
        }

        internal override float Duration => duration;

        internal override bool Goto(float t)
        {
            var obj = (UnityEngine.Object)target;
            if (obj == null) { alive = false; return true; } // target destroyed: stops silently
            if (apply == null) apply = begin();
            float k = Progress(t, out bool done);
            apply(k);
            return done;
        }
    }

    /// <summary>Tweens played one after another (Append), as one tween.</summary>
    public class Sequence : Tween
    {
        class Entry { public Tween tween; public float start; public bool done; }
        readonly List<Entry> steps = new List<Entry>();
        float duration;
        int currentLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal override float Duration => duration;

        internal void AppendTween(Tween t)
        {
            if (t == null) return;
            DOTween.Detach(t);
            if (t.loops < 0) t.loops = 1; // an endless tween plays once inside a sequence
            steps.Add(new Entry { tween = t, start = duration });
            duration += t.FullDuration;
        }

        internal override bool Goto(float t)
        {
            int total = Math.Max(loops, 1);
            bool done = loops >= 0 && t >= duration * total;
            int loop = duration <= 0f || done ? total - 1 : (int)(t / duration);
            float local = done || duration <= 0f ? duration : t - loop * duration;
            while (currentLoop < loop) // play out the loop that ended, then rewind (loops here restart)
            {
                Run(duration);
                foreach (var s in steps) s.done = false;
                currentLoop++;
            }
            Run(local);
            return done;
        }

        void Run(float local)
        {
            foreach (var s in steps)
            {
                if (s.done || local < s.start) continue;
                var c = s.tween;
                float lt = local - s.start;
                if (lt < c.delay) continue;
                if (!c.alive) { s.done = true; continue; }
                bool end = c.Goto(lt - c.delay) || lt >= c.FullDuration;
                if (!end) continue;
                s.done = true;
                if (c.alive) c.Complete();
            }
        }
    }

    /// <summary>The chained settings and callbacks on tweens.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(delay, 0f);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendTween(t);
            return s;
        }
    }

    /// <summary>Play: tweens start on their own (autoplay), so this only hands the tween back.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
