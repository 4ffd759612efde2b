// Stand-in for DOTween (DG.Tweening), the tweening library the game's scripts use to move, rotate and
// sequence things. Written from the callers in src/ only. Tweens and sequences start by themselves on the
// frame after they are made (Play() or not), run on game time through one updater registered in
// UnityEngine.Host.Updaters, capture their start value when they first run, fire callbacks in order, and
// stop when their target Transform is destroyed. No rendering: they only set Transform values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG
{
    // A namespace exists for another assembly only if it holds a type: this one makes "using DG;" compile.
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening.Core
{
    // Makes "using DG.Tweening.Core;" compile.
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutQuart,
        OutQuint,
        InOutBack,
        OutElastic
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Sidescroller2D
    }

    /// <summary>
    /// The tween engine: the list of running tweens and the per-frame update.
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly Action<float> updater = Update;
        static DOTween()
        {
            Host.Updaters.Add(updater);
            Host.Resetters.Add(Reset);
        }

        /// <summary>
        /// Stops every tween and sequence without firing callbacks, for a fresh scene.
        /// </summary>
        static void Reset()
        {
            foreach (Tween t in running)
            {
                t.killed = true;
            }
            running.Clear();
        }

        /// <summary>
        /// A new, empty sequence; it starts by itself on the next frame.
        /// </summary>
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            return s;
        }

        internal static void Add(Tween t)
        {
            t.createdAt = Time.frameCount;
            running.Add(t);
        }

        static void Update(float dt)
        {
            Tween[] copy = running.ToArray();
            foreach (Tween t in copy)
            {
                if (t.killed || t.inSequence || t.complete)
                {
                    running.Remove(t);
                    continue;
                }
                if (t.createdAt >= Time.frameCount)
                {
                    // Made during this frame: it starts on the next one.
                    continue;
                }
                if (t.TargetGone())
                {
                    t.killed = true;
                    running.Remove(t);
                    continue;
                }
                t.Goto(t.elapsed + dt);
                if (t.complete || t.killed)
                {
                    running.Remove(t);
                }
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // A failing callback is reported (Host.Errors and the log) and the tween goes on.
                Host.Report(e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutQuart:
                    return t < 0.5f ? 8f * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 4) / 2f;
                case Ease.OutQuint:
                    return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InOutBack:
                {
                    const float c2 = 1.70158f * 1.525f;
                    if (t < 0.5f)
                    {
                        float u = 2f * t;
                        return u * u * ((c2 + 1f) * u - c2) / 2f;
                    }
                    float v = 2f * t - 2f;
                    return (v * v * ((c2 + 1f) * v + c2) + 2f) / 2f;
                }
                case Ease.OutElastic:
                {
                    if (t <= 0f)
                    {
                        return 0f;
                    }
                    if (t >= 1f)
                    {
                        return 1f;
                    }
                    const double c4 = 2.0 * Math.PI / 3.0;
                    return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t * 10.0 - 0.75) * c4) + 1.0);
                }
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Anything that runs over time: a Tweener or a Sequence.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool complete;
        internal bool killed;
        internal bool inSequence;
        internal int createdAt;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;

        internal Tween(float duration)
        {
            this.duration = Math.Max(0f, duration);
            DOTween.Add(this);
        }

        /// <summary>
        /// Tweens start by themselves on the next frame, so this only returns the tween. An instance
        /// method, as the scripts call it on a DG.Tweening.Sequence without "using DG.Tweening;".
        /// </summary>
        public Tween Play()
        {
            return this;
        }

        internal virtual bool TargetGone()
        {
            return false;
        }

        /// <summary>
        /// Moves to the given time since its start (never backwards), firing what has come due.
        /// </summary>
        internal abstract void Goto(float time);
    }

    /// <summary>
    /// A tween of one Transform value from its value at the first run to an end value.
    /// </summary>
    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Action capture;
        readonly Action<float> apply;

        internal Tweener(Transform target, float duration, Action capture, Action<float> apply) : base(duration)
        {
            this.target = target;
            this.capture = capture;
            this.apply = apply;
        }

        /// <summary>
        /// Returns this tweener (it starts by itself).
        /// </summary>
        public new Tweener Play()
        {
            return this;
        }

        internal override bool TargetGone()
        {
            return target == null;
        }

        internal override void Goto(float time)
        {
            if (complete || killed)
            {
                return;
            }
            if (TargetGone())
            {
                // Inside a sequence it just stops moving; the sequence goes on.
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                capture();
            }
            elapsed = Math.Min(Math.Max(time, elapsed), duration);
            float k = duration > 0f ? elapsed / duration : 1f;
            apply(DOTween.Evaluate(ease, k));
            if (elapsed >= duration)
            {
                complete = true;
                DOTween.Fire(onComplete);
            }
        }
    }

    /// <summary>
    /// A timeline of tweens, callbacks and intervals. Append puts a tween after the current end,
    /// AppendCallback at the current end, AppendInterval extends the end.
    /// </summary>
    public class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence() : base(0f)
        {
        }

        /// <summary>
        /// Returns this sequence (it starts by itself).
        /// </summary>
        public new Sequence Play()
        {
            return this;
        }

        public Sequence Append(Tween t)
        {
            if (t == null)
            {
                return this;
            }
            // From now on the sequence alone drives it.
            t.inSequence = true;
            items.Add(new Item { start = duration, tween = t });
            duration += t.duration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        internal override void Goto(float time)
        {
            if (complete || killed)
            {
                return;
            }
            started = true;
            elapsed = Math.Max(time, elapsed);
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                if (item.done)
                {
                    continue;
                }
                if (item.start > elapsed)
                {
                    break;
                }
                if (item.tween == null)
                {
                    item.done = true;
                    DOTween.Fire(item.callback);
                    if (killed)
                    {
                        return;
                    }
                    continue;
                }
                item.tween.Goto(elapsed - item.start);
                if (item.tween.complete || item.tween.killed || elapsed >= item.start + item.tween.duration)
                {
                    item.done = true;
                }
            }
            if (elapsed >= duration && items.TrueForAll(it => it.done))
            {
                elapsed = Math.Min(elapsed, duration);
                complete = true;
                DOTween.Fire(onComplete);
            }
        }
    }

    /// <summary>
    /// Settings that chain on any tween or sequence.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Sets the ease; Linear, InOutQuart, OutQuint, InOutBack and OutElastic are evaluated.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// The Transform shortcuts: DO* methods that make a Tweener on a Transform.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping)
            {
                return v;
            }
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration,
                () => { from = target.localPosition.y; },
                k =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, from + (endValue - from) * k, p.z);
                });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration,
                () => { from = target.localPosition; },
                k => { target.localPosition = Snap(LerpUnclamped(from, endValue, k), snapping); });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration,
                () => { from = target.position; },
                k => { target.position = Snap(LerpUnclamped(from, endValue, k), snapping); });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = Quaternion.identity;
            Quaternion to = Quaternion.Euler(endValue);
            return new Tweener(target, duration,
                () => { from = target.localRotation; },
                k => { target.localRotation = Quaternion.Lerp(from, to, k); });
        }

        /// <summary>
        /// No parent is rotated in this game, so the world rotation is the local one.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DOLocalRotate(endValue, duration);
        }

        /// <summary>
        /// Moves the world position along the polyline from the position at the first run through
        /// every point of path, at constant speed. Type, mode and resolution change nothing here.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Sidescroller2D, int resolution = 10)
        {
            List<Vector3> points = new List<Vector3>();
            List<float> lengths = new List<float>();
            float total = 0f;
            return new Tweener(target, duration,
                () =>
                {
                    points.Add(target.position);
                    if (path != null)
                    {
                        points.AddRange(path);
                    }
                    lengths.Add(0f);
                    for (int i = 1; i < points.Count; i++)
                    {
                        Vector3 d = new Vector3(points[i].x - points[i - 1].x, points[i].y - points[i - 1].y, points[i].z - points[i - 1].z);
                        total += (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                        lengths.Add(total);
                    }
                },
                k =>
                {
                    if (points.Count == 1 || total <= 0f)
                    {
                        target.position = points[points.Count - 1];
                        return;
                    }
                    float dist = Math.Min(Math.Max(k, 0f), 1f) * total;
                    int seg = 1;
                    while (seg < points.Count - 1 && lengths[seg] < dist)
                    {
                        seg++;
                    }
                    float segLen = lengths[seg] - lengths[seg - 1];
                    float f = segLen > 0f ? (dist - lengths[seg - 1]) / segLen : 1f;
                    target.position = LerpUnclamped(points[seg - 1], points[seg], f);
                });
        }
    }
}
