// Stand-in for DOTween's shortcut extensions (DG.Tweening): DO* methods on Transform,
// RectTransform and UI graphics that tween a property of the target from its value when the
// tween starts to the given end value.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<T, T, TOptions> Make<T, TOptions>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
            where TOptions : struct
        {
            var t = new TweenerCore<T, T, TOptions>(target, duration);
            T start = default;
            t.m_Startup = () => start = get();
            t.m_Apply = e => set(lerp(start, end, e));
            return t;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => Vector3.LerpUnclamped(a, b, e);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make<Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping) =>
            Make<Vector3, VectorOptions>(target, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v,
                endValue, duration, Lerp);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Make<Vector2, VectorOptions>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, (a, b, e) => a + (b - a) * e);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            Make<Color, ColorOptions>(target, () => target.color, v => target.color = v, endValue, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e));

        /// <summary>Moves the position through the waypoints along a Catmull-Rom curve, each span cut
        /// into resolution straight pieces, at an even speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode, int resolution, Color? gizmoColor)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            var t = new Tweener(target, duration);
            t.m_Startup = () =>
            {
                // pathType and pathMode are not read here, so every path is a Catmull-Rom curve;
                // DOTween itself moves in straight lines between waypoints for PathType.Linear.
                int n = path.Length, steps = Math.Max(1, resolution);
                // This stub starts the path at path[0], whereas DOTween's DOPath starts from the
                // target's position when the tween begins.
                points.Add(path[0]);
                for (int i = 0; i + 1 < n; i++)
                {
                    Vector3 p0 = path[Math.Max(0, i - 1)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(n - 1, i + 2)];
                    for (int s = 1; s <= steps; s++)
                    {
                        float u = (float)s / steps, u2 = u * u, u3 = u2 * u;
                        points.Add(0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3));
                    }
                }
                float total = 0;
                lengths.Add(0);
                for (int i = 1; i < points.Count; i++) lengths.Add(total += Vector3.Distance(points[i - 1], points[i]));
            };
            t.m_Apply = e =>
            {
                float d = e * lengths[lengths.Count - 1];
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < d) i++;
                if (points.Count == 1) { target.position = points[0]; return; }
                float span = lengths[i] - lengths[i - 1];
                target.position = Vector3.LerpUnclamped(points[i - 1], points[i], span > 0 ? (d - lengths[i - 1]) / span : 1);
            };
            return t;
        }
    }
}
