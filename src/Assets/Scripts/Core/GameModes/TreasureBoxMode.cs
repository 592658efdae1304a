/*
 * Sets up a treasure-box game mode that only prepares the scene: it preloads the map given by
 * GameConfig.CrossServerArenaMapId, and on entry plays the boss music, switches to
 * GameConfig.ArenaMapId and moves the camera down. Exit, delayed forms, enemy spawning and the win
 * and loss hooks do nothing, and the mode id is 0.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;

namespace Assets.Scripts.Core.GameModes
{
    public class TreasureBoxMode : BaseGameMode
    {
        public override void CheckResource()
        {
            MapManager.Instance.PreloadMap(GameConfig.CrossServerArenaMapId);
        }


        /// <summary>
        /// 进入游戏模式逻辑
        /// </summary>
        public override void EntryGameMode()
        {
            SoundManager.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            MapManager.Instance.ChangeMap(GameConfig.ArenaMapId);
            GameManager.Instance.SetDownCamera();
            // The master player is hidden only when the tutorial manager reports that one exists.
            if (TutorialManager.Instance.HasMaster)
            {
                MasterPlayer.Instance.Hide();
            }
        }

        /// <summary>
        /// 退出游戏模式逻辑
        /// </summary>
        public override void ExitGameMode()
        {
        }

        /// <summary>
        /// 延迟显示界面
        /// </summary>
        /// <param name="isPlayerDead"></param>
        public override void DelayShowForm(bool isPlayerDead)
        {
        }

        public override void SpawnEnemy()
        {
        }

        public override void PlayerWin(UnityEngine.Vector3 pos)
        {
        }

        public override void PlayerFailed()
        {
        }

        public override int GetModeId()
        {
            return 0;
        }
    }
}
