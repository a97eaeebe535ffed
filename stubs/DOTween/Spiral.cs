// Stand-in for DOTween Pro's spiral plugin (SpiralPlugin, SpiralOptions, SpiralMode) and the plugin base class
// that DOTween.To(plugin, ...) takes. Written from DOTweenProShortcuts' calls and comments, not from DOTween.
using System;
using DG.Tweening.Core;
using DG.Tweening.CustomPlugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum SpiralMode { Expand, ExpandThenContract }
}

namespace DG.Tweening.CustomPlugins
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        // On the tween's first update: read the start value (t.getter) and prepare t.plugOptions.
        public abstract void Startup(TweenerCore<T1, T2, TPlugOptions> t);
        // Each update: elapsed seconds into the loop and eased progress (0..1); set the value through t.setter.
        public abstract void Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float elapsed, float easedProgress);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
        internal Vector3 axis, u, v; // unit axis and two unit vectors spanning the plane around it
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Placeholder: the project's files only name this namespace.
    public struct ControlPoint { }
}

namespace DG.Tweening.Plugins
{
    // The end value is the spiral's axis. From the start point the target circles the axis (right-handed) at
    // `frequency` radians per second while its distance from the start line grows by `speed` units per second
    // (ExpandThenContract: grows for the first half, shrinks back to zero by the end), and it drifts `depth` units
    // along the axis over the whole tween. Snapping rounds each coordinate to a whole number.
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;
        public static SpiralPlugin Get() => instance ?? (instance = new SpiralPlugin());

        public override void Startup(TweenerCore<Vector3, Vector3, SpiralOptions> t)
        {
            t.startValue = t.getter();
            Vector3 a = t.endValue.normalized;
            if (a == Vector3.zero) a = Vector3.forward;
            Vector3 u = Vector3.Cross(a, Math.Abs(a.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
            t.plugOptions.axis = a;
            t.plugOptions.u = u;
            t.plugOptions.v = Vector3.Cross(a, u);
        }

        public override void Evaluate(TweenerCore<Vector3, Vector3, SpiralOptions> t, float elapsed, float easedProgress)
        {
            SpiralOptions o = t.plugOptions;
            float d = t.Duration, time = easedProgress * d;
            float r = o.speed * (o.mode == SpiralMode.ExpandThenContract && time > d / 2f ? d - time : time);
            double angle = o.frequency * time;
            Vector3 p = t.startValue + (o.u * (float)Math.Cos(angle) + o.v * (float)Math.Sin(angle)) * r
                + o.axis * (o.depth * easedProgress);
            if (o.snapping) p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
            t.setter(p);
        }
    }
}
