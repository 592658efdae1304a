/*
 * A world boss variant that shakes the camera on each damage frame, sets its first skill's timer
 * to 3 after spawning, and plays a sound when it casts skills 1 to 3. Its first skill damages
 * every player returned by PlayerController, using one pooled damage object.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Enemy
{
    public class DragonBoss : WorldBoss
    {
        /// <summary>
        /// Adds the camera shake on top of the base subscriptions; ClearAnimEvent removes it, so
        /// the two must stay paired.
        /// </summary>
        public override void SetUp(int modelId)
        {
            base.SetUp(modelId);

            var evt = GetComponentInChildren<PlayerAnimEvent>();
            evt.OnDamageFrame += ShackCamera;
        }

        public override void OnBorn()
        {
            base.OnBorn();

            // Assigned after base.OnBorn, so it overrides any value the base sets there.
            SkillOneTime = 3f;
        }

        public override void ClearAnimEvent()
        {
            base.ClearAnimEvent();
            var evt = GetComponentInChildren<PlayerAnimEvent>();
            evt.OnDamageFrame -= ShackCamera;
        }

        void ShackCamera()
        {
            MonoBehaviourSingleton<GameManager>.Instance.ShackCamera();
        }

        /// <summary>
        /// Does nothing before the boss is born. The same damage object is applied to each player
        /// and recycled after the loop.
        /// </summary>
        protected override void OnSkillOne()
        {
            if (!IsBorn)
            {
                return;
            }
            List<IDamageable> hittableEnemies = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
            BaseDamage baseDamage = MonoBehaviourSingleton<DamageManager>.Instance.GetFreeDamage();
            baseDamage.Reset(Status, Status.MainAttribute, Status.Level, null,1, SkillHpRate, 0, false, 0);
            for (int i = 0; i < hittableEnemies.Count; i++)
            {
                hittableEnemies[i].TakeDamage(baseDamage);
            }
            baseDamage.Recycle();
        }

        protected override void OnUseSkillState(int skillId)
        {
            base.OnUseSkillState(skillId);
            // Skills 2 and 3 share one sound; other ids play none.
            switch (skillId)
            {
                case 1:
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound("DS1", CacheTransform.position);
                    break;
                case 2:
                case 3:
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySkillSound("DS2", CacheTransform.position);
                    break;
            }
        }
    }
}
