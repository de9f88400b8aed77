// Small replacement for DOTween with the members the tween scripts call: tweens advance each frame
// by scaled time from a runner object it makes for itself, take their start value when they
// start, ease linearly, loop (Yoyo plays every other loop backward), and sequences play their
// tweens on one timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal bool started;
        private float elapsed;

        /// <summary>One loop's length; with loops, all of them (forever counts as one).</summary>
        public float Duration(bool includeLoops = true) => includeLoops && loops > 1 ? duration * loops : duration;

        internal abstract void Begin();

        /// <summary>Sets the state at the given fraction of one loop.</summary>
        internal abstract void Goto(float t);

        /// <summary>Returns false once the last loop is over.</summary>
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            var loop = duration > 0 ? (int)(elapsed / duration) : int.MaxValue;
            if (loops >= 0 && loop >= loops)
            {
                Goto(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                return false;
            }
            var t = (elapsed - loop * duration) / duration;
            Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            return true;
        }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly Vector3 endValue;
        private Vector3 from;
        private Vector3 to;

        internal Tweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Begin()
        {
            from = getter();
            to = relative ? from + endValue : endValue;
        }

        internal override void Goto(float t) => setter(Vector3.LerpUnclamped(from, to, Mathf.Clamp01(t)));
    }

    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();
        private float lastAppendAt;

        internal Sequence() => DOTween.Add(this);

        public Sequence Append(Tween tween) => Insert(lastAppendAt = duration, tween);

        public Sequence Join(Tween tween) => Insert(lastAppendAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            items.Add((atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        internal override void Begin()
        {
        }

        /// <summary>Each tween starts when the timeline first reaches it, and then follows it.</summary>
        internal override void Goto(float t)
        {
            var time = t * duration;
            foreach (var (at, tween) in items)
            {
                if (!tween.started && time >= at)
                {
                    tween.started = true;
                    tween.Begin();
                }
                if (tween.started)
                    tween.Goto(tween.duration > 0 ? (time - at) / tween.duration : 1);
            }
        }
    }

    public static class DOTween
    {
        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    if (!tween.Advance(Time.deltaTime))
                        tweens.Remove(tween);
                }
            }
        }

        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true,
            LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
        }

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<Runner>();
            }
            tweens.Add(tween);
        }

        /// <summary>A sequence plays the tweens put into it, so the runner leaves them.</summary>
        internal static void Remove(Tween tween) => tweens.Remove(tween);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => new Vector3(target.position.x, 0),
                v => target.position = new Vector3(v.x, target.position.y, target.position.z),
                new Vector3(endValue, 0), duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => new Vector3(0, target.position.y),
                v => target.position = new Vector3(target.position.x, v.y, target.position.z),
                new Vector3(0, endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) =>
            DOTween.To(() => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue,
                duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => new Vector3(0, target.localScale.y),
                v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z),
                new Vector3(0, endValue), duration);
    }
}
