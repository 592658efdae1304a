/*
 * Shows one guild task row with its progress, its five reward amounts and a button to go to the
 * task. Init loads GuildTaskConfig and the progress count, then RefreshState chooses the buttons.
 * Completion is worked out again on every read from _progress and the config's Time target rather
 * than stored. The go-to button either opens the page named by the config's Goto value or, when
 * Goto is 0, treats the task id as a GuildTaskType and afterwards closes the task form.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Event;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildTaskItem : MonoBehaviour
    {
        [SerializeField]
        private Image _taskIcon;
        [SerializeField]
        private Text _taskTheme;
        [SerializeField]
        private Text _taskDescribe;
        [SerializeField]
        private Text _taskProgress;
        [SerializeField]
        private GameObject _recieveBtn;
        [SerializeField]
        private GameObject _gotoBtn;
        [SerializeField]
        private GameObject _finishBtn;
        [SerializeField]
        private Text _reputationNum;
        [SerializeField]
        private Text _contributionNum;
        [SerializeField]
        private Text _expNum;
        [SerializeField]
        private Text _moneyNum;
        [SerializeField]
        private Text _scoreNum;
        private GuildTaskType _taskType;
        private int _progress;
        private GuildTaskConfig _config;
        /// <summary>
        /// 1 once progress reaches the Time target, otherwise 0. For example, 5 of 5 gives 1 and 4
        /// of 5 gives 0. It reads _config, so it needs Init to have run first.
        /// </summary>
        private int _state
        {
            get
            {
                return (_progress >= _config.Time) ? 1 : 0;
            }
        }
        public bool IsFinished
        {
            get
            {
                return _state == 1;
            }
        }
        public void Init(int taskid, int progress)
        {
            _config = GuildTaskConfig.Get(taskid);
            _progress = progress;
            _taskIcon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(_config.Icon);
            _taskTheme.text = _config.TaskName;
            _taskDescribe.text = _config.TaskDesc;
            // Progress and target go into the shared bracket format string, in that order.
            _taskProgress.text = string.Format(GameConst.StringBracketNumber, _progress, _config.Time);
            _reputationNum.text = "+" + _config.Reputation;
            _contributionNum.text = "+" + _config.Contribution;
            _expNum.text = "+" + _config.Exp;
            _moneyNum.text = "+" + _config.Fund;
            _scoreNum.text = "+" + _config.Score;
            RefreshState();
        }
        public void RefreshState()
        {
            // The receive button is hidden in every state; only the go-to and finish buttons are
            // toggled.
            _recieveBtn.SetActive(false);
            _gotoBtn.SetActive(_state == 0);
            _finishBtn.SetActive(_state == 1);
            if (_state == 0)
            {
                // A handler is attached only to unfinished tasks, and finished rows hide this
                // button.
                EventTriggerListener.Get(_gotoBtn).OnClick = delegate
                {
                    if (_config.Goto == 0)
                    {
                        // The task id is cast directly to GuildTaskType. An id that matches none
                        // of the three cases opens no page, but the task form is still hidden.
                        _taskType = (GuildTaskType)_config.Id;
                        switch (_taskType)
                        {
                            case GuildTaskType.GuildGrade:
                                SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildInfo);
                                break;
                            case GuildTaskType.GuildBattle:
                                SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildBattle);
                                break;
                            case GuildTaskType.GuildBoss:
                                SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildBoss);
                                break;
                        }
                        MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIGuildTaskForm);
                    }
                    else
                    {
                        // A nonzero Goto is cast straight to a GoToPage, and the task form stays
                        // open on this path.
                        SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_config.Goto);
                    }
                };
            }
        }
    }
}
