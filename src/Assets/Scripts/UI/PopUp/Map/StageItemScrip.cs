/*
 * Sets up one stage marker on a chapter map. It converts the chapter-local stage number to a
 * global stage id through the chapter config. It then styles the marker as a normal or boss stage,
 * marks it current or finished against the player's progress, and shows the player's avatar.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Map
{
    public class StageItem : MonoBehaviour
    {
        [Space(10)]
        public RectTransform StageTrans;
        public GameObject CurrentImage;
        public GameObject FinishImage;

        public bool IsBoos;
        //图标显示
        public Text Name;

        public Asynchronous.AsynchronousImage HeroIcon;
        /// <summary>
        /// 关卡Id 
        /// </summary>
        public int StageId = 1;

        /// <summary>
        /// 章节ID 
        /// </summary>
        public int ChapterId = 1;

        public StageType StageItemType;

        private ChapterConfig _chapterConfig;
        private StageConfig _stageConfig;
        private MonsterConfig _monsterConfig;

        public void Init(int currentId, int stage, int chapter, bool isboos, Vector3 position, int realChapter, bool canChallengeBoss)
        {
            StageId = stage;
            ChapterId = chapter;
            IsBoos = isboos;
            _chapterConfig = ChapterConfig.Get(ChapterId);
            // Converts the chapter-local number to a global id. For example, stage 3 of a chapter
            // whose FirstStageID is 21 gives 23.
            int stageid = StageId + _chapterConfig.FirstStageID - 1;

            if (IsBoos == false)
            {
                transform.name = "Stage_1";
                StageItemType = StageType.NormalStage;
                Name.text = string.Format("{0}-{1}", _chapterConfig.MapName, StageId);
                StageTrans.sizeDelta = new Vector2(100f, 150f);
                // A normal stage is current only in the player's real chapter, and only while the
                // boss cannot be challenged; otherwise the boss marker takes that role.
                CurrentImage.SetActive(StageId == currentId && realChapter == ChapterId && !canChallengeBoss);
                // Builds the player's current stage as a global id, the same way, from the real
                // chapter.
                int realstageid = currentId + ChapterConfig.Get(realChapter).FirstStageID - 1;

                // When the global id equals the count of stage config keys and is also the
                // player's current stage, the marker stays on even if the boss can be challenged.
                if (stageid == StageConfig.GetKeys().Length && stageid == realstageid)
                {
                    CurrentImage.SetActive(true);
                }

            }
            else
            {
                transform.name = "Stage_2";
                StageItemType = StageType.BossStage;
                // A boss marker whose global id equals the key count is hidden. Otherwise it shows
                // the name of the stage's first boss monster.
                if (stageid != StageConfig.GetKeys().Length)
                {
                    transform.gameObject.SetActive(true);
                    _stageConfig = StageConfig.Get(stageid);
                    _monsterConfig = MonsterConfig.Get(_stageConfig.BossId1);
                    Name.text = _monsterConfig.MonsterName;
                    StageTrans.sizeDelta = new Vector2(150f, 200f);
                    CurrentImage.SetActive(StageId == currentId && realChapter == ChapterId && canChallengeBoss);
                }
                else
                {
                    transform.gameObject.SetActive(false);
                }
            }
            StageTrans.anchoredPosition3D = position;
            // A stage is finished when its number is below the current one, or when its chapter is
            // before the real chapter.
            FinishImage.SetActive(StageId < currentId || realChapter > ChapterId);
            HeroIcon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarId).Icon, 0);

        }



    }
}
