// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens on a Transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's also takes a snapping flag; this stub has none.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return t => target.localPosition = from + (endValue - from) * t;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition.y;
                return t =>
                {
                    var p = target.localPosition;
                    p.y = from + (endValue - from) * t;
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            });
        }
    }
}
