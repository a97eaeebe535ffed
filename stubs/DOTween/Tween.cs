// Stand-in for DOTween's tween core (Tween, Tweener, Sequence, TweenerCore, settings and control extensions).
// A stand-in written from the game's calls: real time-based tweening with eases, loops and sequences, no pooling.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.CustomPlugins;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Holds only these seven eases and numbers them from Linear as 0, while DOTween's Ease starts
    /// with Unset and has many more, so any integer value of an ease differs from the real enum.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutSine, InOutSine, OutBounce }
    /// <summary>
    /// Lacks DOTween's Incremental loop type, so only restarting and yoyo loops can be set here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Lacks DOTween's Late and Manual update types.
    /// </summary>
    public enum UpdateType { Normal, Fixed }
    /// <summary>
    /// Lacks DOTween's WorldAxisAdd rotation mode.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    /// <summary>
    /// Only None exists here, while DOTween also has scramble modes that pick the characters to
    /// scramble with.
    /// </summary>
    public enum ScrambleMode { None }

    // A tween runs loops of `duration` seconds; its start values are read on its first update.
    public abstract class Tween
    {
        public object id, target;
        internal float duration, pos;
        internal int loops = 1, completed, createdFrame;
        internal LoopType loopType;
        internal UpdateType updateType;
        internal bool isRelative, active = true, playing = true, started, newPass, nestedDone;
        internal Sequence parent;
        internal TweenCallback onComplete, onStepComplete, onUpdate;
        internal const float Eps = 1e-4f; // float time sums: 40 x 0.02 s must reach 0.8 s

        internal bool TargetGone => target is UnityEngine.Object o && o == null;
        internal float FullDuration => duration * Math.Max(loops, 1);
        internal abstract void Startup();
        // lp: time into the current loop, already mirrored on a backward (yoyo) pass.
        internal abstract void Render(float lp, bool backward, bool newPass);

        void Begin()
        {
            if (started) return;
            started = true;
            newPass = true;
            Startup();
        }

        void Step(float p)
        {
            bool back = loopType == LoopType.Yoyo && (completed & 1) == 1;
            Render(back ? duration - p : p, back, newPass);
            newPass = false;
        }

        // Top-level tweens: moved on by the updater (or by Complete).
        internal void Advance(float dt)
        {
            Begin();
            pos += dt;
            while (active)
            {
                bool end = pos >= duration - Eps;
                Step(end ? duration : Math.Max(pos, 0f));
                onUpdate?.Invoke();
                if (!end) return;
                completed++;
                onStepComplete?.Invoke();
                if (loops >= 0 && completed >= Math.Max(loops, 1))
                {
                    active = false;
                    onComplete?.Invoke();
                    return;
                }
                pos -= duration;
                newPass = true;
                if (duration <= 0f) return; // an endless zero-length loop runs once per update
            }
        }

        // Tweens inside a sequence: t is the time since the tween's place in the sequence.
        internal void RenderNested(float t)
        {
            if (TargetGone) return;
            Begin();
            if (t >= FullDuration - Eps) t = FullDuration; // float sums land a hair short of the end
            int n = Math.Max(loops, 1);
            int idx = duration > 0f ? Math.Min((int)(t / duration), n - 1) : n - 1;
            if (idx != completed) newPass = true;
            completed = idx;
            Step(Math.Min(t - idx * duration, duration));
            onUpdate?.Invoke();
            if (t >= FullDuration && !nestedDone)
            {
                nestedDone = true;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
            }
        }

        // Jumps to the end of the last loop, firing what is left; an endless tween cannot complete.
        internal void DoComplete()
        {
            if (active && parent == null && loops >= 0) Advance(float.MaxValue);
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) DoComplete();
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal override void Render(float lp, bool backward, bool newPass) =>
            Apply(lp, duration > 0f ? Eval(ease, lp / duration) : 1f);
        internal abstract void Apply(float elapsed, float k);

        internal static float Eval(Ease e, float x)
        {
            if (x >= 1f) return 1f;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(0.5 - Math.Cos(x * Math.PI) / 2);
                case Ease.OutBounce:
                    const float s = 7.5625f, d = 2.75f;
                    if (x < 1f / d) return s * x * x;
                    if (x < 2f / d) { x -= 1.5f / d; return s * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return s * x * x + 0.9375f; }
                    x -= 2.625f / d; return s * x * x + 0.984375f;
                default: return x * (2f - x); // OutQuad
            }
        }
    }

    // Tweener whose start-up reads the start values and returns the function that applies eased progress k.
    internal sealed class ActionTweener : Tweener
    {
        internal Func<Tween, Action<float>> build;
        Action<float> apply;
        internal override void Startup() => apply = build(this);
        internal override void Apply(float elapsed, float k) => apply(k);
    }

    public sealed class Sequence : Tween
    {
        struct Item { public float time; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float last;

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            t.parent = this;
            items.Add(new Item { time = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { time = duration, callback = callback });
            return this;
        }

        internal override void Startup() { }

        // Plays the parts crossed between the last position and lp; callbacks fire once per pass.
        internal override void Render(float lp, bool backward, bool newPass)
        {
            float from = newPass ? (backward ? duration : 0f) : last;
            last = lp;
            if (newPass)
                foreach (Item it in items)
                    if (it.tween != null) { it.tween.nestedDone = false; it.tween.newPass = true; }
            int n = items.Count;
            for (int j = 0; j < n && active; j++)
            {
                Item it = items[backward ? n - 1 - j : j];
                float end = it.time + (it.tween != null ? it.tween.FullDuration : 0f);
                bool hit = backward
                    ? end >= lp - Eps && (it.time < from - Eps || (newPass && it.time <= from))
                    : it.time <= lp + Eps && (end > from + Eps || (newPass && end >= from));
                if (!hit) continue;
                if (it.callback != null) it.callback();
                else it.tween.RenderNested(Math.Max(0f, Math.Min(lp - it.time + (backward ? -Eps : Eps), end - it.time)));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // A Sequence keeps no ease in this stub, so the call leaves it unchanged, unlike
            // DOTween, where a Sequence takes an ease applied over its whole duration.
            if (t is Tweener tw) tw.ease = ease;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { t.updateType = updateType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void Kill(this Tween t, bool complete = false) => t.DoKill(complete);
        public static void Complete(this Tween t) => t.DoComplete();
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t.IsActive() && t.playing;
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tween whose values are computed by a plugin (used by DOTween.To with a plugin, e.g. the spiral).
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        public float Duration => duration;

        internal override void Startup() => plugin.Startup(this);
        internal override void Apply(float elapsed, float k) => plugin.Evaluate(this, elapsed, k);
    }
}
