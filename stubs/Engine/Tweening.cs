// Stand-in for DOTween (DG.Tweening): only the members the project's scripts call. Tweens start
// playing when made, take their start values on their first step, and really interpolate over
// frame time; the player loop advances them once a frame, after Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InQuad }

    public class Tween
    {
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private double elapsed;
        private bool started;
        private Ease ease = Ease.OutQuad;
        private Action onUpdate, onComplete;

        // begin takes the start values; apply sets the value at an eased fraction from 0 to 1.
        internal Tween(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        public Tween OnUpdate(Action action) { onUpdate = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        // Returns the time left over once the tween completes in this step, or -1 while it runs.
        internal virtual float Advance(float deltaTime)
        {
            if (!started)
            {
                started = true;
                begin();
            }
            elapsed += deltaTime;
            float t = (float)Math.Min(elapsed / duration, 1);
            apply(ease == Ease.InQuad ? t * t : t * (2 - t));
            onUpdate?.Invoke();
            if (t < 1) return -1;
            onComplete?.Invoke();
            return (float)(elapsed - duration);
        }
    }

    // Runs its tweens one after another; a tween appended here runs only inside it.
    public class Sequence : Tween
    {
        private readonly List<Tween> tweens = new();
        private int current;

        internal Sequence() : base(0, null, null) { }

        public Sequence Append(Tween tween)
        {
            DOTween.playing.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        // Sequences play from when they are made, so this only hands the sequence back.
        public Sequence Play() => this;

        internal override float Advance(float deltaTime)
        {
            for (; current < tweens.Count; current++)
            {
                deltaTime = tweens[current].Advance(deltaTime);
                if (deltaTime < 0) return -1;
            }
            return deltaTime;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new();

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Play(new Tween(duration, () => start = getter(), t => setter(start + (endValue - start) * t)));
        }

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in playing.ToArray())
                if (playing.Contains(tween) && tween.Advance(deltaTime) >= 0)
                    playing.Remove(tween);
        }

        internal static void Clear() => playing.Clear();
    }

    public static class TransformTweens
    {
        public static Tween DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.Play(new Tween(duration, () => start = transform.position, t => transform.position = Vector3.Lerp(start, endValue, t)));
        }

        public static Tween DORotateQuaternion(this Transform transform, Quaternion endValue, float duration)
        {
            Quaternion start = default;
            return DOTween.Play(new Tween(duration, () => start = transform.rotation, t => transform.rotation = Quaternion.Lerp(start, endValue, t)));
        }
    }
}
