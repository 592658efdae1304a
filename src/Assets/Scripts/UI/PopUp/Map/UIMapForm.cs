/*
 * World map with one mini-map entry per chapter, from chapter 1 up to the player's chapter, plus a
 * list with two entries per stage for the chosen chapter. Clicking a mini-map switches the list to
 * that chapter, using the number read from the object's name. Clicking a stage entry opens the
 * stage info form, but only for stages the player has reached.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Map
{
    /// <summary>
    /// 世界地图：已到达的章节（小地图），所选章节的各关卡及其Boss；点击已到达的关卡打开关卡信息，
    /// 在关卡信息界面跳转关卡、挑战Boss，进入关卡时由关卡信息界面关闭
    /// </summary>
    public class UIMapForm : BaseForm
    {
        private const float ItemSpace = 200f;

        [Space(10f)]
        [SerializeField]
        private Text _chapterName;

        /// <summary>
        /// 章节小地图模板
        /// </summary>
        [SerializeField]
        private MapItem _mapItem;

        /// <summary>
        /// 关卡项模板
        /// </summary>
        [SerializeField]
        private StageItem _stageItem;

        private readonly List<MapItem> _mapItems = new List<MapItem>();
        private readonly List<StageItem> _stageItems = new List<StageItem>();

        /// <summary>
        /// 玩家所在章节与章节内关卡
        /// </summary>
        private int _realChapter;
        private int _currentStage;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Works as in the battle list: the modulo removes the reincarnation part, and the
            // chapter's FirstStageID turns the stage id into a position counted from 1.
            int levelId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000;
            _realChapter = StageConfig.Get(levelId).ChapterNum;
            _currentStage = levelId - ChapterConfig.Get(_realChapter).FirstStageID + 1;
            //已到达的章节各一个小地图，点击切换章节
            ShowListItems(_mapItems, _mapItem, _realChapter, (item, index) =>
            {
                item.InitMiniMap(ChapterConfig.Get(index + 1).MiniMapSrc, new Vector3(index * ItemSpace, 0f, 0f));
                // The name carries the chapter number, e.g. index 2 becomes Chapter3, which
                // OnClick parses back to 3.
                item.name = "Chapter" + (index + 1);
                EventTriggerListener.Get(item.gameObject).OnClick = OnClick;
            });
            ShowChapter(_realChapter);
        }

        private void ShowChapter(int chapterId)
        {
            ChapterConfig chapterConfig = ChapterConfig.Get(chapterId);
            _chapterName.text = chapterConfig.MapNumName + " " + chapterConfig.MapName;
            bool canChallengeBoss = MonoBehaviourSingleton<LevelManager>.Instance.IsLevelProgressComplete();
            // For any chapter other than the player's, the current stage is set to MapStageNum +
            // 1, which is above every stage number in it; only chapters up to the player's appear
            // on the mini-map.
            int currentStage = chapterId == _realChapter ? _currentStage : chapterConfig.MapStageNum + 1;
            //每关一个普通项、一个Boss项
            ShowListItems(_stageItems, _stageItem, chapterConfig.MapStageNum * 2, (item, index) =>
            {
                // Unlike the battle list, the second chapter argument is the player's real
                // chapter, not the one on display.
                item.Init(currentStage, index / 2 + 1, chapterId, index % 2 == 1, new Vector3(0f, -index * ItemSpace, 0f),
                    _realChapter, canChallengeBoss);
                EventTriggerListener.Get(item.gameObject).OnClick = OnClick;
            });
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Stage_1":
                // Normal and boss entries both open stage info; the boss flag is passed on from
                // the entry.
                case "Stage_2":
                    ShowStageInfo(button.GetComponent<StageItem>());
                    break;
                default:
                    if (button.name.StartsWith("Chapter"))
                    {
                        ShowChapter(int.Parse(button.name.Substring("Chapter".Length)));
                    }
                    break;
            }
        }

        /// <summary>
        /// 已到达的关卡才能查看、跳转
        /// </summary>
        private void ShowStageInfo(StageItem item)
        {
            // Example: with the player in chapter 3 at stage 4, every stage of chapter 4 and stage
            // 5 of chapter 3 are refused, while chapter 2 and stages 1 to 4 of chapter 3 open.
            if (item.ChapterId > _realChapter || item.ChapterId == _realChapter && item.StageId > _currentStage)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNotOpen, true);
                return;
            }
            // Arguments go in the order boss flag, stage, chapter.
            ShowForm(UIFormId.UIStageInfoForm, item.IsBoos, item.StageId, item.ChapterId);
        }

        /// <summary>
        /// Public so code outside this form can close the map.
        /// </summary>
        public void CloseMap()
        {
            CloseForm();
        }
    }
}
