/*
 * Keeps a single neutral helper for the tutorial: CreateMasterPlayer builds one BasePlayer from
 * the local player's first role, in the Neutral camp, with its own PetContainer, the controller's
 * lcc and the PvE damage rate, standing at slot 4. The other methods pass battle and transfer
 * commands to that player and do nothing when it does not exist. TransferIn and TransferOut play
 * transfer effects and toggle TransEnd, Hide stops the player without an effect, and Recycle
 * releases player and pets so CreateMasterPlayer can build again.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    /// <summary>
    /// 新手引导里的指挥官：一名中立阵营的帮手角色，与玩家并肩作战，直到“指挥官离开”引导完成
    /// </summary>
    public class MasterPlayer : MonoBehaviourSingleton<MasterPlayer>
    {
        /// <summary>
        /// 站位：排在玩家角色之后
        /// </summary>
        private const int PosIndex = 4;

        /// <summary>
        /// Null means no helper exists; every method checks it first.
        /// </summary>
        private BasePlayer _player;
        private PetContainer _petContainer;

        public void CreateMasterPlayer()
        {
            // Repeated calls keep the existing helper instead of building a second one.
            if (_player != null)
            {
                return;
            }
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // Requires at least one role in the player's data; an empty list throws here.
            var roleData = playerData.RolesData[0];
            _petContainer = new PetContainer();
            _petContainer.Init(playerData);
            _player = PlayerFactory.CreatePlayer(roleData.RoleOccupation);
            _player.Init(playerData, roleData, FightingCamp.Neutral, _petContainer);
            _player.MainPlayerStatus.SetLcc(MonoBehaviourSingleton<PlayerController>.Instance.GetLcc());
            _player.MainPlayerStatus.SetRivalDamageRate(CombatSetting.GetPvEDamageRate());
            // true and PosIndex are passed the same way StartOver passes them, so the helper
            // returns to the same slot.
            _player.ResetPos(true, PosIndex);
        }

        public IDamageable GetPlayer()
        {
            return _player;
        }

        public void StartOver()
        {
            if (_player != null)
            {
                _player.StartOver(true, PosIndex);
            }
        }

        public void StartAttack()
        {
            if (_player != null)
            {
                _player.StartAttack();
            }
        }

        public void StopAction()
        {
            if (_player != null)
            {
                _player.StopAction();
            }
        }

        public void TransferIn()
        {
            if (_player == null)
            {
                return;
            }
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferIn, _player.CacheTransform.position, null);
            _player.TransEnd(true);
        }

        public void TransferOut()
        {
            if (_player == null)
            {
                return;
            }
            // The exit effect plays only for a living helper, but TransEnd(false) runs in both
            // cases.
            if (_player.IsAlive())
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.TransferOut, _player.CacheTransform.position, null);
            }
            _player.TransEnd(false);
        }

        /// <summary>
        /// 非关卡玩法里隐藏指挥官
        /// </summary>
        public void Hide()
        {
            if (_player == null)
            {
                return;
            }
            // Unlike TransferOut, no effect plays, and the helper object is kept for later reuse.
            _player.StopAction();
            _player.TransEnd(false);
        }

        public void Recycle()
        {
            if (_player == null)
            {
                return;
            }
            // The player is recycled before its pet container, and both fields are cleared so
            // CreateMasterPlayer builds anew.
            _player.Recycle();
            _player = null;
            if (_petContainer != null)
            {
                _petContainer.Recycle();
                _petContainer = null;
            }
        }
    }
}
