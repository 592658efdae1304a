/*
 * Receives the animation events fired by clips on this model and passes each one on to whatever
 * has subscribed to the matching C# event. Every public method checks its event for subscribers
 * and invokes it. The skill variants pass the skill id through unchanged. With no subscriber, a
 * call does nothing.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    /// <summary>
    /// 挂在模型上，接收动画片段里的动画事件并转发给角色/怪物/宠物
    /// </summary>
    public class PlayerAnimEvent : MonoBehaviour
    {
        public event Action OnAttackEnd;
        public event Action OnDamageFrame;
        /// <summary>
        /// The int on this and the other skill events is the value the animation event passed to
        /// the relay method, forwarded as is.
        /// </summary>
        public event Action<int> OnSkillEnd;
        public event Action<int> OnSkillDamageFrame;
        public event Action<int> OnShowSkillParticle;
        public event Action<int> OnHideSkillParticle;

        /// <summary>
        /// 普攻结束（动画事件）
        /// </summary>
        public void AttackEnd()
        {
            // Invoking an event with no subscribers throws a NullReferenceException, so every
            // relay method checks for null before calling.
            if (OnAttackEnd != null)
            {
                OnAttackEnd();
            }
        }

        /// <summary>
        /// 普攻伤害帧（动画事件）
        /// </summary>
        public void DamageFrame()
        {
            if (OnDamageFrame != null)
            {
                OnDamageFrame();
            }
        }

        /// <summary>
        /// 技能结束（动画事件）
        /// </summary>
        public void SkillEnd(int skillId)
        {
            if (OnSkillEnd != null)
            {
                OnSkillEnd(skillId);
            }
        }

        /// <summary>
        /// 技能伤害帧（动画事件）
        /// </summary>
        public void SkillDamageFrame(int skillId)
        {
            if (OnSkillDamageFrame != null)
            {
                OnSkillDamageFrame(skillId);
            }
        }

        /// <summary>
        /// 显示技能特效（动画事件）
        /// </summary>
        public void ShowSkillParticle(int skillId)
        {
            if (OnShowSkillParticle != null)
            {
                OnShowSkillParticle(skillId);
            }
        }

        /// <summary>
        /// 隐藏技能特效（动画事件）
        /// </summary>
        public void HideSkillParticle(int skillId)
        {
            if (OnHideSkillParticle != null)
            {
                OnHideSkillParticle(skillId);
            }
        }
    }
}
