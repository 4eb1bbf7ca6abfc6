// Stand-in for DOTween (DG.Tweening): the transform and image tweens the game uses, eased out-quad in scaled time by a hidden persistent driver.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tweener
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;
    }

    /// <summary>
    /// The hidden object that advances every tween each frame; a destroyed target ends its tween.
    /// </summary>
    internal class TweenDriver : MonoBehaviour
    {
        static TweenDriver instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add<T>(UnityEngine.Object target, T from, T to, float duration, Func<T, T, float, T> lerp, Action<T> set)
        {
            if (!instance)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }
            var tween = new Tweener { target = target, duration = duration, apply = t => set(lerp(from, to, t)) };
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tween.target)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0 ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
                // Every tween eases out-quad, 1 - (1 - t)^2, so halfway through it has covered
                // 0.75 of the way; Tweener offers no SetEase or other settings, unlike DOTween's.
                tween.apply(1f - (1f - t) * (1f - t));
                if (t >= 1f)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenDriver.Add(target, target.localScale, endValue, duration, Vector3.Lerp, v => target.localScale = v);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenDriver.Add(target, target.localScale.y, endValue, duration, Lerp, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return TweenDriver.Add(target, target.localPosition.x, endValue, duration, Lerp, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return TweenDriver.Add(target, target.localPosition.y, endValue, duration, Lerp, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenDriver.Add(target, target.color, endValue, duration, Color.Lerp, c => target.color = c);
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;
    }
}
