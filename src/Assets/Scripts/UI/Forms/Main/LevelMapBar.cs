/*
 * Holds the main screen's level-progress widgets and updates them from player data and
 * LevelManager. Showing the group with SetActive triggers UpdateLevelProgress. In normal level
 * mode, that fills the bar by waves cleared, swaps the map button for the boss button once all
 * waves are done, and then updates the boss bubble. UpdateLevelName builds the chapter-and-stage
 * label from the player's level id.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Main
{
    [System.Serializable]
    public class LevelMapBar
    {
        public Text LevelProgressText;
        public Image LevelProgressImage;
        public Text LevelName;
        public GameObject MapButtonGameObject;
        public GameObject BossButtonGameObject;
        public GameObject LevelBossBubbleGameObject;
        public GameObject[] Others;

        public void SetActive(bool active)
        {
            LevelProgressText.gameObject.SetActive(active);
            LevelProgressImage.gameObject.SetActive(active);
            LevelName.gameObject.SetActive(active);
            for (int i = 0; i < Others.Length; i++)
            {
                Others[i].SetActive(active);
            }

            // The buttons and bubble are not in Others, so hiding turns them off explicitly, while
            // showing leaves them to UpdateLevelProgress.
            if (active)
            {
                UpdateLevelProgress();
            }
            else
            {
                MapButtonGameObject.SetActive(false);
                BossButtonGameObject.SetActive(false);
                LevelBossBubbleGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 更新关卡进度
        /// </summary>
        public void UpdateLevelProgress()
        {
            // Outside normal level mode nothing is updated, so the bar keeps whatever it showed
            // last.
            if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                return;
            }

            if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave < MonoBehaviourSingleton<LevelManager>.Instance.WaveNum)
            {
                // The fill is waves cleared over total waves, for example 3 of 10 gives 0.3. The
                // float cast avoids integer division.
                LevelProgressImage.fillAmount = (float)(int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave /
                                                MonoBehaviourSingleton<LevelManager>.Instance.WaveNum;

                MapButtonGameObject.SetActive(true);
                BossButtonGameObject.SetActive(false);
            }
            else
            {
                LevelProgressImage.fillAmount = 1f;

                MapButtonGameObject.SetActive(false);
                BossButtonGameObject.SetActive(true);
            }

            // The text gets the waves remaining, for example 10 - 3 = 7.
            LevelProgressText.text = string.Format(GameConst.StringLevelProgress,
                MonoBehaviourSingleton<LevelManager>.Instance.WaveNum - (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave);

            UpdateLevelBossBubbleStatus();
        }

        public void UpdateLevelBossBubbleStatus()
        {
            // The bubble can appear only in normal level mode after the ActiveArtifactSuit
            // tutorial is done, and only once all waves are cleared.
            if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal) ||
                !MonoBehaviourSingleton<TutorialManager>.Instance.IsTutorialComplete(TutorialSection.ActiveArtifactSuit))
            {
                LevelBossBubbleGameObject.SetActive(false);
                return;
            }

            if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelWave < MonoBehaviourSingleton<LevelManager>.Instance.WaveNum)
            {
                LevelBossBubbleGameObject.SetActive(false);
            }
            else if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel <= GameConfig.LevelBossBubbleLevel)
            {
                // 玩家等级小于等于
                LevelBossBubbleGameObject.SetActive(true);
            }
            else if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.FirstLoginInDays)
            {
                // Above GameConfig.LevelBossBubbleLevel, the bubble shows only when
                // FirstLoginInDays is set; if neither case holds, the bubble keeps its current
                // state.
                LevelBossBubbleGameObject.SetActive(true);
            }
        }

        public void UpdateLevelName()
        {
            StageConfig stageConfig;
            int stageId;
            ChapterConfig chapterConfig;

            // The stage id is PlayerLevelId modulo 10000, for example 21005 gives 1005. The label
            // adds the stage's 1-based place in its chapter, so with a first stage id of 1001 it
            // shows 1005 - 1001 + 1 = 5.
            stageId = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId % 10000;
            stageConfig = StageConfig.Get(stageId);
            chapterConfig = ChapterConfig.Get(stageConfig.ChapterNum);
            LevelName.text = chapterConfig.MapName + "-" + (stageId - chapterConfig.FirstStageID + 1);
        }
    }
}
