// Stand-in for DOTween's static DOTween class and its hidden updater object: keeps the running tweens and moves
// them on every frame (or fixed step). A stand-in written from the game's calls, not DOTween's code.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.CustomPlugins;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;
        internal static System.Random random = new System.Random(1);

        static DOTween()
        {
            Engine.OnReset += () => { tweens.Clear(); updater = null; random = new System.Random(1); };
        }

        public static Sequence Sequence() => Register(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Run(null, duration, t =>
            {
                float s = getter(), e = t.isRelative ? s + endValue : endValue;
                return k => setter(s + (e - s) * k);
            });

        // Int tweens round on the way and land exactly on the end value.
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Run(null, duration, t =>
            {
                int s = getter(), e = t.isRelative ? s + endValue : endValue;
                return k => setter(k >= 1f ? e : (int)Math.Round(s + (e - s) * (double)k));
            });

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct =>
            Register(new TweenerCore<T1, T2, TPlugOptions>
                { plugin = plugin, getter = getter, setter = setter, endValue = endValue, duration = duration });

        // Kills the running tweens whose id or target equals idOrTarget; with complete they first jump to their end.
        public static int Kill(object idOrTarget, bool complete = false)
        {
            if (idOrTarget == null) return 0;
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.parent == null && (Equals(idOrTarget, t.id) || Equals(idOrTarget, t.target)))
                {
                    t.DoKill(complete);
                    n++;
                }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.parent == null) { t.DoKill(complete); n++; }
            return n;
        }

        public static bool IsTweening(object idOrTarget) => idOrTarget != null && tweens.Exists(t =>
            t.active && t.playing && t.parent == null && (Equals(idOrTarget, t.id) || Equals(idOrTarget, t.target)));

        internal static Tweener Run(object target, float duration, Func<Tween, Action<float>> build, Ease ease = Ease.OutQuad) =>
            Register(new ActionTweener { target = target, duration = duration, build = build, ease = ease });

        // Tweens created during a frame get their first update on the next frame.
        static T Register<T>(T t) where T : Tween
        {
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
            if (updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            return t;
        }

        internal static void Update(UpdateType type, float dt)
        {
            int frame = Time.frameCount;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.parent != null || t.updateType != type || t.createdFrame >= frame) continue;
                if (t.TargetGone) { t.active = false; continue; } // target destroyed: dropped silently
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogWarning("DOTween: tween " + (t.id ?? t.target) + " killed after an error: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden updater, kept across scene loads, created again if it was destroyed.
    public sealed class DOTweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Update(UpdateType.Normal, Time.deltaTime);
        void FixedUpdate() => DOTween.Update(UpdateType.Fixed, Time.fixedDeltaTime);
    }
}
