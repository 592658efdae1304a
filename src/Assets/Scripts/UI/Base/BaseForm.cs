/*
 * Base class for UI forms. Awake makes sure a Canvas and a GraphicRaycaster exist and then runs
 * Init, which routes every child button's click to OnClick. The show, hide, cover and discover
 * hooks toggle canvas, touch and IsDiscover, and the subclasses here call the base version first.
 * It also offers helpers to open and close forms through UIManager and to grow and show list items
 * copied from a template.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.UI.Config;
using Assets.Scripts.UI.Event;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 所有UI窗体的基类
    /// </summary>
    public class BaseForm : MonoBehaviour
    {
        /// <summary>
        /// 窗体类型（普通/固定/弹出）
        /// </summary>
        public UIFormType FormType = UIFormType.PopUp;

        /// <summary>
        /// 窗体显示方式
        /// </summary>
        public UIShowFormMode ShowMode = UIShowFormMode.ReverseChange;

        /// <summary>
        /// 显示时是否清空弹出栈
        /// </summary>
        public bool IsClearStack;

        /// <summary>
        /// 是否全屏窗体（全屏时关闭场景摄像机）
        /// </summary>
        public bool IsFullScreenForm;

        /// <summary>
        /// 界面ID，由UIManager加载时设置
        /// </summary>
        public UIFormId FormId { get; set; }

        /// <summary>
        /// 当前是否显示在最上层（未被遮挡）
        /// </summary>
        public bool IsDiscover { get; private set; }

        /// <summary>
        /// 窗体的Canvas
        /// </summary>
        public Canvas FormCanvas { get; private set; }

        /// <summary>
        /// 窗体的点击检测
        /// </summary>
        public GraphicRaycaster FormRaycaster { get; protected set; }

        private RectTransform _rectTransform;

        public RectTransform CacheRectTransform
        {
            // The value is cached on first access. The cast gives null if the transform is not a
            // RectTransform, and in that case it is tried again on the next access.
            get { return _rectTransform ?? (_rectTransform = transform as RectTransform); }
        }

        /// <summary>
        /// Missing components are added so FormCanvas and FormRaycaster exist before Init and
        /// before the show/hide methods use them.
        /// </summary>
        private void Awake()
        {
            FormCanvas = GetComponent<Canvas>();
            if (FormCanvas == null)
            {
                FormCanvas = gameObject.AddComponent<Canvas>();
            }
            FormRaycaster = GetComponent<GraphicRaycaster>();
            if (FormRaycaster == null)
            {
                FormRaycaster = gameObject.AddComponent<GraphicRaycaster>();
            }
            Init();
        }

        /// <summary>
        /// 初始化（窗体创建时调用一次）：窗体内所有按钮的点击都交给OnClick
        /// </summary>
        public virtual void Init()
        {
            // Passing true includes inactive buttons, so buttons enabled later still report
            // clicks. The handler is assigned with =, replacing any earlier OnClick on that
            // listener.
            Button[] buttons = GetComponentsInChildren<Button>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                EventTriggerListener.Get(buttons[i].gameObject).OnClick = OnClick;
            }
        }

        /// <summary>
        /// 显示窗体
        /// </summary>
        public virtual void OnFormShow(params object[] param)
        {
            EnableFormCanvas();
            EnableFormTouch();
            IsDiscover = true;
            // Only pop-up forms play the open sound.
            if (FormType == UIFormType.PopUp)
            {
                SoundManager.Instance.PlaySound(SoundList.OpenForm);
            }
        }

        /// <summary>
        /// 隐藏窗体
        /// </summary>
        public virtual void OnFormHide()
        {
            IsDiscover = false;
            // Hiding switches off the canvas only; the raycaster stays as it is and is enabled
            // again on the next show.
            DisableFormCanvas();
        }

        /// <summary>
        /// 被其他窗体遮挡
        /// </summary>
        public virtual void OnFormCover()
        {
            // Covering only clears the flag; canvas and touch stay as they were, and
            // OnFormDiscover turns both back on.
            IsDiscover = false;
        }

        /// <summary>
        /// 遮挡的窗体关闭，重新显示在最上层
        /// </summary>
        public virtual void OnFormDiscover()
        {
            EnableFormCanvas();
            EnableFormTouch();
            IsDiscover = true;
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        public virtual void OnClick(GameObject button)
        {
            SoundManager.Instance.PlaySound(SoundList.Click);
        }

        public void EnableFormTouch()
        {
            FormRaycaster.enabled = true;
        }

        public void DisableFormTouch()
        {
            FormRaycaster.enabled = false;
        }

        public virtual void EnableFormCanvas()
        {
            FormCanvas.enabled = true;
        }

        public virtual void DisableFormCanvas()
        {
            FormCanvas.enabled = false;
        }

        /// <summary>
        /// 关闭本窗体
        /// </summary>
        protected virtual void CloseForm()
        {
            // Hides by this form's own FormId, so FormId must be set before the form is closed.
            UIManager.Instance.HideForm(FormId);
        }

        /// <summary>
        /// 关闭指定窗体
        /// </summary>
        protected void CloseForm(UIFormId formId)
        {
            UIManager.Instance.HideForm(formId);
        }

        /// <summary>
        /// 打开指定窗体
        /// </summary>
        protected void ShowForm(UIFormId formId, params object[] param)
        {
            UIManager.Instance.ShowForm(formId, param);
        }

        /// <summary>
        /// 列表不足count项时复制模板补足，复制品挂在模板的父物体下
        /// </summary>
        protected void AddListItems<T>(System.Collections.Generic.List<T> items, T template, int count) where T : Component
        {
            Transform parent = template.transform.parent;
            // Counting starts at the current size, so existing items are kept and never removed.
            // For example, 3 items with count 5 adds 2 copies, while count 2 adds none.
            for (int i = items.Count; i < count; i++)
            {
                items.Add(Instantiate(template, parent));
            }
        }

        /// <summary>
        /// 列表显示count项：不足时复制模板补足，前count项依次显示并由init(项, 序号)初始化，其余隐藏
        /// </summary>
        protected void ShowListItems<T>(System.Collections.Generic.List<T> items, T template, int count, System.Action<T, int> init) where T : Component
        {
            AddListItems(items, template, count);
            // The loop covers all items, not just count, so extras left from a larger earlier call
            // get hidden. A count of 0 or below hides every item and calls init for none.
            for (int i = 0; i < items.Count; i++)
            {
                if (i < count)
                {
                    items[i].gameObject.SetActive(true);
                    init(items[i], i);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
