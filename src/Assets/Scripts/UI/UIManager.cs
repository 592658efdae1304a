/*
 * Loads UI form prefabs on demand through ResourcesManager, caches them by id and parents each one
 * under the Normal, Fixed or PopUp root. A form's ShowMode decides how it is shown. Normal forms
 * go into the shown-form dictionary. ReverseChange forms go onto a stack whose top is the active
 * popup. HideOther forms send OnFormHide to every other shown or stacked form. After each show or
 * hide, the cover bookkeeping (_coverFormIds, canvases) and the scene-camera state are updated
 * before OnFormShow or OnFormHide is raised. Hidden stack forms get a destroy deadline that a
 * repeating CheckRecoveryForm timer checks while no form has been shown for 300 s.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Config;
using Assets.Scripts.UI.Tips;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class UIManager : MonoBehaviourSingleton<UIManager>
    {
        /// <summary>
        /// 缓存所有UI面板的预设
        /// </summary>
        private Dictionary<UIFormId, BaseForm> _formDictionary;
        /// <summary>
        /// 缓存当前显示的UI面板
        /// </summary>
        private Dictionary<UIFormId, BaseForm> _showFormDictionary;
        /// <summary>
        /// 缓存当前当前栈内UI面板
        /// </summary>
        private Stack<BaseForm> _formStack;
        /// <summary>
        /// 被全屏页面覆盖的界面ID
        /// </summary>
        private List<UIFormId> _coverFormIds;
        /// <summary>
        /// UI根节点，通过unity外部传过来，存储UI的Pos位置
        /// </summary>
        private Transform _normalTransPoint;
        /// <summary>
        /// Fixed and PopUp roots are found by child name in Awake, the same way as Normal.
        /// </summary>
        private Transform _fixedTransPoint;
        private Transform _popUpTransPoint;
        private const string UIPath = "UI/"; //UI窗体（预制体）路径
        /// <summary>
        /// 放置下面的摄像机状态
        /// </summary>
        private bool _isCoverScene = false;

        /// <summary>
        /// Form显示对外时间
        /// </summary>
        public event Action<UIFormId> OnFormShow;
        /// <summary>
        /// Form隐藏对外时间
        /// </summary>
        public event Action<UIFormId> OnFormHide;

        /// <summary>
        /// Whole-second Time.time of the last ShowForm call; recovery stays idle until 300 s after
        /// it.
        /// </summary>
        private int _lastShowFormTime;

        /// <summary>
        /// Maps a hidden form id to the Time.time second after which CheckRecoveryForm may hand it
        /// to DestoryForm.
        /// </summary>
        private Dictionary<UIFormId, int> _hideFormTimeDictionary;

        protected override void Awake()
        {
            base.Awake();

            _isCoverScene = false;
            _formDictionary = new Dictionary<UIFormId, BaseForm>();
            _showFormDictionary = new Dictionary<UIFormId, BaseForm>();
            _hideFormTimeDictionary = new Dictionary<UIFormId, int>();
            _formStack = new Stack<BaseForm>();
            _coverFormIds = new List<UIFormId>();

            _normalTransPoint = transform.Find("Normal");
            _fixedTransPoint = transform.Find("Fixed");
            _popUpTransPoint = transform.Find("PopUp");
        }

        #region Recovery 界面回收相关功能

        /// <summary>
        /// Called when a stack form is shown again, so a pending deadline cannot destroy a form
        /// that is in use.
        /// </summary>
        private void RemoveRecoveryForm(UIFormId formId)
        {
            if (_hideFormTimeDictionary.ContainsKey(formId))
            {
                _hideFormTimeDictionary.Remove(formId);
            }
        }

        private void AddRecoveryForm(UIFormId formId)
        {
            // The timer starts only when the first deadline is added. CancelInvoke() with no
            // arguments stops every Invoke on this component, so two repeating checks never run at
            // once. The first check comes after 300 s, then every 30 s.
            if (_hideFormTimeDictionary.Count == 0)
            {
                CancelInvoke();
                InvokeRepeating("CheckRecoveryForm", 300, 30);
            }

            // A form hidden again gets now+310, and a new entry gets now+320. For example, a new
            // entry hidden at t=100 can be recovered after t=420.
            if (_hideFormTimeDictionary.ContainsKey(formId))
            {
                _hideFormTimeDictionary[formId] = (int)Time.time + 310;
            }
            else
            {
                _hideFormTimeDictionary.Add(formId, (int)Time.time + 320);
            }
        }

        private void CheckRecoveryForm()
        {
            // GameManager.Sleep is called on every tick, including ticks where nothing is removed.
            GameManager.Instance.Sleep();
            if (_hideFormTimeDictionary.Count > 0)
            {
                var nowTime = (int)Time.time;
                if ((_lastShowFormTime + 300) < nowTime)
                {
                    // At most one expired entry is handed to DestoryForm per tick. The break also
                    // ends the enumeration before DestoryForm removes that entry from the
                    // dictionary.
                    foreach (KeyValuePair<UIFormId, int> keyValuePair in _hideFormTimeDictionary)
                    {
                        if (nowTime > keyValuePair.Value)
                        {
                            DestoryForm(keyValuePair.Key);
                            break;
                        }
                    }
                }
            }
            else
            {
                CancelInvoke();
            }
        }

        #endregion

        #region 打开界面相关

        /// <summary>
        /// 显示窗体（用于指定窗体的显示状态）
        /// </summary>
        /// <param name="formId"></param>
        public void ShowForm(UIFormId formId, params object[] param)
        {
            // Order matters here: the form must be loaded and cached, optionally clear the stack,
            // enter its collection by ShowMode, and only then run the cover checks. CheckCover
            // reads the updated _showFormDictionary and _formStack.
            GameManager.Instance.WakeUp();
            var baseForm = LoadForm(formId);
            if (baseForm == null) return;
            
            // A clearing form hides every stacked form and schedules each one for recovery before
            // it appears.
            if (baseForm.IsClearStack)
            {
                ClearStackArray();
            }

            switch (baseForm.ShowMode)
            {
                case UIShowFormMode.Normal:
                    LoadFormToCurrentCache(formId, param);
                    break;
                case UIShowFormMode.ReverseChange:
                    PushFormToStack(formId, param);
                    break;
                case UIShowFormMode.HideOther:
                    EnterFormAndHideOther(formId, param);
                    break;
            }

            CheckCover(baseForm);
            CheckCoverScene(baseForm);

            _lastShowFormTime = (int)Time.time;

            if (OnFormShow != null) OnFormShow(formId);
        }

        /// <summary>
        /// 得到显示中的最上面的Pop窗体
        /// </summary>
        public BaseForm GetTopPopUpForm()
        {
            // Returns the stack top, or null when no stacked form is open.
            if (_formStack.Count == 0) return null;

            var form = _formStack.Peek();
            if (form != null) return form;
            return null;
        }

        /// <summary>
        /// With forms on the stack, only a top whose id matches is returned. With an empty stack
        /// the cached UIMainForm is returned, which is null if that form was never loaded.
        /// </summary>
        public BaseForm GetPopUpShowForm(UIFormId formId)
        {
            if (_formStack.Count != 0)
            {
                var form = _formStack.Peek();
                if (form != null && form.FormId == formId) return form;
                return null;
            }
            return GetForm(UIFormId.UIMainForm);
        }
        
        #endregion

        #region 关闭界面相关

        /// <summary>
        /// Returns false only when the form was never loaded. For a loaded form that is not
        /// currently shown, the hide path does nothing but the discover checks and OnFormHide still
        /// run and true is returned.
        /// </summary>
        public bool HideForm(UIFormId formId)
        {
            BaseForm form;
            _formDictionary.TryGetValue(formId, out form);
            if (form == null) return false;

            switch (form.ShowMode)
            {
                case UIShowFormMode.Normal:
                    ExitForm(formId);
                    break;
                case UIShowFormMode.ReverseChange:
                    PopFroms(formId);
                    break;
                case UIShowFormMode.HideOther:
                    ExitFormsAndDisplayOther(formId);
                    break;
            }

            CheckDisCover();
            CheckDisCoverScene();

            if (OnFormHide != null) OnFormHide(formId);
            return true;
        }

        /// <summary>
        /// The scene camera is re-enabled only once no full-screen form remains on the stack or in
        /// the shown dictionary.
        /// </summary>
        private void CheckDisCoverScene()
        {
            if (_isCoverScene)
            {
                var haveFullScreen = false;

                if (_formStack.Count > 0)
                {
                    foreach (var baseForm in _formStack)
                    {
                        if (baseForm.IsFullScreenForm)
                        {
                            haveFullScreen = true;
                            break;
                        }
                    }
                }

                if (!haveFullScreen)
                {
                    foreach (var baseForm in _showFormDictionary.Values)
                    {
                        if (baseForm.IsFullScreenForm)
                        {
                            haveFullScreen = true;
                            break;
                        }
                    }
                }

                if (!haveFullScreen)
                {
                    _isCoverScene = false;
                    GameManager.Instance.EnableSceneCamera();
                }
            }
        }

        private void CheckDisCover()
        {
            if (_formStack.Count == 0)
            {
                // Walking backwards means RemoveAt never shifts entries that have not been visited
                // yet. Ids that are no longer shown stay in _coverFormIds.
                for (int index = _coverFormIds.Count - 1; index > -1; index--)
                {
                    if (index < _coverFormIds.Count)
                    {
                        var formId = _coverFormIds[index];
                        if (_showFormDictionary.ContainsKey(formId))
                        {
                            _coverFormIds.RemoveAt(index);
                            _showFormDictionary[formId].EnableFormCanvas();
                            _showFormDictionary[formId].OnFormDiscover();
                        }
                    }
                }
            }
            else
            {
                // With forms still stacked, only the top's canvas is re-enabled; CheckCover may
                // have disabled it under a full-screen popup.
                _formStack.Peek().EnableFormCanvas();
            }
        }

        #endregion

        /// <summary>
        /// Returns any cached form, whether shown or not.
        /// </summary>
        public BaseForm GetForm(UIFormId formId)
        {
            if (_formDictionary.ContainsKey(formId))
            {
                return _formDictionary[formId];
            }
            return null;
        }

        /// <summary>
        /// Counts only dictionary-shown forms, not stacked ones.
        /// </summary>
        public int GetNormalShowFormCount()
        {
            return _showFormDictionary.Count;
        }

        /// <summary>
        /// Checks the shown dictionary first, then accepts a ReverseChange form that sits anywhere
        /// in the stack, not only at the top.
        /// </summary>
        public BaseForm GetShowForm(UIFormId formId)
        {
            if (_showFormDictionary.ContainsKey(formId))
                return _showFormDictionary[formId];

            if (_formDictionary.ContainsKey(formId))
            {
                if (_formDictionary[formId].ShowMode == UIShowFormMode.ReverseChange &&
                    _formStack.Contains(_formDictionary[formId]))
                    return _formDictionary[formId];
            }
            return null;
        }

        /// <summary>
        /// Forms that are currently shown or stacked are left alone. Otherwise the form is dropped
        /// from the cache and the recovery list and its GameObject is destroyed, so the next
        /// ShowForm loads the prefab again.
        /// </summary>
        public void DestoryForm(UIFormId formId)
        {
            if (_showFormDictionary.ContainsKey(formId)) return;
            if (_formDictionary.ContainsKey(formId))
            {
                var form = _formDictionary[formId];
                if (_formStack.Contains(form)) return;
                _formDictionary.Remove(formId);
                if (_hideFormTimeDictionary.ContainsKey(formId))
                {
                    _hideFormTimeDictionary.Remove(formId);
                }

                // Unity's bool check is false for an already destroyed form, which skips the
                // second Destroy.
                if (form)
                {
                    var gameObject = form.gameObject;
                    if (gameObject)
                    {
                        Destroy(form.gameObject);
                    }
                }
            }
        }

        #region 加载&添加界面相关

        private BaseForm LoadForm(UIFormId formId)
        {
            BaseForm form = null;
            _formDictionary.TryGetValue(formId, out form);
            // Unity's bool conversion treats a destroyed cached form as absent.
            if (form) return form;

            //如果在缓存里面没有找到当前窗体，则需要重新去加载
            string path = UIPath + formId;
            // The asset path is the enum name under "UI/". For example, UIFormId.UISkillForm
            // resolves to "UI/UISkillForm".
            var formObj = ResourcesManager.Instance.LoadFormAsset(path, formId.ToString());
            if (formObj != null)
            {
                if (!formObj.activeSelf)
                {
                    formObj.SetActive(true);
                }

                //得到当前创建的克隆体上面的 BaseForm 脚本
                form = formObj.GetComponent<BaseForm>();
                if (form == null)
                {
                    Debug.LogError("baseUiForm==null! formId=" + formId);
                    return null;
                }
                // FormId is assigned here, so every cached form carries the id it was requested
                // with.
                form.FormId = formId;
                switch (form.FormType)
                {
                    case UIFormType.Normal:
                        // SetParent with worldPositionStays false keeps the prefab's local layout
                        // under the new root.
                        formObj.transform.SetParent(_normalTransPoint, false);
                        break;
                    case UIFormType.Fixed:
                        formObj.transform.SetParent(_fixedTransPoint, false);
                        break;
                    case UIFormType.PopUp:
                        formObj.transform.SetParent(_popUpTransPoint, false);
                        break;
                }
                _formDictionary.Add(formId, form);
                return form;
            }

            Debug.LogError("Form is null!, FormId=" + formId);
            return null;
        }

        private void LoadFormToCurrentCache(UIFormId formId, params object[] param)
        {
            BaseForm showForm;
            _showFormDictionary.TryGetValue(formId, out showForm);
            // An already-shown form returns here, so its OnFormShow is not called twice.
            if (showForm != null) return;

            BaseForm form;
            _formDictionary.TryGetValue(formId, out form);
            if (form != null)
            {
                _showFormDictionary.Add(formId, form);
                form.OnFormShow(param);
            }
        }

        private void PushFormToStack(UIFormId formId, params object[] param)
        {
            RemoveRecoveryForm(formId);
            BaseForm form;
            _formDictionary.TryGetValue(formId, out form);
            if (form != null)
            {
                // The stack is rebuilt without this form so that it can be pushed again on top.
                // Copying a stack lists it top first, so pushing from the last index back to 0
                // restores the order. For example, top-to-bottom [C,B,A] with B shown again
                // becomes [C,A], then B goes on top.
                if (_formStack.Contains(form))
                {
                    var tempStack = new List<BaseForm>(_formStack);
                    tempStack.Remove(form);
                    _formStack.Clear();
                    for (var index = tempStack.Count - 1; index >= 0; index--)
                    {
                        _formStack.Push(tempStack[index]);
                    }
                }
                // Destroyed entries on top are discarded. The previous top is covered only when
                // the new form's sortingOrder is at least as high.
                while (_formStack.Count > 0)
                {
                    var topForm = _formStack.Peek();
                    if (topForm == null)
                    {
                        _formStack.Pop();
                    }
                    else
                    {
                        if (form.FormCanvas.sortingOrder >= topForm.FormCanvas.sortingOrder)
                        {
                            topForm.OnFormCover();
                        }
                        break;
                    }
                }
                // Moving it to the last sibling draws it above the other children of its root.
                form.transform.SetAsLastSibling();
                form.OnFormShow(param);
                _formStack.Push(form);
            }
            else
            {
                Debug.LogError("form is null! formId=" + formId);
            }
        }

        #endregion

        #region 关闭及移除窗体
        private void ExitForm(UIFormId formid)
        {
            BaseForm form;
            _showFormDictionary.TryGetValue(formid, out form);
            if (form == null)
                return;

            form.OnFormHide();
            //把界面对象,从集合中移除
            _showFormDictionary.Remove(formid);
        }

        /// <summary>
        /// Always schedules formId for recovery, even when it was not found in the stack.
        /// </summary>
        private void PopFroms(UIFormId formId)
        {
            if (_formStack.Count > 0)
            {
                if (_formStack.Peek().FormId == formId)
                {
                    var topForm = _formStack.Pop();
                    topForm.OnFormHide();
                    CheckStackDirty();
                }
                else
                {
                    // Forms above the target are popped into a list and then pushed back in
                    // reverse, so their order survives. If the id is absent, the whole stack is
                    // emptied and restored unchanged.
                    var tempStack = new List<BaseForm>(_formStack.Count);
                    while (_formStack.Count > 0)
                    {
                        var form = _formStack.Pop();
                        if (form.FormId == formId)
                        {
                            form.OnFormHide();
                            CheckStackDirty();
                            break;
                        }
                        tempStack.Add(form);
                    }
                    for (var index = tempStack.Count - 1; index >= 0; index--)
                    {
                        _formStack.Push(tempStack[index]);
                    }
                }
            }
            AddRecoveryForm(formId);
        }

        /// <summary>
        /// Discards destroyed forms on top, then calls OnFormDiscover on the new top if it is still
        /// covered.
        /// </summary>
        private void CheckStackDirty()
        {
            while (_formStack.Count > 0)
            {
                var topForm = _formStack.Peek();
                if (topForm == null)
                {
                    _formStack.Pop();
                }
                else
                {
                    if (!topForm.IsDiscover)
                    {
                        topForm.OnFormDiscover();
                    }
                    break;
                }
            }
        }
        
        private void EnterFormAndHideOther(UIFormId formId, params object[] param)
        {
            // Other forms get OnFormHide but stay in their collections, so
            // ExitFormsAndDisplayOther can later discover them again.
            foreach (var baseForm in _showFormDictionary.Values)
            {
                if (baseForm.FormId != formId)
                {
                    baseForm.OnFormHide();
                }
            }
            foreach (var baseForm in _formStack)
            {
                if (baseForm.FormId != formId)
                {
                    baseForm.OnFormHide();
                }
            }

            BaseForm showForm;
            _showFormDictionary.TryGetValue(formId, out showForm);
            if (showForm != null) return;

            BaseForm form;
            _formDictionary.TryGetValue(formId, out form);
            if (form != null)
            {
                _showFormDictionary.Add(formId, form);
                form.OnFormShow(param);
            }
        }

        private void ExitFormsAndDisplayOther(UIFormId formId)
        {
            BaseForm form;
            _showFormDictionary.TryGetValue(formId, out form);
            if (form == null)
                return;

            form.OnFormHide();
            _showFormDictionary.Remove(formId);

            // Every remaining shown and stacked form is discovered, whether or not the entering
            // form had hidden it.
            foreach (var baseForm in _showFormDictionary.Values)
            {
                baseForm.OnFormDiscover();
            }
            foreach (var baseForm in _formStack)
            {
                baseForm.OnFormDiscover();
            }
        }
        #endregion

        private bool ClearStackArray()
        {
            if (_formStack != null && _formStack.Count > 0)
            {
                // ToArray takes a snapshot before Clear. Each form is hidden and given a recovery
                // deadline. The method returns true only when the stack held forms.
                foreach (var form in _formStack.ToArray())
                {
                    if (form == null) continue;
                    form.OnFormHide();
                    AddRecoveryForm(form.FormId);
                }
                _formStack.Clear();
                return true;
            }
            return false;
        }

        private void CheckCoverScene(BaseForm baseForm)
        {
            // The flag makes only the first full-screen form disable the camera, until
            // CheckDisCoverScene clears it.
            if (!_isCoverScene && baseForm.IsFullScreenForm)
            {
                _isCoverScene = true;
                GameManager.Instance.DisableSceneCamera();
            }
        }

        private void CheckCover(BaseForm baseForm)
        {
            switch (baseForm.FormType)
            {
                case UIFormType.PopUp:
                    // A popup marks every shown form as covered. Those still discovered get
                    // OnFormCover, and their canvas is also disabled when the popup is
                    // full-screen.
                    var formIds = new List<UIFormId>(_showFormDictionary.Keys);
                    for (var i = 0; i < formIds.Count; i++)
                    {
                        var key = formIds[i];
                        if (!_coverFormIds.Contains(key))
                        {
                            _coverFormIds.Add(key);
                        }
                        if (_showFormDictionary[key].IsDiscover)
                        {
                            if (baseForm.IsFullScreenForm)
                            {
                                _showFormDictionary[key].DisableFormCanvas();
                            }
                            _showFormDictionary[key].OnFormCover();
                        }
                    }
                    // The new popup is already on top, so it is popped briefly to reach the form
                    // beneath it and then pushed back.
                    if (baseForm.IsFullScreenForm && _formStack.Count > 1)
                    {
                        var cache = _formStack.Pop();
                        _formStack.Peek().DisableFormCanvas();
                        _formStack.Peek().OnFormCover();
                        _formStack.Push(cache);
                    }
                    break;
                case UIFormType.Normal:
                    var formNormalIds = new List<UIFormId>(_showFormDictionary.Keys);
                    for (var i = 0; i < formNormalIds.Count; i++)
                    {
                        var key = formNormalIds[i];
                        if (_showFormDictionary[key].FormType == UIFormType.Normal)
                        {
                            // Only Normal-type shown forms with a strictly lower sortingOrder are
                            // covered. For example, a new form at 20 covers one at 10 but not one
                            // at 20.
                            if (baseForm.FormCanvas.sortingOrder > _showFormDictionary[key].FormCanvas.sortingOrder)
                            {
                                if (!_coverFormIds.Contains(key))
                                {
                                    _coverFormIds.Add(key);
                                }
                                if (_showFormDictionary[key].IsDiscover)
                                {
                                    _showFormDictionary[key].OnFormCover();
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public bool IsStackClear()
        {
            return _formStack.Count == 0;
        }

        public void ClearPopUpForm()
        {
            // Only ReverseChange forms are pushed, so each HideForm call goes through PopFroms and
            // removes the current top, letting the loop make progress.
            while (_formStack.Count > 0)
            {
                var topForm = _formStack.Peek();
                HideForm(topForm.FormId);
            }
        }
    }
}
