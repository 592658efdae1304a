/*
 * Records finished tutorial sections in the player's completed list, plays one step at a time
 * through a clear button, and reacts when the player's level rises. Init must run first: it
 * fetches the player data, makes sure the list exists and subscribes to level changes.
 * CompleteSection records a section locally at once and reports it to the server after a delay,
 * and the server's reply updates the list and the master flag. LoadTutorial arms a step, PlayStep
 * runs it on click, and Clear disarms any pending step. Each level rise fires an event and opens
 * an unlock form for each newly reached config.
 */
using System;
using System.Collections;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// 新手引导：记录已完成的引导段落（本地列表 + 上报服务器），播放引导步骤，
    /// 维护指挥官(Master)是否在场，等级提升时通知功能解锁并弹出功能开启提示
    /// </summary>
    public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
    {
        /// <summary>
        /// 连续的主线引导，全部完成后才算新手期结束
        /// </summary>
        private static readonly TutorialSection[] ContinuousSections =
        {
            TutorialSection.StartGame,
            TutorialSection.ChallengeBoss1,
            TutorialSection.ChangeEquipment,
            TutorialSection.ChallengeBoss2,
            TutorialSection.MasterAppear,
            TutorialSection.MasterLeave,
            TutorialSection.DecomposEquipment,
            TutorialSection.Intensity,
            TutorialSection.ChallengeBoss3Again,
        };

        /// <summary>
        /// 最后一步播完即完成的段落（其余段落由各界面在最后一步完成）：段落 -> 最后一步
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<TutorialSection, int> LastSteps =
            new System.Collections.Generic.Dictionary<TutorialSection, int>
            {
                { TutorialSection.ChallengeBoss1, 1 },
                { TutorialSection.ChallengeBoss2, 1 },
                { TutorialSection.ChallengeBoss3Again, 1 },
                { TutorialSection.ActiveArtifactSuit, 1 },
            };

        /// <summary>
        /// Set by Init; until then IsTutorialComplete returns false for every section, so
        /// HasTutorial returns true.
        /// </summary>
        private PlayerServerData _playerData;
        private TutorialSection _section;
        private int _step;
        private Action _stepCallBack;
        private GameObject _finger;
        /// <summary>
        /// The level last seen, so unlock checks cover only the gain since the previous change.
        /// </summary>
        private int _lastPlayerLevel;

        /// <summary>
        /// 指挥官是否在场（已出场且未离开）
        /// </summary>
        public bool HasMaster { get; private set; }

        /// <summary>
        /// 是否有引导步骤在等玩家点击
        /// </summary>
        public bool IsTutorialing { get; private set; }

        /// <summary>
        /// 引导完成（参数：新手期是否已全部完成）
        /// </summary>
        public event Action<bool> OnTutorailComplete;

        /// <summary>
        /// 等级提升解锁了新功能
        /// </summary>
        public event Action<UnlockCheckType> OnFunctionUnlock;

        public void Init()
        {
            _playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            if (_playerData.TutorialCompleteList == null)
            {
                _playerData.TutorialCompleteList = new System.Collections.Generic.List<int>();
            }
            _lastPlayerLevel = (int)_playerData.PlayerLevel;
            // Removing the handler before adding it keeps a repeated Init from subscribing twice
            // and showing every unlock form twice.
            _playerData.OnPlayerLevelChanged -= CheckFunctionUnlock;
            _playerData.OnPlayerLevelChanged += CheckFunctionUnlock;
            RefreshMasterState();
        }

        #region Section

        public bool IsTutorialComplete(TutorialSection section)
        {
            return _playerData != null && _playerData.TutorialCompleteList.Contains((int)section);
        }

        /// <summary>
        /// 是否还有这段引导要做
        /// </summary>
        public bool HasTutorial(TutorialSection section)
        {
            return !IsTutorialComplete(section);
        }

        public bool IsContinuousTutorialComplete()
        {
            // Returns false at the first unfinished section, so all nine sections must be complete
            // for true.
            for (int i = 0; i < ContinuousSections.Length; i++)
            {
                if (!IsTutorialComplete(ContinuousSections[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 完成引导段落：本地记录，delay秒后上报服务器
        /// </summary>
        public void CompleteSection(TutorialSection section, float delay = 0.5f)
        {
            // A duplicate completion is ignored: there is no second server report and no event.
            if (IsTutorialComplete(section))
            {
                return;
            }
            _playerData.TutorialCompleteList.Add((int)section);
            // Hides the finger and drops any pending callback, so a step armed before this
            // completion cannot fire afterwards.
            Clear();
            StartCoroutine(SendCompleteSection(section, delay));
            if (OnTutorailComplete != null)
            {
                // The argument is true only when every continuous section is now done.
                OnTutorailComplete(IsContinuousTutorialComplete());
            }
        }

        private IEnumerator SendCompleteSection(TutorialSection section, float delay)
        {
            // A delay of 0 or less sends the report at once, still inside the coroutine.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            ConnectServer.Instance.GetUserGuide((int)section, CompleteSectionBack);
        }

        private void CompleteSectionBack(int code, JsonData jsonData)
        {
            if (code == ErrorCode.ERROR_SUCCESS)
            {
                // A reply that is not an array is ignored, and the locally added entry stays.
                if (jsonData != null && jsonData.IsArray)
                {
                    // The list is updated from the server's reply, and the master flag is then
                    // recomputed from it.
                    _playerData.UpdateCompleteSection(jsonData);
                    RefreshMasterState();
                }
            }
            else
            {
                ErrorCode.ErrorTip(code);
            }
        }

        /// <summary>
        /// 指挥官在“出场”引导完成后、“离开”引导完成前在场
        /// </summary>
        public void RefreshMasterState()
        {
            // With MasterAppear done and MasterLeave not done this is true; once both are done it
            // is false.
            HasMaster = IsTutorialComplete(TutorialSection.MasterAppear) && !IsTutorialComplete(TutorialSection.MasterLeave);
        }

        #endregion

        #region Step

        /// <summary>
        /// 播放引导段落的第step步：手指指向按钮，等玩家点击后执行callBack；段落的最后一步点完即完成该段落
        /// </summary>
        public void LoadTutorial(TutorialSection section, int step, Action callBack)
        {
            Clear();
            IsTutorialing = true;
            _section = section;
            _step = step;
            _stepCallBack = callBack;
            // The finger is created once and reused; its click listener is added only at creation,
            // so repeated loads do not stack handlers.
            if (_finger == null)
            {
                _finger = new GameObject("Finger");
                _finger.AddComponent<Image>().color = Color.clear;
                _finger.AddComponent<Button>().onClick.AddListener(PlayStep);
            }
            // It is reparented under the UI manager's "PopUp" child on every load and moved to
            // last sibling so it sits above the other children there.
            _finger.transform.SetParent(MonoBehaviourSingleton<UIManager>.Instance.transform.Find("PopUp"), false);
            _finger.transform.SetAsLastSibling();
            _finger.SetActive(true);
        }

        /// <summary>
        /// 玩家点击了手指：执行这一步，再关闭引导前的加载界面
        /// </summary>
        private void PlayStep()
        {
            // Copies the state before Clear, because Clear nulls the callback while the section
            // and step are still needed afterwards.
            var callBack = _stepCallBack;
            var section = _section;
            int step = _step, lastStep;
            Clear();
            if (callBack != null)
            {
                callBack();
            }
            // Only sections listed in LastSteps complete here: ChallengeBoss1 at step 1 or higher
            // completes, while step 0 does not.
            if (LastSteps.TryGetValue(section, out lastStep) && step >= lastStep)
            {
                CompleteSection(section);
            }
            // The loading form is closed after the callback, and only if it is currently showing.
            var loadingForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UILoadingForm) as UILoadingForm;
            if (loadingForm != null)
            {
                loadingForm.CloseLoadingForm();
            }
        }

        /// <summary>
        /// 结束当前引导步骤
        /// </summary>
        public void Clear()
        {
            if (_finger != null)
            {
                _finger.SetActive(false);
            }
            _stepCallBack = null;
            IsTutorialing = false;
        }

        #endregion

        #region Unlock

        private void CheckFunctionUnlock()
        {
            int level = (int)_playerData.PlayerLevel;
            // When the level stayed the same or dropped, only the baseline is updated and no
            // unlocks are shown.
            if (level <= _lastPlayerLevel)
            {
                _lastPlayerLevel = level;
                return;
            }
            var keys = SysOpenLvConfig.GetKeys();
            for (int i = 0; i < keys.Length; i++)
            {
                var config = SysOpenLvConfig.Get(keys[i]);
                // The window is (last, level]: going from 5 to 8 unlocks configs with OpenLv 6, 7
                // and 8 but not 5, with one form for each match.
                if (config.OpenLv > _lastPlayerLevel && config.OpenLv <= level)
                {
                    if (OnFunctionUnlock != null)
                    {
                        // CtrlType is cast straight to UnlockCheckType, so the config values must
                        // match that enum's numbers.
                        OnFunctionUnlock((UnlockCheckType)config.CtrlType);
                    }
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIFunctionUnlockForm, config);
                }
            }
            // The baseline moves only after the loop, so every config in the window is checked
            // against the old level.
            _lastPlayerLevel = level;
        }

        #endregion
    }
}
