// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the scroll position as normalized x/y (0..1, y = 1 at the top);
// each change invokes onValueChanged with the new position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [RequireComponent(typeof(RectTransform))]
    public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// This stub only stores the position, unlike Unity, which derives it from the content and
        /// viewport rects and moves the content when set.
        /// </summary>
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(_normalizedPosition.x, value)); }
        }

        private void SetNormalizedPosition(Vector2 position)
        {
            position = new Vector2(Mathf.Clamp01(position.x), Mathf.Clamp01(position.y));
            if (position.x == _normalizedPosition.x && position.y == _normalizedPosition.y) return;
            _normalizedPosition = position;
            onValueChanged.Invoke(position);
        }
    }
}
