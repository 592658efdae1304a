/*
 * Attaches per-GameObject callbacks for pointer and selection events. Get returns the listener
 * already on a GameObject or adds one, so repeated calls share a single instance, and callers then
 * assign the public delegate fields. Each override checks its delegate for null and calls it with
 * this component's GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Event
{
    /// <summary>
    /// 事件监听类
    /// </summary>
    public class EventTriggerListener : EventTrigger
    {
        /// <summary>
        /// Handlers receive the GameObject the listener sits on, not the event data.
        /// </summary>
        public delegate void VoidDelegate(GameObject go);
        /// <summary>
        /// 普通点击
        /// </summary>
        public VoidDelegate OnClick;

        /// <summary>
        /// 按下
        /// </summary>
        public VoidDelegate OnDown;
        /// <summary>
        /// 进入
        /// </summary>
        public VoidDelegate OnEnter;
        /// <summary>
        /// 退出
        /// </summary>
        public VoidDelegate OnExit;
        /// <summary>
        /// 弹起
        /// </summary>
        public VoidDelegate OnUp;
        /// <summary>
        /// 选中时
        /// </summary>
        public VoidDelegate OnSelectdDelegate;
        /// <summary>
        /// 更新选择
        /// </summary>
        public VoidDelegate OnUpdateSelect;
    
        /// <summary>
        /// Because every Get on the same object returns the same component, assigning a field
        /// replaces any handler set through an earlier call; += adds a handler alongside it
        /// instead.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null) listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }
        #region override function
        /// <summary>
        /// These overrides do not call the base EventTrigger methods, so entries in its own trigger
        /// list for these events are not run.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
                OnClick(gameObject);
        }
        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (OnDown != null)
                OnDown(gameObject);
        }
        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (OnEnter != null)
                OnEnter(gameObject);
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            if (OnExit != null)
                OnExit(gameObject);
        }
        /// <summary>
        /// 弹起
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (OnUp != null)
                OnUp(gameObject);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            if (OnSelectdDelegate != null)
                OnSelectdDelegate(gameObject);
        }

        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (OnUpdateSelect != null)
                OnUpdateSelect(gameObject);
        }
        #endregion
    }
}
