/*
 * World boss fought by several players. Targets come from the player controller and from the
 * ActivityBossManager player list, and its hits spread to all of them. A normal attack frame
 * calculates damage once against the current target, then applies that amount directly to every
 * living player and to each listed player. Skill frames either run an area hit, boost attack, or
 * deal a huge direct hit to everyone. The boss only accepts damage from the Justice camp, logs
 * each hit or miss, and plays a sound per skill.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Combat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Enemy
{
    public class MultipleWorldBoss : WorldBoss
    {
        public override void SetUp(int modelId)
        {
            base.SetUp(modelId);
            PlayerAnimEvent pae = GetComponentInChildren<PlayerAnimEvent>();
            // Shakes the camera on each damage frame of the model's animation. ClearAnimEvent
            // removes this handler, so the two must stay paired.
            pae.OnDamageFrame += ShackCamera;
        }

        public override void OnBorn()
        {
            base.OnBorn();
            // Skill one's timer is 3 once the boss is born.
            SkillOneTime = 3;
        }

        public override void ClearAnimEvent()
        {
            base.ClearAnimEvent();
            PlayerAnimEvent pae = GetComponentInChildren<PlayerAnimEvent>();
            pae.OnDamageFrame -= ShackCamera;
        }

        void ShackCamera()
        {
            MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
        }

        protected override void OnSkillOne()
        {
            // No damage is dealt before birth finishes.
            if (!IsBorn)
            {
                return;
            }
            List<BasePlayer> players = MonoBehaviourSingleton<PlayerController>.Instance.GetAlivePlayers();
            BaseDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1, (float)SkillHpRate, 0, false, 0);
            for (int i = 0; i < players.Count; i++)
            {
                players[i].TakeDamage(damage);
            }
            // After the alive players, the listed players take the same pooled damage, visited
            // from the end; the damage object is recycled once afterwards.
            for (int i = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count - 1; i > -1; i--)
            {
                BasePlayer player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                player.TakeDamage(damage);
            }
            damage.Recycle();
        }

        protected override void AnimEventOnDamageFrame()
        {
            NormalDamage damage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            damage.Reset(Status, Status.MainAttribute, Status.Level, null, 1, AttackHpRate);
            // Without a living target, nothing is dealt.
            if (TargetPlayer == null || !TargetPlayer.IsAlive())
            {
                return;
            }

            DamageLog log = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(TargetPlayer.MainPlayerStatus.GetId(),Status.GetId(), damage.Index);
            // The target's calculated amount becomes the fixed value dealt below, so every player
            // loses the same amount for one swing.
            var targetDamage = TargetPlayer.CalcuDamage(damage, log);
            MonoBehaviourSingleton<DamageManager>.Instance.AddLog(TargetPlayer.MainPlayerStatus.GetId(), log);

            var players = MonoBehaviourSingleton<PlayerController>.Instance.GetAlivePlayers();
            // Each direct hit gets its own log, keyed by the victim's id, which is read before the
            // hit is applied.
            for (int i = players.Count - 1; i > -1; i--)
            {
                if (players[i].IsAlive())
                {
                    DamageLog plog = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(players[i].MainPlayerStatus.GetId(), Status.GetId(), damage.Index);
                    var recordId = players[i].MainPlayerStatus.GetId();
                    players[i].TackDamageDirectly(targetDamage, plog);
                    MonoBehaviourSingleton<DamageManager>.Instance.AddLog(recordId, plog);
                }
            }

            // Listed players that are destroyed or dead are skipped.
            for (int i = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count - 1; i > -1; i--)
            {
                BasePlayer player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                if (player && player.IsAlive())
                    player.TackDamageDirectly(targetDamage);
            }

            damage.Recycle();
        }

        protected override void AnimEventOnSkillDamageFrame(int skillId)
        {
            switch (skillId)
            {
                case 1:
                    OnSkillOne();
                    break;
                case 2:
                    // Multiplies the current attack, so each use compounds: 100 with BonusAddition
                    // 1.5 gives 150, then 225.
                    Status.MainAttribute.Atk = (ObscuredInt)((int)Status.MainAttribute.Atk * (float)BonusAddition);
                    break;
                case 3:
                    MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
                    List<BasePlayer> players = MonoBehaviourSingleton<PlayerController>.Instance.GetAlivePlayers();
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (players[i].IsAlive())
                        {
                            players[i].TackDamageDirectly(99999999999, true, true);
                        }
                    }
                    for (int i = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count - 1; i > -1; i--)
                    {
                        BasePlayer player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                        // Among the listed players, only those whose PlayerData is EnemyPlayerData
                        // take the huge hit.
                        if (player.PlayerData is EnemyPlayerData)
                        {
                            player.TackDamageDirectly(99999999999, true);
                        }
                    }
                    break;
            }
        }

        public override void TakeDamage(BaseDamage damage)
        {
            if (!IsAlive())
            {
                return;
            }
            // Hits from any camp other than Justice are ignored and leave no log.
            if (damage.MainStatus.FightCamp != FightingCamp.Justice)
            {
                return;
            }
            DamageLog log = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeLog(Status.GetId(), damage.MainStatus.GetId(), damage.Index);
            // The attacker's Dex is checked against this status. A miss is still logged, with the
            // hit flag set to false. When ApplyDamage returns true, the boss moves to the Death
            // state.
            if (Status.IsHit(damage.MainStatus.Dex))
            {
                log.SetHit(true);
                if (ApplyDamage(damage, log))
                {
                    SetState(EnemyState.Death);
                }
            }
            else
            {
                log.SetHit(false);
                ShowMiss();
            }
            MonoBehaviourSingleton<DamageManager>.Instance.AddLog(Status.GetId(), log);
        }

        protected override void OnUseSkillState(int skillId)
        {
            base.OnUseSkillState(skillId);
            switch (skillId)
            {
                case 1:
                    // Skill 1 plays one sound, and skills 2 and 3 share another.
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound("DS1", CacheTransform.position);
                    break;
                case 2:
                case 3:
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound("DS2", CacheTransform.position);
                    break;
            }
        }

        protected override void SearchPlayer()
        {
            if (MonoBehaviourSingleton<PlayerController>.Instance != null)
            {
                // A search runs when the controller reports alive or the manager lists any player.
                if (MonoBehaviourSingleton<PlayerController>.Instance.IsAlive() || MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count > 0)
                {
                    if (IsFindPlayer())
                    {
                        SetTargetPlayer();
                    }
                }
            }
        }

        protected override void SetTargetPlayer()
        {
            // Takes the nearest unit opposing the Evils camp; a null or non-BasePlayer result
            // leaves the state unchanged.
            TargetPlayer = MonoBehaviourSingleton<LevelManager>.Instance.GetNearestEnemy(CacheTransform, FightingCamp.Evils) as BasePlayer;
            if (TargetPlayer == null)
            {
                return;
            }
            TartgetTransform = TargetPlayer.CacheTransform;
            // No skill is chosen here: close means attack, otherwise move.
            if (IsClose())
            {
                Movement.StopMove();
                SetState(EnemyState.Attack);
            }
            else
            {
                SetState(EnemyState.Move, 1);
            }
        }

        protected override bool IsFindPlayer()
        {
            // Falls back to the listed players. With ViewRange 10, a player 9.5 units away counts,
            // and one at exactly 10 does not.
            if (base.IsFindPlayer())
            {
                return true;
            }
            int playerNum = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count;
            if (playerNum > 0)
            {
                for (int i = 0; i < playerNum; i++)
                {
                    if (Vector3.Distance(MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].transform.position, CacheTransform.position) < Status.ViewRange)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
