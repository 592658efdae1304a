/*
 * Adapts BasePlayer to the warrior class. It binds the three basic-attack particles and connects
 * the model's animation events to damage, particle and skill-end handlers. It also steers the
 * character during the whirlwind skill. Basic attack damage is applied on the DamageFrame
 * animation event, and skill damage goes through PlayerSkill.CastSkill on skill damage frames.
 * BindingAnimEvent and UnBindingAnimEvent must run against the same CurrentModel so that every
 * handler added is removed.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class Warrior : BasePlayer
    {
        public override void Init(BasePlayerData playerData, RoleData roleData, FightingCamp fightingCamp, PetContainer petContainer)
        {
            base.Init(playerData, roleData, fightingCamp, petContainer);

            // The particles are tied to the three basic attack types; AnimEventShowSkillParticle
            // later switches them on.
            PlayerSkill.BindingSkillParticle(ParticleType.WarriorAttack, PlayerSkillType.WarriorAttack);
            PlayerSkill.BindingSkillParticle(ParticleType.WarriorAttack2, PlayerSkillType.WarriorAttack2);
            PlayerSkill.BindingSkillParticle(ParticleType.WarriorAttack3, PlayerSkillType.WarriorAttack3);
        }

        private void WhirlWindMove()
        {
            // Runs each frame while whirlwind updates. A living target that has a transform and is
            // not yet close is approached at MoveSpeed, but only while the warrior is already
            // inside |x| <= 3 and |z| <= 5; at x = 3.2 it stays put.
            if (TartgetEnemy != null)
            {
                if (TartgetEnemy.IsAlive() && TartgetEnemy.GeTransform() != null)
                {
                    if (!IsClose())
                    {
                        if (Mathf.Abs(CacheTransform.position.x) <= 3)
                        {
                            if (Mathf.Abs(CacheTransform.position.z) <= 5)
                            {
                                CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, TartgetEnemy.GeTransform().position, MainPlayerStatus.MoveSpeed * Time.deltaTime);
                            }
                        }
                    }
                }
                else
                {
                    GetNearestEnemy();
                }
            }
            else if (Time.frameCount % 10 == 0)
            {
                TartgetEnemy = GetNearestEnemy();
            }
        }

        protected override void BindingAnimEvent()
        {
            PlayerAnimEvent playerAnimationController = CurrentModel.GetComponent<PlayerAnimEvent>();
            // Each handler added here has a matching removal in UnBindingAnimEvent; binding twice
            // without unbinding would fire every handler twice.
            playerAnimationController.OnShowSkillParticle += AnimEventShowSkillParticle;
            playerAnimationController.OnHideSkillParticle += AnimEventHideSkillParticle;
            playerAnimationController.OnSkillEnd += AnimEventOnSkillEnd;
            playerAnimationController.OnSkillDamageFrame += AnimEventOnSkillDamageFrame;
            playerAnimationController.OnAttackEnd += AnimEventOnAttackEnd;
            playerAnimationController.OnDamageFrame += DamageFrame;
        }

        protected override void UnBindingAnimEvent()
        {
            PlayerAnimEvent playerAnimationController = CurrentModel.GetComponent<PlayerAnimEvent>();
            playerAnimationController.OnShowSkillParticle -= AnimEventShowSkillParticle;
            playerAnimationController.OnHideSkillParticle -= AnimEventHideSkillParticle;
            playerAnimationController.OnSkillEnd -= AnimEventOnSkillEnd;
            playerAnimationController.OnSkillDamageFrame -= AnimEventOnSkillDamageFrame;
            playerAnimationController.OnAttackEnd -= AnimEventOnAttackEnd;
            playerAnimationController.OnDamageFrame -= DamageFrame;
        }

        public override void UpdateSkill(PlayerSkillType skillType)
        {
            if (skillType == PlayerSkillType.WarriorWhirlWind)
            {
                WhirlWindMove();
            }
        }

        private void DamageFrame()
        {
            // Records the time of this hit and plays the attack sound named after the
            // WarriorAttack particle, even when no living target is hit.
            LastSateTime = Time.time;
            SoundManager.Instance.PlaySkillSound(ParticleManager.Instance.GetParticleName(ParticleType.WarriorAttack), CacheTransform.position);

            if (null != TartgetEnemy && TartgetEnemy.IsAlive())
            {
                // The damage object from GetDamage is filled with the player's status, main
                // attribute and level, applied to the target, then recycled, so it must not be
                // kept after Recycle.
                BaseDamage damage = GetDamage();
                damage.Reset(MainPlayerStatus, MainPlayerStatus.MainAttribute, (int)PlayerData.PlayerLevel, null, 1);
                TartgetEnemy.TakeDamage(damage);
                damage.Recycle();
            }
        }

        private void AnimEventShowSkillParticle(int skillId)
        {
            // Basic attacks always show their bound particle; Thump spawns a separate particle at
            // the warrior, the evolved one when its flag is set; the remaining skills show theirs
            // only while in CastSkill.
            switch ((PlayerSkillType) skillId)
            {
                case PlayerSkillType.WarriorAttack:
                case PlayerSkillType.WarriorAttack2:
                case PlayerSkillType.WarriorAttack3:
                    PlayerSkills.ActiveSkillParicle(skillId, true);
                    break;
                case PlayerSkillType.WarriorThump:
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(PlayerSkill.GetSkill(skillId).IsEvoParticleActive ? ParticleType.WarriorThumpEvo : ParticleType.WarriorThump, CacheTransform.position, CacheTransform.rotation);
                    break;
                case PlayerSkillType.WarriorCleave:
                case PlayerSkillType.WarriorThirstyOfBlade:
                case PlayerSkillType.WarriorWildScream:
                case PlayerSkillType.WarriorWhirlWind:
                    if (CurrentState == PlayerState.CastSkill)
                    {
                        PlayerSkills.ActiveSkillParicle(skillId, true);
                    }
                    break;
            }
        }

        private void AnimEventHideSkillParticle(int skillId)
        {
            // No state check here, so a hide event turns off any skill's particle.
            PlayerSkills.ActiveSkillParicle(skillId, false);
        }

        private void AnimEventOnSkillDamageFrame(int skillId)
        {
            PlayerSkill.CastSkill(skillId, TartgetEnemy);
        }

        private void AnimEventOnSkillEnd(int skillId)
        {
            // The skill animation is reset on every skill-end event, but the whirlwind particle is
            // hidden and CheckEnemy runs only once PlayerSkill reports the skill finished.
            AnimationController.ResetSkill();
            if (PlayerSkill.IsSkillEnd(skillId))
            {
                if(skillId == (int)PlayerSkillType.WarriorWhirlWind)
                {
                    PlayerSkills.ActiveSkillParicle(skillId, false);
                }
                CheckEnemy();
            }
        }

        /// <summary>
        /// Warrior basic attack damage comes from DamageFrame, so attacking adds nothing here.
        /// </summary>
        protected override void OnAttack()
        {
        }

        protected override void UpdateDizzy()
        {
            // Dizzy time builds up each frame; once past DizzyTempTime, both values are reset to
            // zero.
            DizzyTime += Time.deltaTime;
            if (DizzyTime > DizzyTempTime)
            {
                DizzyTime = 0;
                DizzyTempTime = 0;
                if (IsAlive())
                {
                    // After Wild Scream the warrior goes to Attack with a random value of 0, 1 or
                    // 2; otherwise it returns to LastState, or to Move if that was Dizzy, passing
                    // TempSkillId.
                    if (TempSkillId == (int)PlayerSkillType.WarriorWildScream)
                    {
                        SetState(PlayerState.Attack, Random.Range(0, 3));
                    }
                    else
                    {
                        SetState(LastState == PlayerState.Dizzy ? PlayerState.Move : LastState, TempSkillId);
                    }
                }
            }
        }

    }
}
