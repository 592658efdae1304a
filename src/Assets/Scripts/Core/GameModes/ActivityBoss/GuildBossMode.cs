/*
 * Game mode for a guild boss fight, built on the activity boss progress chosen for the current
 * fight. CheckResource caches that progress, sets the map from the guild dungeon config and
 * preloads the boss. EntryGameMode and the later hooks all read the cached progress, so
 * CheckResource must run first. The boss is spawned by its server id, and that id also serves as
 * the mode id.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.GameModes.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.PopUp.Boss;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes.ActivityBoss
{
    public class GuildBossMode : BaseGameMode
    {
        private BossProgress _bossProgress;

        public override void CheckResource()
        {
            _bossProgress = MonoBehaviourSingleton<ActivityBossManager>.Instance.CurrentFightBossProgress;
            // The map is looked up by the boss Tid; EntryGameMode makes the same map change again
            // on entry.
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GuildDungeonConfig.Get(
                (int)_bossProgress.CurrentBossData.Tid).Map);
            MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_bossProgress.CurrentBossData.GetBossId(), null);
        }

        public override void EntryGameMode()
        {
            MonoBehaviourSingleton<DamageManager>.Instance.ClearLogs();
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GuildDungeonConfig.Get((int)_bossProgress.CurrentBossData.Tid).Map);
            MonoBehaviourSingleton<GameManager>.Instance.SetDownCamera();
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossFightForm);
            // When a master is present, it is hidden for the fight.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
                MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
        }

        public override void ExitGameMode()
        {
        }

        /// <summary>
        /// Always opens the guild boss page, whether or not the player died.
        /// </summary>
        public override void DelayShowForm(bool isPlayerDead)
        {
            SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildBoss);
        }

        public override void SpawnEnemy()
        {
            MonoBehaviourSingleton<EnemyManager>.Instance.SpawnWorldBoss((int)_bossProgress.BossServerId);
        }

        /// <summary>
        /// Empty: a win in this mode triggers no step here.
        /// </summary>
        public override void PlayerWin(Vector3 pos)
        {
        }

        public override void PlayerFailed()
        {
            MonoBehaviourSingleton <UIManager>.Instance.ClearPopUpForm();
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIBossFightForm);
            // Clears pop-ups and the fight form before handing the progress back to the activity
            // boss manager with false.
            MonoBehaviourSingleton<ActivityBossManager>.Instance.ExitBoss(_bossProgress, false);
        }

        public override int GetModeId()
        {
            return (int)_bossProgress.BossServerId;
        }
    }
}
