// Stand-in for DOTween (DG.Tweening), which no registry serves: tweens of a value over time,
// advanced by the player loop each frame, with linear easing and a completion callback.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;
        public Tweener SetEase(Ease ease) { return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Runs step with the share of the duration gone, each frame, till it is 1.</summary>
        internal static Tweener Start(float duration, Action<float> step)
        {
            Tweener t = new Tweener();
            float elapsed = 0;
            PlayerLoop.tweens.Add(() =>
            {
                elapsed += Time.deltaTime;
                float share = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
                step(share);
                if (share < 1) return false;
                if (t.onComplete != null) t.onComplete();
                return true;
            });
            return t;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            Vector2 from = getter();
            return Tweener.Start(duration, s => setter(from + (endValue - from) * s));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return Tweener.Start(duration, s =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(from + (endValue - from) * s, p.y, p.z);
            });
        }
    }
}
