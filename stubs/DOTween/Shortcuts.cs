// Stand-in for DOTween's shortcut extension methods (Transform, Material, UI Graphic/Text, DOKill) that the game
// calls. Each shortcut tween has its target set, so DOTween.Kill(target) and DOKill find it.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform moves and scales
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.position, v => t.position = v, -1, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.position, v => t.position = v, 0, new Vector3(endValue, 0f, 0f), duration, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.position, v => t.position = v, 1, new Vector3(0f, endValue, 0f), duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, -1, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, 1, new Vector3(0f, endValue, 0f), duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec(t, () => t.localScale, v => t.localScale = v, -1, endValue, duration, false);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            DOScale(t, new Vector3(endValue, endValue, endValue), duration);

        // Rotations: Fast turns each euler angle the short way (at most 180 degrees), FastBeyond360 goes through every euler
        // angle between start and end, LocalAxisAdd adds the end angles around the local axes.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rot(t, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rot(t, true, endValue, duration, mode);

        // Shakes jump between points that alternate around the start (vibrato points per second, randomness in
        // degrees loosening the amplitude, fading out if asked) and end where they started.
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Shake(t, duration, strength, vibrato, randomness, fadeOut, false, snapping);
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Shake(t, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut, true, false);
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Shake(t, duration, strength, vibrato, randomness, fadeOut, true, false);

        // A punch swings out towards start + punch and back, vibrato extra swings dying out, and ends at the start.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Run(t, duration, tw =>
            {
                Vector3 s = t.localScale;
                return k =>
                {
                    if (k >= 1f) { t.localScale = s; return; }
                    float w = (float)Math.Sin(Math.PI * (vibrato + 1) * k) * (vibrato > 0 ? 1f - k : 1f);
                    t.localScale = s + punch * (w < 0f ? w * elasticity : w);
                };
            }, Ease.Linear);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // Material
        public static Tweener DOColor(this Material m, Color endValue, string property, float duration) =>
            Col(m, () => m.GetColor(property), c => m.SetColor(property, c), endValue, false, duration);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) =>
            DOTween.Run(m, duration, tw =>
            {
                float s = m.GetFloat(property), e = tw.isRelative ? s + endValue : endValue;
                return k => m.SetFloat(property, s + (e - s) * k);
            });

        // UI
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Col(g, () => g.color, c => g.color = c, endValue, false, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Col(g, () => g.color, c => g.color = c, new Color(0f, 0f, 0f, endValue), true, duration);

        // The new text replaces the old one character by character (a rich-text tag appears whole).
        public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None) =>
            DOTween.Run(t, duration, tw =>
            {
                // scrambleMode is never read here, so modes other than None show no scrambled
                // characters in the unwritten part, unlike DOTween, which fills it with random
                // characters.
                string s = t.text ?? "", e = endValue ?? "";
                return k =>
                {
                    int n = k >= 1f ? e.Length : Math.Max(0, Math.Min(e.Length, (int)(e.Length * k)));
                    if (richTextEnabled && n > 0 && n < e.Length && e.LastIndexOf('<', n - 1) > e.LastIndexOf('>', n - 1))
                    {
                        int close = e.IndexOf('>', n);
                        n = close < 0 ? e.Length : close + 1;
                    }
                    t.text = e.Substring(0, n) + (n < s.Length ? s.Substring(n) : "");
                };
            }, Ease.Linear);

        // axis -1 tweens the whole vector, 0..2 one component (the others are left as they are).
        static Tweener Vec(Component c, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, Vector3 end, float duration, bool snap) =>
            DOTween.Run(c, duration, tw =>
            {
                Vector3 s = get(), e = tw.isRelative ? s + end : axis < 0 ? end : With(s, axis, Comp(end, axis));
                return k =>
                {
                    Vector3 v = Vector3.LerpUnclamped(s, e, k);
                    if (axis >= 0) v = With(get(), axis, Comp(v, axis));
                    set(snap ? Round(v) : v);
                };
            });

        static Tweener Rot(Transform t, bool local, Vector3 end, float duration, RotateMode mode) =>
            DOTween.Run(t, duration, tw =>
            {
                Quaternion s = local ? t.localRotation : t.rotation;
                Action<Quaternion> set = q => { if (local) t.localRotation = q; else t.rotation = q; };
                if (mode == RotateMode.LocalAxisAdd) return k => set(s * Quaternion.Euler(end * k));
                Vector3 se = s.eulerAngles, ee = tw.isRelative ? se + end : end;
                if (mode == RotateMode.Fast) ee = se + new Vector3(Delta(se.x, ee.x), Delta(se.y, ee.y), Delta(se.z, ee.z));
                return k => set(Quaternion.Euler(Vector3.LerpUnclamped(se, ee, k)));
            });

        static Tweener Shake(Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut,
            bool rotation, bool snap) =>
            DOTween.Run(t, duration, tw =>
            {
                int n = Math.Max(2, (int)Math.Round(vibrato * duration));
                Vector3[] pts = new Vector3[n + 1]; // pts[0] and pts[n] stay zero
                Vector3 sign = new Vector3(Sign(), Sign(), Sign());
                float loose = Mathf.Clamp(randomness, 0f, 180f) / 180f;
                for (int i = 1; i < n; i++)
                {
                    float f = (fadeOut ? 1f - (float)i / n : 1f) * ((i & 1) == 1 ? 1f : -1f);
                    pts[i] = new Vector3(sign.x * Amp(loose), sign.y * Amp(loose), sign.z * Amp(loose));
                    pts[i] = Vector3.Scale(pts[i], strength) * f;
                }
                Vector3 sp = t.localPosition;
                Quaternion sr = t.localRotation;
                return k =>
                {
                    float x = Mathf.Clamp01(k) * n;
                    int i = Math.Min((int)x, n - 1);
                    Vector3 o = Vector3.LerpUnclamped(pts[i], pts[i + 1], x - i);
                    if (rotation) t.localRotation = k >= 1f ? sr : sr * Quaternion.Euler(o);
                    else t.localPosition = snap ? Round(sp + o) : sp + o;
                };
            }, Ease.Linear);

        static Tweener Col(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, bool alphaOnly, float duration) =>
            DOTween.Run(target, duration, tw =>
            {
                Color s = get();
                return k =>
                {
                    Color c = alphaOnly ? get()
                        : new Color(s.r + (end.r - s.r) * k, s.g + (end.g - s.g) * k, s.b + (end.b - s.b) * k);
                    c.a = s.a + (end.a - s.a) * k;
                    set(c);
                };
            });

        static float Sign() => DOTween.random.Next(2) == 0 ? -1f : 1f;
        static float Amp(float loose) => 1f - loose * (float)DOTween.random.NextDouble();
        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d <= -180f ? d + 360f : d;
        }
        static float Comp(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 With(Vector3 v, int i, float f)
        {
            if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f;
            return v;
        }
        static Vector3 Round(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
    }
}
