/*
 * Homes a basic wizard projectile onto a living enemy, moving it a fixed step each frame toward a
 * point one unit above the enemy. On arrival it shows an explosion and deals a plain attack at
 * rate 1. Recycle runs on arrival, on losing the target, on caster death or after a five-second
 * timeout, whichever comes first, and only once.
 */
using System.Collections;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.Wizzard
{
    public class WizardAttack : CacheTransformMonoBehaviour
    {
        /// <summary>
        /// The maximum distance moved per frame, not per second.
        /// </summary>
        [SerializeField] [Range(0.1f, 2.0f)] private float _speed = 0.2f;

        [SerializeField] [Range(0.1f, 2.0f)] private float _range = 1.0f;

        private BasePlayer _player;
        private IDamageable _enemy;
        private Vector3 _direction;
        private Vector3 _targetPos;
        private bool _isDespawned;

        public void Init(BasePlayer player, IDamageable enemy)
        {
            _player = player;
            _player.OnHostDeath += Recycle;
            _enemy = enemy;
            _isDespawned = false;
            StartCoroutine(Move());
            Invoke("Recycle", 5f);
        }

        private IEnumerator Move()
        {
            // _targetPos stays at the zero vector until the first step updates it, so the first
            // check measures distance to the world origin.
            while (Vector3.Distance(this.CacheTransform.position, _targetPos) > _range)
            {
                if (_enemy != null && _enemy.GeTransform()!=null && _enemy.IsAlive())
                {
                    _targetPos = _enemy.GeTransform().position + Vector3.up;
                    CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, _targetPos, _speed);
                }
                else
                {
                    Recycle();
                    yield break;
                }

                yield return null;
            }

            yield return null;

            ParticleManager.Instance.ShowParticle(ParticleType.WizardAttackExplode, CacheTransform.position);

            if (_player.IsAlive() && _enemy != null && _enemy.GeTransform() != null && _enemy.IsAlive())
            {
                // No skill name is passed, and the hit uses rate 1.
                _player.SkillAttackEnemy(_enemy, null, 1);
            }

            Recycle();
        }

        private void Recycle()
        {
            if (_isDespawned) return;
            _isDespawned = true;
            // Cancels the pending five-second timeout so that it cannot fire later.
            CancelInvoke();
            _player.OnHostDeath -= Recycle;
            ParticleManager.Instance.RecycleParticle(this.CacheTransform);
        }
    }
}
