// Stand-in for the HOTween tween library (outside code, not here): HOTween.To moves a field or
// property of an object (float, Vector2, Vector3, Color) to an end value over a time, frame by
// frame on the engine's clock, then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            TweenRunner.Add(tweener);
            return tweener;
        }

        /// <summary>Stops the tweens of the target where they are; returns how many.</summary>
        public static int Kill(object target)
        {
            return TweenRunner.Kill(target);
        }
    }

    public class TweenParms
    {
        internal readonly List<(string name, object end)> props = new List<(string, object)>();
        internal Action onComplete;
        internal bool realTime;

        public TweenParms Prop(string name, object endValue) { props.Add((name, endValue)); return this; }
        public TweenParms OnComplete(Action callback) { onComplete = callback; return this; }
        /// <summary>Runs on real time, so the tween goes on while the game is paused.</summary>
        public TweenParms TimeScaleIndependent() { realTime = true; return this; }
    }

    public class Tweener
    {
        internal readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        readonly List<(MemberInfo member, object start)> starts = new List<(MemberInfo, object)>();
        float elapsed;
        internal bool done;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            foreach (var prop in parms.props)
            {
                MemberInfo member = (MemberInfo)target.GetType().GetProperty(prop.name) ?? target.GetType().GetField(prop.name);
                starts.Add((member, Get(member)));
            }
        }

        /// <summary>Advances the tween; true once it has reached its end.</summary>
        internal bool Step()
        {
            if (target is UnityEngine.Object o && o == null) return true;
            elapsed += parms.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            for (int i = 0; i < starts.Count; i++)
                Set(starts[i].member, Lerp(starts[i].start, parms.props[i].end, t));
            if (t < 1f) return false;
            parms.onComplete?.Invoke();
            return true;
        }

        static object Lerp(object a, object b, float t)
        {
            switch (a)
            {
                case float f: return Mathf.Lerp(f, Convert.ToSingle(b), t);
                case Vector2 v: return Vector2.Lerp(v, (Vector2)b, t);
                case Vector3 v: return Vector3.Lerp(v, (Vector3)b, t);
                case Color c: return Color.Lerp(c, (Color)b, t);
                default: return t < 1f ? a : b;
            }
        }

        object Get(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target); }
        void Set(MemberInfo m, object v) { if (m is PropertyInfo p) p.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v); }
    }
}

namespace Holoville.HOTween.Core
{
    /// <summary>Runs the live tweens once a frame, after Update.</summary>
    internal static class TweenRunner
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        static TweenRunner() { EngineLoop.EngineUpdate += Run; }

        internal static void Add(Tweener tweener) { tweens.Add(tweener); }

        internal static int Kill(object target)
        {
            return tweens.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        static void Run()
        {
            foreach (Tweener t in tweens.ToArray())
                if (tweens.Contains(t) && t.Step()) tweens.Remove(t);
        }
    }
}
