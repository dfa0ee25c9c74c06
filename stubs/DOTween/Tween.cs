// Stand-in for DOTween's tweens (DG.Tweening, DG.Tweening.Core, .Core.Enums, .Plugins.Options):
// a tween moves a value over the engine's frames by Time.deltaTime, after its delay, with its
// ease, and calls OnComplete when its time is up; a sequence places tweens and intervals on one
// timeline. The tweens are run by a hidden behaviour on the "[DOTween]" object, made on first use.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutQuad, InOutQuad }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        const float Eps = 1e-4f;
        internal Ease m_Ease;
        internal float m_Delay, m_Position;
        internal TweenCallback m_OnComplete;
        internal TweenState m_State;
        internal int m_Frame;

        internal abstract float Duration { get; }
        internal virtual void Startup() { }
        /// <summary>Puts the tween at eased fraction e of its duration.</summary>
        internal abstract void Apply(float e);
        internal virtual bool TargetGone => false;

        /// <summary>Moves the tween to pos seconds after it was placed (its delay included).</summary>
        internal void Seek(float pos)
        {
            if (m_State >= TweenState.Complete || pos < m_Delay - Eps) return;
            if (TargetGone) { m_State = TweenState.Killed; return; }
            if (m_State == TweenState.Waiting) { m_State = TweenState.Playing; Startup(); }
            float d = Duration, t = pos - m_Delay;
            bool end = t >= d - Eps;
            Apply(end ? 1 : Evaluate(m_Ease, Math.Max(0, t / d)));
            if (!end) return;
            m_State = TweenState.Complete;
            m_OnComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(f * Math.PI / 2);
                case Ease.OutQuad: return f * (2 - f);
                case Ease.InOutQuad: return f < 0.5f ? 2 * f * f : -1 + (4 - 2 * f) * f;
                default: return f;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float m_Duration;
        readonly UnityEngine.Object m_Target;
        internal Action m_Startup;
        internal Action<float> m_Apply;

        internal Tweener(UnityEngine.Object target, float duration)
        {
            m_Target = target; m_Duration = duration; m_Ease = Ease.OutQuad;
            TweenRunner.Add(this);
        }

        internal override float Duration => m_Duration;
        internal override void Startup() => m_Startup?.Invoke();
        internal override void Apply(float e) => m_Apply(e);
        internal override bool TargetGone => !(m_Target is null) && m_Target == null;
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_Duration, m_LastAt;

        internal Sequence() { m_Ease = Ease.Linear; TweenRunner.Add(this); }

        internal override float Duration => m_Duration;
        internal override void Apply(float e)
        {
            float u = e * m_Duration;
            foreach (var (at, tween) in m_Items) tween.Seek(u - at);
        }

        public Sequence Append(Tween t) => Insert(m_Duration, t);
        /// <summary>Places t where the last tween or interval added begins.</summary>
        public Sequence Join(Tween t) => Insert(m_LastAt, t);
        public Sequence AppendInterval(float interval)
        {
            m_LastAt = m_Duration;
            m_Duration += interval;
            return this;
        }

        Sequence Insert(float at, Tween t)
        {
            TweenRunner.s_Active.Remove(t);
            m_Items.Add((at, t));
            m_LastAt = at;
            m_Duration = Math.Max(m_Duration, at + t.m_Delay + t.Duration);
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration) { m_Apply = e => setter(startValue + (endValue - startValue) * e) };
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }
}

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener of a T1 value towards a T2 end value.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(UnityEngine.Object target, float duration) : base(target, duration) { }
    }

    /// <summary>The hidden behaviour on "[DOTween]" that moves every running tween each frame.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();
        static TweenRunner s_Runner;

        internal static void Add(Tween t)
        {
            if (s_Runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<TweenRunner>();
            }
            // A tween starts moving on the frame after the one it was made in.
            t.m_Frame = Time.frameCount;
            s_Active.Add(t);
        }

        void Update()
        {
            foreach (Tween t in s_Active.ToArray())
            {
                if (t.m_Frame == Time.frameCount) continue;
                try
                {
                    t.m_Position += Time.deltaTime;
                    t.Seek(t.m_Position);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.m_State = TweenState.Killed;
                }
            }
            s_Active.RemoveAll(t => t.m_State >= TweenState.Complete);
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    internal enum TweenState { Waiting, Playing, Complete, Killed }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct ColorOptions { }
}
