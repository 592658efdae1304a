/*
 * Handles the wizard's animation events in the same way as the witch hunter, but binds only four
 * events and no particle show or hide events. DamageFrame records the time and plays the attack
 * sound. It then spawns a WizardAttack particle at the casting point set by ChangeWeapon and hands
 * it the current target. Skill damage and end frames pass the full skill id to PlayerSkill.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.Core.Skill.Wizzard;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
	public class Wizard : BasePlayer
	{

		private Transform _castingPoint;
		public override void ChangeWeapon(int weaponId)
		{
			base.ChangeWeapon(weaponId);
			_castingPoint = CurrentModel.CastingTransform;
		}

		protected override void BindingAnimEvent()
		{
			var animEvent = CurrentModel.GetComponent<PlayerAnimEvent>();
			animEvent.OnSkillEnd += AnimEventOnSkillEnd;
			animEvent.OnSkillDamageFrame += AnimEventOnSkillDamageFrame;
			animEvent.OnAttackEnd += AnimEventOnAttackEnd;
			animEvent.OnDamageFrame += DamageFrame;
		}

		/// <summary>
		/// Must run while CurrentModel is still the model that was bound.
		/// </summary>
		protected override void UnBindingAnimEvent()
		{
			var animEvent = CurrentModel.GetComponent<PlayerAnimEvent>();
			animEvent.OnSkillEnd -= AnimEventOnSkillEnd;
			animEvent.OnSkillDamageFrame -= AnimEventOnSkillDamageFrame;
			animEvent.OnAttackEnd -= AnimEventOnAttackEnd;
			animEvent.OnDamageFrame -= DamageFrame;
		}

		public override void UpdateSkill(PlayerSkillType skillType)
		{

		}

		private void DamageFrame()
		{
			LastSateTime = Time.time;
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound(MonoBehaviourSingleton<ParticleManager>.Instance.GetParticleName(ParticleType.WizardAttack), CacheTransform.position);
			var obj = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.WizardAttack, _castingPoint.position);
			// The particle prefab must carry a WizardAttack component for Init to reach this
			// player and the target.
			obj.GetComponent<WizardAttack>().Init(this, TartgetEnemy);
		}

		//技能释放帧，此时SkillId是实际enum
		private void AnimEventOnSkillDamageFrame(int skillId)
		{
			PlayerSkill.CastSkill(skillId, TartgetEnemy);
		}

		//技能动画结束帧，此时SkillId是实际enum
		private void AnimEventOnSkillEnd(int skillId)
		{
			// The animation is reset on every end event; enemy checking waits until IsSkillEnd is
			// true.
			AnimationController.ResetSkill();
			if(PlayerSkill.IsSkillEnd(skillId))
				CheckEnemy();
		}

		protected override void OnAttack()
		{
		}
	}
}
