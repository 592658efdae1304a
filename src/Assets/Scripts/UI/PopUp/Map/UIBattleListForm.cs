/*
 * Boss list for the player's current chapter. On show, the player's level id becomes a stage id,
 * which gives the chapter config and the stage's position in the chapter; the list holds two
 * entries per stage. Clicking a boss entry checks progress, game mode and combat power, then asks
 * the server to enter. Only a successful reply switches the mode and closes the form.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Map
{
    /// <summary>
    /// 关卡列表：当前章节的各关卡及其Boss，点击Boss进入挑战
    /// </summary>
    public class UIBattleListForm : BaseForm
    {
        /// <summary>
        /// 列表中相邻两项的间距
        /// </summary>
        private const float ItemSpace = 200f;

        [Space(10f)]
        [SerializeField]
        private Text _chapterName;

        /// <summary>
        /// 关卡项模板
        /// </summary>
        [SerializeField]
        private StageItem _stageItem;

        private readonly List<StageItem> _stageItems = new List<StageItem>();

        private ChapterConfig _chapterConfig;

        /// <summary>
        /// 玩家当前所在关卡（章节内序号）
        /// </summary>
        private int _currentStage;

        /// <summary>
        /// 正在进入的Boss关卡ID（含转生等级）
        /// </summary>
        private int _challengeLevelId;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // The modulo removes the reincarnation part. For example, 20043 % 10000 gives stage id
            // 43, and with FirstStageID 41 the current stage is 43 - 41 + 1 = 3.
            int levelId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000;
            _chapterConfig = ChapterConfig.Get(StageConfig.Get(levelId).ChapterNum);
            _currentStage = levelId - _chapterConfig.FirstStageID + 1;
            _chapterName.text = _chapterConfig.MapNumName + " " + _chapterConfig.MapName;

            bool canChallengeBoss = MonoBehaviourSingleton<LevelManager>.Instance.IsLevelProgressComplete();
            //每关一个普通项、一个Boss项
            ShowListItems(_stageItems, _stageItem, _chapterConfig.MapStageNum * 2, (item, index) =>
            {
                // Index 5 becomes stage 5 / 2 + 1 = 3 as its boss entry (5 % 2 == 1), placed at y
                // = -5 * 200 = -1000.
                item.Init(_currentStage, index / 2 + 1, _chapterConfig.Id, index % 2 == 1, new Vector3(0f, -index * ItemSpace, 0f),
                    _chapterConfig.Id, canChallengeBoss);
                EventTriggerListener.Get(item.gameObject).OnClick = OnClick;
            });
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                // Only objects named Stage_2 start a challenge; clicks on other names do nothing
                // beyond the base handler.
                case "Close":
                    CloseForm();
                    break;
                case "Stage_2":
                    ChallengeBoss(button.GetComponent<StageItem>());
                    break;
            }
        }

        /// <summary>
        /// Earlier stages of the chapter pass the first check. The current stage passes only once
        /// LevelManager reports its progress complete, and later stages are refused with a tip.
        /// </summary>
        private void ChallengeBoss(StageItem item)
        {
            //后面的关卡或本关小怪未打完
            if (item.StageId > _currentStage ||
                item.StageId == _currentStage && !MonoBehaviourSingleton<LevelManager>.Instance.IsLevelProgressComplete())
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringLevelProgressUncomplete, true);
                return;
            }
            // If the game cannot change mode now, the form just closes and sends no request.
            if (!MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
            {
                CloseForm();
                return;
            }

            // Builds the full level id back with the reincarnation level: reincarnation 2,
            // FirstStageID 41 and stage 3 give 20000 + 40 + 3 = 20043.
            _challengeLevelId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel * 10000 +
                                _chapterConfig.FirstStageID - 1 + item.StageId;
            // EnterBoss runs only when the combat-power check passes; otherwise nothing more
            // happens here.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.LevelModeCombatPowerCheck(_challengeLevelId))
            {
                EnterBoss();
            }
        }

        private void EnterBoss()
        {
            // Touch is disabled and RequestFight is paired with RequestFightBack in BossEnterBack,
            // which undoes both for success and failure alike.
            DisableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
            ConnectServer.Instance.GetStageEnter(_challengeLevelId, BossEnterBack);
        }

        private void BossEnterBack(int code, JsonData jsonData)
        {
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            EnableFormTouch();
            switch (code)
            {
                case (int)ErrorCode.ERROR_SUCCESS:
                    // The value in field t is set as fight headers before the mode switches to the
                    // boss.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    //先切换模式再关闭，主界面重新显示时不会再次弹出本界面
                    MonoBehaviourSingleton<GameManager>.Instance.JumpChallengeBoss(_challengeLevelId);
                    CloseForm();
                    break;
                default:
                    // On failure the form stays open with touch enabled again, so the player can
                    // retry.
                    Debug.LogError("BossEnter:" + code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }
    }
}
