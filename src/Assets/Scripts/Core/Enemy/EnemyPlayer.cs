/*
 * Builds a PvP opponent from EnemyPlayerData: one BasePlayer per role in the Evils camp, each
 * registered with EnemyManager, plus a pet container hosted by the first role when a pet is
 * equipped. Init compares the opponent's combat power with the local PlayerController's, applies
 * the resulting rate to every enemy role and sets the local side's damage rate to its inverse.
 * Recycle reverses this: it recycles roles and pets, resets the local damage rate and returns this
 * object to GamePool. Init and Recycle are paired through _isRecycle, so a second Recycle without
 * a new Init does nothing.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Enemy
{
    /// <summary>
    /// PvP对手（仇人）：按对手数据生成他的全部角色与出战宠物，作为敌人加入战斗，全部死亡即胜利
    /// </summary>
    public class EnemyPlayer : CacheMonoBehaviour
    {
        /// <summary>
        /// Roles created by the latest Init, in role-data order; dead roles stay here so Recycle
        /// can still return them to their pool.
        /// </summary>
        private readonly List<BasePlayer> _players = new List<BasePlayer>(4);
        private PetContainer _petContainer;
        /// <summary>
        /// Starts true so a pooled object that was never initialised ignores Recycle; Init clears
        /// it.
        /// </summary>
        private bool _isRecycle = true;

        /// <summary>
        /// 生成对手的角色
        /// </summary>
        public void Init(EnemyPlayerData playerData)
        {
            _isRecycle = false;
            _players.Clear();
            _petContainer = new PetContainer();
            _petContainer.Init(playerData);

            long selfCombatPower = MonoBehaviourSingleton<PlayerController>.Instance.CombatPower;
            // Example: opponent 2000 against self 1000 gives 2.0; a self power of 0 or less falls
            // back to 1 to avoid dividing by zero.
            float combatRate = selfCombatPower > 0 ? (float)playerData.ServerCombatPower / selfCombatPower : 1f;
            Vector2 damageRate = CombatSetting.GetPvPDamageRate(combatRate);
            float lcc = MonoBehaviourSingleton<PlayerController>.Instance.GetLcc();

            for (int i = 0; i < playerData.RolesData.Count; i++)
            {
                BasePlayer player = PlayerFactory.CreatePlayer(playerData.RolesData[i].RoleOccupation);
                player.Init(playerData, playerData.RolesData[i], FightingCamp.Evils, _petContainer);
                // Integer arithmetic gives multiples of GameConst.Vector3Left: i=0 gives 0, i=1
                // gives -1, i=2 gives 1. This is a world position and does not depend on this
                // object's own transform.
                player.CacheTransform.position = GameConst.Vector3Left * (i % 2 * -1 + i / 2);
                player.MainPlayerStatus.SetLcc(lcc);
                player.MainPlayerStatus.SetRivalDamageRate(damageRate);
                player.MainPlayerStatus.ShowNameTitle();
                // The handler unsubscribes itself on death, so each role is removed from
                // EnemyManager only once.
                player.OnRoleDead += OnPlayerDead;
                _players.Add(player);
                MonoBehaviourSingleton<EnemyManager>.Instance.AddEnemy(player);
            }

            // A pet needs at least one role to host it and an equipped pet id above 0.
            if (_players.Count > 0 && playerData.EquipedPetId > 0)
            {
                _petContainer.SetHost(_players[0]);
                _petContainer.ResetPetPos(GameConst.Vector3Forward * 2);
                _petContainer.InitActivePet();
            }
            // Inverse of the rate above: combatRate 2.0 makes the local damage rate 0.5. An
            // opponent power of 0 gives rate 0, which falls back to 1.
            MonoBehaviourSingleton<PlayerController>.Instance.SetDamageRate(combatRate > 0 ? 1f / combatRate : 1f);
        }

        public List<BasePlayer> GetPlayers()
        {
            return _players;
        }

        private void OnPlayerDead(BasePlayer player)
        {
            // Only the EnemyManager entry is dropped here; the role stays in _players until
            // Recycle.
            player.OnRoleDead -= OnPlayerDead;
            MonoBehaviourSingleton<EnemyManager>.Instance.RemoveEnemy(player);
        }

        public void Recycle()
        {
            if (_isRecycle)
            {
                return;
            }
            _isRecycle = true;
            for (int i = 0; i < _players.Count; i++)
            {
                // The death handler is detached from every role, living or dead, before the role
                // goes back to its pool.
                _players[i].OnRoleDead -= OnPlayerDead;
                _players[i].Recycle();
            }
            _players.Clear();
            if (_petContainer != null)
            {
                _petContainer.Recycle();
                _petContainer = null;
            }
            MonoBehaviourSingleton<PlayerController>.Instance.ResetDamageRate();
            // Runs last, after all state is cleared and the damage rate reset, so the pooled
            // object is ready for the next Init.
            MonoBehaviourSingleton<GamePool>.Instance.AddEnemyPlayer(this);
        }
    }
}
