// Stand-in for DOTween (DG.Tweening): tweens that a hidden runner advances on the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these ten eases exist in this stub, while DOTween's Ease enum has many more, such as
    /// the Elastic, Back and Bounce families.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, killed, completed, inSequence;

        protected Tween() { TweenRunner.Add(this); }

        /// <summary>
        /// Play changes nothing in this stub, since every tween runs from the runner's next Update
        /// and nothing can pause it; in DOTween, Play resumes a paused tween.
        /// </summary>
        public Tween Play() { return this; }

        /// <summary>Stops the tween without completing it.</summary>
        public void Kill() { killed = true; }

        /// <summary>Moves the tween on by dt seconds; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if ((object)target != null && target == null) { killed = true; return true; }
            if (!started) { started = true; Begin(); }
            elapsed = Math.Min(elapsed + dt, duration);
            float p = duration > 0 ? elapsed / duration : 1f;
            if (!Step(p, dt)) return killed;
            killed = completed = true;
            if (onComplete != null) onComplete();
            return true;
        }

        internal virtual void Begin() { }
        /// <summary>Applies progress p (0..1); true when the tween is done.</summary>
        internal abstract bool Step(float p, float dt);

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < .5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < .5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> set)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.set = set;
        }

        internal override void Begin() { if (begin != null) begin(); }
        internal override bool Step(float p, float dt) { set(Eval(ease, p)); return p >= 1f; }
    }

    /// <summary>Tweens and intervals played one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add(t);
            duration += t.duration;
            return this;
        }

        public Sequence AppendInterval(float seconds) { return Append(new Tweener(null, seconds, null, k => { })); }

        /// <summary>
        /// The sequence's own ease and its progress p go unused here, so each item advances on raw
        /// frame time, one after another; DOTween applies a sequence's ease across its whole
        /// timeline.
        /// </summary>
        internal override bool Step(float p, float dt)
        {
            while (index < items.Count)
            {
                Tween t = items[index];
                float left = t.duration - t.elapsed;
                if (!t.Advance(dt)) return false;
                if (!t.completed) { killed = true; return false; }
                // Time left over from a finished item carries into the next one in the same frame:
                // a 0.05 s step with 0.02 s left gives the next item 0.03 s.
                dt = Math.Max(0f, dt - left);
                index++;
            }
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k); }
        static float Lerp(float a, float b, float k) { return a + (b - a) * k; }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = t.localScale, k => t.localScale = Lerp(s, endValue, k));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            float s = 0;
            return new Tweener(t, duration, () => s = t.position.x, k => { Vector3 p = t.position; p.x = Lerp(s, endValue, k); t.position = p; });
        }

        /// <summary>Turns each axis the short way round to the end angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default, d = default;
            Func<float, float, float> delta = (a, b) => ((b - a) % 360f + 540f) % 360f - 180f;
            return new Tweener(t, duration,
                () => { s = t.eulerAngles; d = new Vector3(delta(s.x, endValue.x), delta(s.y, endValue.y), delta(s.z, endValue.z)); },
                k => t.eulerAngles = Lerp(s, s + d, k));
        }

        public static Tweener DOFade(this AudioSource a, float endValue, float duration)
        {
            float s = 0;
            return new Tweener(a, duration, () => s = a.volume, k => a.volume = Lerp(s, endValue, k));
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            float s = 0;
            return new Tweener(g, duration, () => s = g.color.a, k => { Color c = g.color; c.a = Lerp(s, endValue, k); g.color = c; });
        }

        public static Tweener DOColor(this Material m, Color endValue, string property, float duration)
        {
            Color s = default;
            return new Tweener(m, duration, () => s = m.GetColor(property),
                k => m.SetColor(property, new Color(Lerp(s.r, endValue.r, k), Lerp(s.g, endValue.g, k), Lerp(s.b, endValue.b, k), Lerp(s.a, endValue.a, k))));
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component c) { return TweenRunner.KillTarget(c); }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Hidden object whose Update advances every playing tween by Time.deltaTime.</summary>
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[Tweens]");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static int KillTarget(UnityEngine.Object target)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && (object)t.target == target) { t.Kill(); n++; }
            return n;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
                if (t.inSequence || t.Advance(dt)) tweens.Remove(t);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal struct NoOptions { }
}
