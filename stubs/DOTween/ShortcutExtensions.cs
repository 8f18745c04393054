// Stands in for DOTween's shortcut extensions (DOScale, DOMove, DORotate, DOFade, DOColor, DOKill...) on Unity components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens on a Transform. Each reads its start value when it starts (after its delay).</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return k => target.position = Vector3.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return k => target.localPosition = Vector3.Lerp(from, endValue, k);
            });
        }

        /// <summary>Moves only x; y and z stay as they are each frame.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return k => { Vector3 p = target.localPosition; p.x = Mathf.Lerp(from, endValue, k); target.localPosition = p; };
            });
        }

        /// <summary>Moves only y; x and z stay as they are each frame.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return k => { Vector3 p = target.localPosition; p.y = Mathf.Lerp(from, endValue, k); target.localPosition = p; };
            });
        }

        /// <summary>Rotates to the euler angles endValue: Fast by the shortest way round, FastBeyond360 through every degree between.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles, to = EndAngles(from, endValue, mode);
                return k => target.eulerAngles = Vector3.Lerp(from, to, k);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles, to = EndAngles(from, endValue, mode);
                return k => target.localEulerAngles = Vector3.Lerp(from, to, k);
            });
        }

        static Vector3 EndAngles(Vector3 from, Vector3 to, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return to;
            return new Vector3(from.x + Shortest(to.x - from.x), from.y + Shortest(to.y - from.y), from.z + Shortest(to.z - from.z));
        }

        static float Shortest(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>Stops the running tweens made on this component (complete: jumped to their end, OnComplete run); gives their number.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }

    /// <summary>Tweens on UI: a CanvasGroup's alpha, a Graphic's (Image, Text) color.</summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = Mathf.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return k => { Color c = target.color; c.a = Mathf.Lerp(from, endValue, k); target.color = c; };
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = Color.Lerp(from, endValue, k);
            });
        }
    }
}
