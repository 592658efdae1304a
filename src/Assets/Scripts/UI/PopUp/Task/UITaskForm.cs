/*
 * Runs a popup with three tabs: daily tasks, achievements and sign-in. Each tab is chosen by a
 * toggle, and OnToogleChange shows the matching panel. The first time the task or achievement tab
 * is selected in a showing, it fetches that list from the server, since the init flags are reset
 * on each show. Every server request disables form touch, and its callback re-enables it and then
 * fills pooled item views, re-sorts them and recomputes the red-dot bits in _redDotInfo. Those
 * bits are handed back to RedTipControl when the form hides. Task replies also carry the activity
 * points that drive the progress bar and the three reward boxes.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Task
{
    public class UITaskForm : BaseForm
    {
        /// <summary>
        /// 日常任务页面
        /// </summary>
        [Space(10)] public Toggle TaskToggle;
        public GameObject TaskCheckMark;

        public GameObject TaskPanel;
        public Transform TaskParent;      //每日任务Parent
        public TaskItem TaskItem;

        public Image ProgressBar;
        /// <summary>
        /// Box visuals indexed 0..2, matching box buttons "1".."3" and TaskActiveConfig ids 1..3;
        /// each holds a "TX_richang" effect child and a "UI_Taskbox" mesh.
        /// </summary>
        public Transform[] BoxTrans = new Transform[3];
        public GameObject TaskRedPoint;
        /// <summary>
        /// 活跃值
        /// </summary>
        private int _livePoint;
        /// <summary>
        /// Per-box claim state from the server's "y" data: 1 means claimed, 0 means not yet
        /// claimed. It stays null until a task list reply arrives.
        /// </summary>
        private int[] _liveBoxStatus;

        [SerializeField] private Text[] _liveBoxNeeds;

        private TaskActiveConfig _taskActiveConfig;


        /// <summary>
        /// Pool of task views whose order is kept in step with TaskParent's child order, so
        /// _taskItems[i] is the i-th child; index 0 starts as the scene template added in Init.
        /// </summary>
        private readonly List<TaskItem> _taskItems = new List<TaskItem>();
        /// <summary>
        /// Item whose reward claim is in flight; GetTaskTaskBack reads it and then clears it.
        /// </summary>
        private TaskItem _rewardItem;
        /// <summary>
        /// 1-based box id of the last box clicked, used by GetTaskLiveBack to index the 0-based
        /// arrays.
        /// </summary>
        private int _clickBoxId;

        public ScrollRect Scroll;
        public GameObject[] DynamicGameObjects;
        public Text TaskLieveText;

        /// <summary>
        /// Red-dot bit mask: bit 1 means a task reward is claimable and bit 2 means an achievement
        /// reward is claimable; other bits are left untouched here.
        /// </summary>
        private int _redDotInfo;

        /// <summary>
        /// 成就页面
        /// </summary>
        [Space(10)] public Toggle AchivmentToggle;
        public GameObject AchiCheckmark;


        public GameObject AchivementPanel;
        public AchievmentItem AchivementItem;
        public Transform AchivementParent;
        public ScrollRect AchivementScroll;

        private readonly List<AchievmentItem> _achievmentItems = new List<AchievmentItem>();

        private AchievmentItem _achieveItem;

        public GameObject AchievementRedPoint;

        /// <summary>
        /// Set by the one-key claim and cleared only in OnFormShow, so any later single claim in
        /// the same showing also reloads the whole achievement list.
        /// </summary>
        private bool _onkeyRecieve;

        #region 签到页面
        [SerializeField]private Toggle _signToggle;
        [SerializeField]private GameObject _signCheckmark;

        [SerializeField] private SignPanel _signPanel;

        [SerializeField] private GameObject _signRedDot;
        #endregion

        /// <summary>
        /// Open and closed box materials, indexed by box index through GetTaskMaterial.
        /// </summary>
        [SerializeField]private Material[] _taskOpenMaterials;
        [SerializeField]private Material[] _taskCloseMaterials;

        /// <summary>
        /// Lazy-load flags, all reset on every show. _achivInit is set only after a successful
        /// achievement reward claim, so until then each selection of the achievement tab requests
        /// the list again.
        /// </summary>
        private bool _taskInit;
        private bool _achivInit;
        private bool _signInit;

        private void ActiveDynamicObjects(bool active)
        {
            for (var i = 0; i < DynamicGameObjects.Length; ++i)
            {
                DynamicGameObjects[i].SetActive(active);
            }
        }

        public override void Init()
        {
            base.Init();
            // The templates become the first pool entries, so ShowTaskForm and ShowAchivementForm
            // only instantiate the extra children they need.
            _achievmentItems.Add(AchivementItem);
            _taskItems.Add(TaskItem);
            _signPanel.Init(this);
            TaskToggle.onValueChanged.AddListener(OnToogleChange);
            AchivmentToggle.onValueChanged.AddListener(OnToogleChange);
            _signToggle.onValueChanged.AddListener(OnToogleChange);
            // Labels box i with the need of config id i + 1.
            for (int i = 0; i < _liveBoxNeeds.Length; i++)
            {
                _liveBoxNeeds[i].text = string.Format(GameConst.StringActiveName, TaskActiveConfig.Get(i + 1).ActiveNeed);
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            RefreshTaskAchiRedDot();
            ActiveDynamicObjects(true);
            _onkeyRecieve = false;
            _signInit = _taskInit = _achivInit = false;
            // An explicit tab index of 0, 1 or 2 selects that tab; any other index leaves all
            // three toggles off. Without a parameter, the tab is picked from the red dots.
            if (param != null && param.Length > 0)
            {
                int index = (int)param[0];
                TaskToggle.isOn = index == 0;
                AchivmentToggle.isOn = index == 1;
                _signToggle.isOn = index == 2;
            }
            else
            {
                TaskPageShow();
            }
            // Called directly because a toggle whose value doesn't change raises no
            // onValueChanged, which would leave the panels and list loading untouched.
            OnToogleChange(true);
            _signRedDot.SetActive(MonoBehaviourSingleton<RedTipControl>.Instance.GetRedInfo(RedDotType.SignRed) > 0);
        }

        private void RefreshTaskAchiRedDot()
        {
            _redDotInfo = MonoBehaviourSingleton<RedTipControl>.Instance.GetRedInfo(RedDotType.TaskRed);
            // For example, a value of 3 lights both dots, while 2 lights only the achievement dot.
            TaskRedPoint.SetActive((_redDotInfo & 1) > 0);
            AchievementRedPoint.SetActive((_redDotInfo & 2) > 0);
        }

        private void TaskPageShow()
        {
            // Priority order: claimable tasks, then claimable achievements, then sign-in, then the
            // task tab by default.
            if ((_redDotInfo & 1) > 0)
            {
                TaskToggle.isOn = true;
                _signToggle.isOn = false;
                AchivmentToggle.isOn = false;
            }
            else if ((_redDotInfo & 2) > 0)
            {
                TaskToggle.isOn = false;
                _signToggle.isOn = false;
                AchivmentToggle.isOn = true;
            }
            else if (MonoBehaviourSingleton<RedTipControl>.Instance.GetRedInfo(RedDotType.SignRed) > 0)
            {
                TaskToggle.isOn = false;
                _signToggle.isOn = true;
                AchivmentToggle.isOn = false;
            }
            else
            {
                TaskToggle.isOn = true;
                _signToggle.isOn = false;
                AchivmentToggle.isOn = false;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
            CloseTaskScroll(false);
            CloseAchivementScroll(false);
            _signPanel.OnFormHide();
            // Hands the locally updated bits back, so claims made here clear the dots elsewhere.
            MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.TaskRed, _redDotInfo);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "1":
                case "2":
                case "3":
                    // Box buttons are named by their 1-based id. A reachable, unclaimed box is
                    // claimed on the server; in every other case the box's reward info form is
                    // shown.
                    _clickBoxId = int.Parse(button.name);
                    _taskActiveConfig = TaskActiveConfig.Get(_clickBoxId);
                    if (_livePoint >= int.Parse(_taskActiveConfig.ActiveNeed))
                    {
                        if (_liveBoxStatus[_clickBoxId - 1] == 0)
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.GetTaskLive(_clickBoxId, GetTaskLiveBack);
                        }
                        else
                            ShowForm(UIFormId.UIGetCoinInfoForm, _clickBoxId,BoxRewardType.TaskBox);
                    }
                    else
                        ShowForm(UIFormId.UIGetCoinInfoForm, _clickBoxId, BoxRewardType.TaskBox);
                    break;
                case "OneKey":
                    // Only proceeds when bit 2 says some achievement reward is claimable. Type 0
                    // is sent as the one-key request, and its callback reloads the full list.
                    if ((_redDotInfo & 2) == 0)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_NOCANRECIEVE, true);
                        return;
                    }
                    _onkeyRecieve = true;
                    DisableFormTouch();
                    ConnectServer.Instance.GetAchievementReward(0, GetAchievementRewardBack);
                    break;
            }
        }

        public void GotoTask(TaskItem task)
        {
            SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)task.TaskGoToPage);
        }

        public void GotoAchivement(AchievmentItem achi)
        {
            // The form closes only when the target page could be shown; GotoTask leaves it open
            // either way.
            if (SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)achi.GotoId))
                CloseForm();
        }

        public void RecieveTaskRewards(TaskItem task)
        {
            _rewardItem = task;
            DisableFormTouch();
            ConnectServer.Instance.GetTaskTask(task.TaskId, GetTaskTaskBack);
        }

        public void RecieveAchivementRewards(AchievmentItem achi)
        {
            _achieveItem = achi;
            DisableFormTouch();
            ConnectServer.Instance.GetAchievementReward(achi.achiType, GetAchievementRewardBack);
        }

        public void OnToogleChange(bool value)
        {
            // Ignores the off event of the toggle being left, so each switch refreshes once, on
            // the toggle that turned on.
            if(!value) return;
            TaskPanel.SetActive(TaskToggle.isOn);
            AchivementPanel.SetActive(AchivmentToggle.isOn);
            _signPanel.gameObject.SetActive(_signToggle.isOn);
            TaskCheckMark.SetActive(TaskToggle.isOn);
            AchiCheckmark.SetActive(AchivmentToggle.isOn);
            _signCheckmark.SetActive(_signToggle.isOn);
            if (AchivmentToggle.isOn)
            {
                CloseAchivementScroll(true);
                if (!_achivInit)
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetAchivementList(AchivementBack);
                }
            }
            else if (TaskToggle.isOn)
            {
                CloseTaskScroll(true);
                if (!_taskInit)
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetTaskList(TaskListBack);
                }
            }
            else if(_signToggle.isOn && !_signInit)
            {
                _signPanel.OnFormShow();
            }
        }

        /// <summary>
        /// Once called, later sign-tab selections in this showing skip _signPanel.OnFormShow.
        /// </summary>
        public void SignPanelInit()
        {
            _signInit = true;
        }

        private void GetTaskTaskBack(int code,JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
                // Status 1 marks the task as claimed. The view moves to the end among claimed
                // tasks, but _taskItems isn't reordered here.
                _rewardItem.TaskStatus = 1;
                _rewardItem.CheckButtonShow();
                _rewardItem.transform.SetAsLastSibling();
                _rewardItem = null;
                // "y" carries the updated activity points and box states, and "d" carries the
                // items granted.
                ShowProgressBar(jsonStr["y"]);
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
                UpdateTaskRedPoint();
            }
            else
                Debug.Log(" TaskList Error : " + code);
        }

        private void GetAchievementRewardBack(int code,JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
                if (_onkeyRecieve)
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetAchivementList(AchivementBack);
                }
                else
                {
                    // After a single claim, only the item view is refreshed, and the list is
                    // re-sorted only if the item left the claimable group.
                    _achieveItem.Refresh();
                    if (_achieveItem.IsFinish  || !_achieveItem.CanRecieve)
                        ResortAchivementList();
                    UpdateAchievementRedPoint();
                }
                

                // The reward payload is optional in this reply, unlike the task callbacks, which
                // read "d" directly.
                if (jsonStr.Keys.Contains("d"))
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
                _achivInit = true;
            }
            else
            {
                Debug.Log("GetAchievement Error : " + code);
            }
        }

        private void GetTaskLiveBack(int code,JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
                // Marks the box as claimed locally, hides its effect and swaps to the open
                // material without reloading the task list.
                _liveBoxStatus[_clickBoxId - 1] = 1;
                BoxTrans[_clickBoxId - 1].Find("TX_richang").gameObject.SetActive(false);
                BoxTrans[_clickBoxId - 1].Find("UI_Taskbox").GetComponent<MeshRenderer>().material =
                    GetTaskMaterial(true, _clickBoxId - 1);
                MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonStr["d"], true);
            }
            else
                Debug.Log(" TaskList Error : " + code);
        }

        private void TaskListBack(int code,JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
               
                ShowProgressBar(jsonStr["y"]);
                ShowTaskForm(jsonStr["d"]);
                CloseTaskScroll(true);
                UpdateTaskRedPoint();
                _taskInit = true;
            }
            else
            {
                Debug.Log(" TaskList Error : " + code);
                CloseTaskScroll(false);
                CloseForm();
            }
        }

        private void AchivementBack(int code,JsonData jsonStr)
        {
            EnableFormTouch();
            if (code == 0)
            {
                ShowAchivementForm(jsonStr);
                CloseAchivementScroll(true);
                UpdateAchievementRedPoint();
            }
            else
            {
                Debug.Log(" AchivementList Error : " + code);
                CloseAchivementScroll(false);
                CloseForm();
            }
        }

        private void CloseTaskScroll(bool open)
        {
            // A disabled ScrollRect ignores drags; opening also resets the view to the top, since
            // a vertical position of 1 is the top.
            Scroll.enabled = open;
            if(open) Scroll.verticalNormalizedPosition = 1;
        }

        private void CloseAchivementScroll(bool open)
        {
            AchivementScroll.enabled = open;
            if(open) AchivementScroll.verticalNormalizedPosition = 1;
        }

        private void ShowProgressBar(JsonData jsonStr)
        {
            // Expects [livePoint, [boxStatus...]]; the box count comes from the reply, and
            // BoxTrans and the material arrays must hold at least that many entries.
            _livePoint = (int)jsonStr[0];
            TaskLieveText.text = _livePoint.ToString();
            _liveBoxStatus = new int[jsonStr[1].Count];
            for (var i = 0; i < _liveBoxStatus.Length; ++i)
            {
                _liveBoxStatus[i] = (int)jsonStr[1][i];

                if (_liveBoxStatus[i] == 1)
                {
                    //已领取
                    BoxTrans[i].Find("TX_richang").gameObject.SetActive(false);
                    BoxTrans[i].Find("UI_Taskbox").GetComponent<MeshRenderer>().material =
                        GetTaskMaterial(true, i);
                }
                else
                {
                    BoxTrans[i].Find("UI_Taskbox").GetComponent<MeshRenderer>().material =
                        GetTaskMaterial(false, i);
                    // An unclaimed box shows its effect only once the points reach its need.
                    if (_livePoint >= int.Parse(TaskActiveConfig.Get(i + 1).ActiveNeed))
                    {
                        BoxTrans[i].Find("TX_richang").gameObject.SetActive(true);
                    }
                    else
                    {
                        BoxTrans[i].Find("TX_richang").gameObject.SetActive(false);
                    }
                }
            }

            // The bar is scaled against the last box's need. For example, 60 points against a
            // final need of 100 gives a fill of 0.6, and points above that need give a value over
            // 1.
            _taskActiveConfig = TaskActiveConfig.Get(_liveBoxStatus.Length);
            ProgressBar.fillAmount = _livePoint / float.Parse(_taskActiveConfig.ActiveNeed);
        }

        private void ShowTaskForm(JsonData jsonStr)
        {
            TaskItem.gameObject.SetActive(true);
            TaskItem item;
            // Grows the pool until the child count reaches the reply count and never shrinks it;
            // surplus views are hidden below.
            for (int i = TaskParent.childCount, count = jsonStr.Count; i < count; i++)
            {
                _taskItems.Add(Instantiate(TaskItem, TaskParent));
            }

            for (var i = 0; i < TaskParent.childCount; i++)
            {
                item = _taskItems[i];
                EventTriggerListener.Get(item.GoTask).OnClick = OnClick;
                EventTriggerListener.Get(item.GetTaskReward).OnClick = OnClick;

                item.gameObject.SetActive(i < jsonStr.Count);
                if (i < jsonStr.Count) item.InitTaskItem(jsonStr[i]);
            }

            // Three passes fix the order. The backward pass moves unfinished tasks to the end, the
            // next moves claimed tasks behind them, and the forward pass lifts finished, unclaimed
            // tasks to the front. The result is claimable tasks, then tasks in progress, then
            // claimed tasks, with the list mirroring the sibling order.
            for (var i = TaskParent.childCount - 1; i >= 0; i--)
            {
                item = _taskItems[i];
                if (!item.IsFinish)
                {
                    item.transform.SetAsLastSibling();
                    _taskItems.Remove(item);
                    _taskItems.Add(item);
                }
            }

            for (var i = TaskParent.childCount - 1; i >= 0; i--)
            {
                item = _taskItems[i];
                if (item.IsFinish && item.TaskStatus == 1)
                {
                    item.transform.SetAsLastSibling();
                    _taskItems.Remove(item);
                    _taskItems.Add(item);
                }
            }

            //这一步为了已完成的任务显示在顶部，最后让其顺序放置
            for (var i = 0; i < TaskParent.childCount; i++)
            {
                item = _taskItems[i];
                if (item.IsFinish && item.TaskStatus != 1)
                {
                    item.transform.SetAsFirstSibling();
                    _taskItems.Remove(item);
                    _taskItems.Insert(0, item);
                }
            }
        }

        private void ShowAchivementForm(JsonData jsonStr)
        {
            AchivementItem.gameObject.SetActive(true);
            AchievmentItem item;
            for (int i = AchivementParent.childCount, count = jsonStr.Count; i < count; i++)
            {
                _achievmentItems.Add(Instantiate(AchivementItem, AchivementParent));
            }

            for (var i = 0; i < AchivementParent.childCount; i++)
            {
                item = _achievmentItems[i];
                EventTriggerListener.Get(item.GoTask).OnClick = OnClick;
                EventTriggerListener.Get(item.GetTaskReward).OnClick = OnClick;

                item.gameObject.SetActive(i < jsonStr.Count);
                if (i < jsonStr.Count) item.InitAchievmentItem(jsonStr[i]);
            }

            ResortAchivementList();
        }

        private void ResortAchivementList()
        {
            AchievmentItem item;
            // Same three-pass scheme as the task list: claimable achievements come first, then
            // those in progress, then finished ones.
            for (var i = AchivementParent.childCount - 1; i >= 0; i--)
            {
                item = _achievmentItems[i];
                if (!item.IsFinish && !item.CanRecieve)
                {
                    item.transform.SetAsLastSibling();
                    _achievmentItems.Remove(item);
                    _achievmentItems.Add(item);
                }
            }
            for (var i = AchivementParent.childCount - 1; i >= 0; i--)
            {
                item = _achievmentItems[i];
                if (item.IsFinish)
                {
                    item.transform.SetAsLastSibling();
                    _achievmentItems.Remove(item);
                    _achievmentItems.Add(item);
                }
            }
            for (var i = 0; i < AchivementParent.childCount; i++)
            {
                item = _achievmentItems[i];
                if (!item.IsFinish && item.CanRecieve)
                {
                    item.transform.SetAsFirstSibling();
                    _achievmentItems.Remove(item);
                    _achievmentItems.Insert(0, item);
                }
            }
        }

        private void UpdateTaskRedPoint()
        {
            // Sets bit 1 on the first visible task that is finished but unclaimed.
            for (var i = 0; i < TaskParent.childCount; i++)
            {
                var item = _taskItems[i];
                if (item.gameObject.activeSelf && item.TaskStatus == 0 && item.IsFinish)
                {
                    TaskRedPoint.SetActive(true);
                    _redDotInfo |= 1;
                    return;
                }
            }
            // 14 keeps every bit but bit 1; for example, 3 becomes 2.
            _redDotInfo &= 14;
            TaskRedPoint.SetActive(false);
        }

        private void UpdateAchievementRedPoint()
        {
            for (var i = 0; i < AchivementParent.childCount; i++)
            {
                var item = _achievmentItems[i];
                if (item.gameObject.activeSelf && !item.IsFinish && item.CanRecieve)
                {
                    AchievementRedPoint.SetActive(true);
                    _redDotInfo |= 2;
                    return;
                }
            }
            // 13 keeps every bit but bit 2; for example, 3 becomes 1.
            _redDotInfo &= 13;
            AchievementRedPoint.SetActive(false);
        }

        public void UpdateSignRedPoint(bool flag)
        {
            _signRedDot.SetActive(flag);
        }

        public void CloseSelf()
        {
            CloseForm();
        }

        public void GetTaskRedDotInfo()
        {
            // Clearing the flags makes the next tab selection reload its list. The request asks
            // only for red-dot type 1, and its callback recomputes both tab dots from
            // RedTipControl.
            _taskInit = _achivInit = false;
            var redList = new List<int>(1) { 1 };
            DisableFormTouch();
            ConnectServer.Instance.GetRadBadgeInFo(redList, GetRedInfoBack);
        }

        private void GetRedInfoBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                return;
            }
            MonoBehaviourSingleton<RedTipControl>.Instance.AnalysisRedDotData(data);
            RefreshTaskAchiRedDot();
        }

        private Material GetTaskMaterial(bool open, int id)
        {
            return open ? _taskOpenMaterials[id] : _taskCloseMaterials[id];
        }
    }
}
