/* Working replacement of DOTween (DG.Tweening): the shortcut extensions the scripts call on Transform, Camera,
   SpriteRenderer, UI Graphic and CanvasGroup. The snapping flags (always false in the scripts) are not applied. */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
            => new ValueTweener<float>(target, get, set, end, duration, (a, b, p) => a + (b - a) * p);

        static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            Func<Vector3, Vector3, float, Vector3> lerp = null)
            => new ValueTweener<Vector3>(target, get, set, end, duration, lerp ?? Vector3.LerpUnclamped);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Fast: each angle turns the short way round.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, TurnShortWay);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, TurnShortWay);

        static Vector3 TurnShortWay(Vector3 a, Vector3 b, float p)
        {
            float Turn(float from, float to) => from + (((to - from) % 360f + 540f) % 360f - 180f) * p;
            return new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z));
        }

        /// <summary>Moves to endValue while hopping numJumps times, each arc jumpPower high on the world y axis.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Vector(t, () => t.position, v => t.position = v, endValue, duration, (a, b, p) =>
                Vector3.LerpUnclamped(a, b, p) + (p > 0f && p < 1f ? Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(Math.PI * p * numJumps))) : Vector3.zero));

        /// <summary>Shakes the local position in x and y by up to strength, changing direction vibrato times a second and
        /// fading out; it ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10)
            => Vector(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration, (a, b, p) =>
            {
                if (p <= 0f || p >= 1f) return a;
                // Unlike DOTween, which picks shake directions at random, each step here turns the
                // direction by a fixed 2.4 radians, so the same call always shakes the same way.
                // With vibrato 10 and duration 1, progress 0.25 falls in step 2 at angle 4.8.
                float angle = (int)(p * duration * vibrato) * 2.4f;
                return a + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f) * (strength * (1f - p));
            });

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Float(g, () => g.color.a, x => { var c = g.color; c.a = x; g.color = c; }, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => Float(r, () => r.color.a, x => { var c = r.color; c.a = x; r.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => Float(g, () => g.alpha, x => g.alpha = x, endValue, duration);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
            => Float(c, () => c.orthographicSize, x => c.orthographicSize = x, endValue, duration);
    }
}
