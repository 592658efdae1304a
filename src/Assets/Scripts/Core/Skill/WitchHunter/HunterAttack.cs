/*
 * Homing projectile for a basic attack. Init subscribes Recycle to the caster's death, takes the
 * caster's rotation, starts the Move coroutine and schedules Recycle after 5 seconds as a lifetime
 * cap. Move steers toward a point one unit above the enemy. Once within _range it shows an
 * explosion, deals one hit at rate 1 and recycles; if the enemy is lost first it recycles without
 * a hit.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.WitchHunter
{
    public class HunterAttack : CacheTransformMonoBehaviour
    {
        [SerializeField, Range(0.1f, 2)]
        private float _speed = 0.2f;
        [SerializeField, Range(0.1f, 2)]
        private float _range = 1;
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
            CacheTransform.rotation = _player.CacheTransform.rotation;
            _isDespawned = false;
            StartCoroutine(Move());
            Invoke("Recycle", 5);
        }

        private void LookAt()
        {
            Vector3 direction = _enemy.GeTransform().position - CacheTransform.position;
            direction.y = 0;
            // Turns only about the vertical axis, easing toward the enemy by Time.deltaTime each
            // frame rather than snapping.
            CacheTransform.rotation = Quaternion.Slerp(CacheTransform.rotation, Quaternion.LookRotation(direction), Time.deltaTime);
        }
        private IEnumerator Move()
        {
            while (Vector3.Distance(CacheTransform.position, _targetPos) > _range)
            {
                if (_enemy != null && _enemy.GeTransform() != null && _enemy.IsAlive())
                {
                    LookAt();
                    _targetPos = _enemy.GeTransform().position + Vector3.up;
                    // _speed is a distance per frame, because MoveTowards is not scaled by
                    // deltaTime here.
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
            ParticleManager.Instance.ShowParticle(ParticleType.HunterAttackExplode, CacheTransform.position, null);
            if (_enemy != null && _player.IsAlive() && _enemy.IsAlive())
            {
                // The hit passes a null skill name, rate 1, zero duration and no leech.
                _player.SkillAttackEnemy(_enemy, null, 1, 0, false, 0);
            }
            Recycle();
        }

        private void Recycle()
        {
            if (_isDespawned) return;
            _isDespawned = true;
            // Stopping coroutines and the pending Invoke keeps a pooled instance from being
            // recycled again by its previous shot.
            StopAllCoroutines();
            CancelInvoke();
            _player.OnHostDeath -= Recycle;
            ParticleManager.Instance.RecycleParticle(CacheTransform);
        }
    }
}
