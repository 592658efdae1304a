/*
 * Runs a single-player world-boss fight. CheckResource caches the boss progress, switches to the
 * boss map and preloads the boss; EntryGameMode sets music, camera, UI and killing mode;
 * SpawnEnemy spawns the boss by its server id.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;

namespace Assets.Scripts.Core.GameModes.ActivityBoss
{
    public class WorldBossMode : BaseGameMode
    {
        private BossProgress _bossProgress;

        public WorldBossMode()
        {
        }

        public override void CheckResource()
        {
            // Progress is cached here. EntryGameMode and GetModeId dereference it unchecked, so
            // this must run first and return non-null.
            _bossProgress = MonoBehaviourSingleton<ActivityBossManager>.Instance.GetWorldBossProgress();
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.WorldBossMapId);
            if (_bossProgress != null)
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_bossProgress.CurrentBossData.GetBossId(), null);
            }
        }

        public override void EntryGameMode()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            // The map change is repeated here after CheckResource already made it.
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.WorldBossMapId);
            MonoBehaviourSingleton<GameManager>.Instance.SetWorldBossCameraSize();
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossFightForm);
            if (_bossProgress.PlayerData.IsKillingMode)
            {
                MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(true);
            }

            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
            }
        }

        public override void ExitGameMode()
        {
            // Only killing mode is reset on exit; no timers or extra players exist in this mode.
            MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(false);
        }

        public override void DelayShowForm(bool isPlayerDead)
        {
        }

        public override void SpawnEnemy()
        {
            if (_bossProgress != null)
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.SpawnWorldBoss((int)_bossProgress.BossServerId);
            }
        }

        public override void PlayerWin(UnityEngine.Vector3 pos)
        {
        }

        /// <summary>
        /// Clears popups and the fight form before leaving through the boss manager with false.
        /// </summary>
        public override void PlayerFailed()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIBossFightForm);

            MonoBehaviourSingleton<ActivityBossManager>.Instance.ExitBoss(_bossProgress, false);
        }

        public override int GetModeId()
        {
            // The boss's server id, cast to int, serves as the mode id.
            return (int)_bossProgress.BossServerId;
        }
    }
}
