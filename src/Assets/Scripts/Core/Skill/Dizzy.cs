/*
 * Keeps a pooled stun particle on an enemy until its duration runs out or the enemy dies,
 * whichever comes first, and then returns the particle to the ParticleManager once.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

using UnityEngine;

namespace Assets.Scripts.Core.Skill
{
    using CodeStage.AntiCheat.ObscuredTypes;

    public class WarriorDizzy : CacheTransformMonoBehaviour
    {
        private IDamageable _enemy;
        private bool _isDespawned;
        public void Init(IDamageable enemy, ObscuredFloat durationTime)
        {
            _isDespawned = false;
            _enemy = enemy;
            _enemy.OnHostDeath += Recycle;
            // Invoke finds the method by its string name, so renaming Recycle would silently stop
            // the timer.
            Invoke("Recycle", durationTime);
        }

        private void Recycle()
        {
            // The flag makes Recycle run only once, whether the timer or the death event arrives
            // first. CancelInvoke and the unsubscription then stop the other path.
            if (_isDespawned)
            {
                return;
            }
            _isDespawned = true;
            CancelInvoke();
            if (_enemy != null)
            {
                _enemy.OnHostDeath -= Recycle;
            }
            if (CacheTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(CacheTransform);
            }
            
        }

        /// <summary>
        /// Setting the flag here turns any later timer or death callback into a no-op.
        /// </summary>
        void OnDespawned()
        {
            _isDespawned = true;
        }
    }
}
