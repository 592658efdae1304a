/*
 * Reacts to animation events on the witch hunter's current model. BindingAnimEvent subscribes six
 * handlers and UnBindingAnimEvent removes the same six, so the pair must run against the same
 * CurrentModel. The basic attack's damage frame plays a sound and spawns a HunterAttack particle
 * at the casting point, aimed at TartgetEnemy. Skill frames forward the skill id to PlayerSkill
 * for casting and end checks. Particle show and hide events switch skill particles in PlayerSkills
 * using the id modulo 100.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.Core.Skill.WitchHunter;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
	public class WitchHunter : BasePlayer
	{
		/// <summary>
		/// Stays null until ChangeWeapon runs, so DamageFrame depends on a weapon having been set
		/// first.
		/// </summary>
		private Transform _castingPoint;
		public override void ChangeWeapon(int weaponId)
		{
			base.ChangeWeapon(weaponId);
			// Reads CurrentModel only after base.ChangeWeapon has run, so the casting point
			// follows whatever model the base leaves current.
			_castingPoint = CurrentModel.CastingTransform;
		}

		protected override void BindingAnimEvent()
		{
			var animEvent = CurrentModel.GetComponent<PlayerAnimEvent>();
			animEvent.OnSkillEnd += AnimEventOnSkillEnd;
			animEvent.OnSkillDamageFrame += AnimEventOnSkillDamageFrame;
			animEvent.OnAttackEnd += AnimEventOnAttackEnd;
			animEvent.OnDamageFrame += DamageFrame;
			animEvent.OnShowSkillParticle += AnimEventShowSkillParticle;
			animEvent.OnHideSkillParticle += AnimEventHideSkillParticle;
		}

	    /// <summary>
	    /// Unsubscribing goes through CurrentModel, so this must run before the model changes, or
	    /// the old model's events keep calling this player.
	    /// </summary>
	    protected override void UnBindingAnimEvent()
	    {
            var animEvent = CurrentModel.GetComponent<PlayerAnimEvent>();
            animEvent.OnSkillEnd -= AnimEventOnSkillEnd;
            animEvent.OnSkillDamageFrame -= AnimEventOnSkillDamageFrame;
            animEvent.OnAttackEnd -= AnimEventOnAttackEnd;
            animEvent.OnDamageFrame -= DamageFrame;
            animEvent.OnShowSkillParticle -= AnimEventShowSkillParticle;
            animEvent.OnHideSkillParticle -= AnimEventHideSkillParticle;
	    }

		public override void UpdateSkill(PlayerSkillType skillType)
		{

		}

		private void DamageFrame()
		{
			LastSateTime = Time.time;
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound(
				MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.HunterAttack),
				CacheTransform.position);
			var obj = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.HunterAttack,
				_castingPoint.position);
			// The spawned object must carry a HunterAttack component; it gets this player and the
			// target held at this exact frame.
			obj.GetComponent<HunterAttack>().Init(this, TartgetEnemy);
		}

		//显示技能特效, skillId不取模（需要用到很多次enum PlayerSkillType转换）
		private void AnimEventShowSkillParticle(int skillId)
		{
			// The switch uses the full id, while the particle slot uses the id modulo 100.
			switch ((PlayerSkillType) skillId)
			{
				// The basic attack shows no skill particle.
				case PlayerSkillType.HunterAttack:
					break;
				case PlayerSkillType.HunterMultipleShot:
				case PlayerSkillType.HunterShadowCloak:
				case PlayerSkillType.HunterShockArrow:
				case PlayerSkillType.HunterSpirited:
				case PlayerSkillType.HunterArrowStorm:
					// A show event that arrives when the player is no longer in CastSkill is
					// ignored.
					if(CurrentState == PlayerState.CastSkill)
						PlayerSkills.ActiveSkillParicle(skillId % 100, true);
					break;
			}
		}

		//隐藏技能特效, skillId不取模（需要用到很多次enum PlayerSkillType转换）
		private void AnimEventHideSkillParticle(int skillId)
		{
			// Hiding has no state check or case filter, so every id hides slot skillId % 100.
			PlayerSkills.ActiveSkillParicle(skillId % 100, false);
		}

		//技能释放帧，此时SkillId是实际enum
		private void AnimEventOnSkillDamageFrame(int skillId)
		{
			PlayerSkill.CastSkill(skillId, TartgetEnemy);
		}

		//技能动画结束帧，此时SkillId是实际enum
		private void AnimEventOnSkillEnd(int skillId)
		{
			// ResetSkill runs on every skill end event; CheckEnemy runs only when PlayerSkill
			// reports the skill finished.
			AnimationController.ResetSkill();
			if(PlayerSkill.IsSkillEnd(skillId))
				CheckEnemy();
		}

		protected override void OnAttack()
		{
		}
	}
}
