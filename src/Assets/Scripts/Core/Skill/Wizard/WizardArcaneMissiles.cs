/*
 * Flies a missile in a straight horizontal line from its spawn point toward where a target stood
 * at launch. It damages each enemy it passes within _range once, then returns itself to the
 * particle pool. Init sets the state and starts the Move coroutine. Recycle runs when flight time
 * runs out or when the caster dies, and it guards against running twice.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.Wizard
{
    public class WizardArcaneMissiles : CacheTransformMonoBehaviour
    {
        private float _flightTime;

        /// <summary>
        /// Speed in units per second along the launch direction.
        /// </summary>
        [SerializeField] [Range(1f, 10f)] private int _SpeedStep = 6;

        [SerializeField] [Range(0.1f, 2.0f)] private float _range = 1.0f;

        private float _totalFlightTime = 5f;
        private BasePlayer _player;
        private Vector3 _speed;
        private Vector3 _targetPos;
        private string _skillName;
        private ObscuredFloat _damageRate;
        private bool _isRecycle;
        private float _leechRate;

        public void Init(BasePlayer player, IDamageable enemy, float flightTime, string skillName, float damageRate,
            float leechRate)
        {
            _player = player;
            _isRecycle = false;
            _leechRate = leechRate;
            _player.OnHostDeath += Recycle;
            _totalFlightTime = flightTime;
            _skillName = skillName;
            _damageRate = damageRate;
            // The direction is fixed at launch, so the missile does not follow the target.
            // Example: a target 3 to the right and 4 ahead gives (0.6, 0, 0.8) * 6 = (3.6, 0, 4.8)
            // per second.
            _targetPos = enemy.GeTransform().position;
            _speed = _targetPos - this.CacheTransform.position;
            _speed.y = 0;
            _speed = _speed.normalized*_SpeedStep;
            // The height is set to half the target's CharacterController height, so the target
            // must have that component.
            ExtraTransform.SetY(this.CacheTransform, enemy.GeTransform().GetComponent<CharacterController>().height*0.5f);

            _flightTime = 0;
            StartCoroutine(Move());
        }

        private IEnumerator Move()
        {
            // The enemy list is read once at launch, so the loop does not check enemies that
            // appear later.
            List<IDamageable> enemies = LevelManager.Instance.GetAllEnemies(_player.FightingCamp);

            while (_flightTime < _totalFlightTime)
            {
                _flightTime += Time.deltaTime;

                this.CacheTransform.Translate(_speed*Time.deltaTime);

                // Iterates backwards so that RemoveAt does not skip entries; hit enemies are
                // removed so each is damaged at most once.
                for (int i = enemies.Count - 1; i > -1; i--)
                {
                    if (enemies[i] == null)
                    {
                        enemies.RemoveAt(i);
                        continue;
                    }

                    if (enemies[i].GeTransform() == null) continue;
                    
                    if (Vector3.Distance(this.CacheTransform.position, enemies[i].GeTransform().position) < _range)
                    {
                        if (enemies[i].IsAlive() && _player.IsAlive())
                        {
                            _player.SkillAttackEnemy(enemies[i], _skillName, _damageRate, 0, false, _leechRate);
                        }

                        enemies.RemoveAt(i);
                    }
                }

                yield return null;
            }

            Recycle();
            yield return null;
        }

        private void Recycle()
        {
            // Both flight end and caster death call this, so the flag prevents a second
            // unsubscribe and a second return to the pool.
            if (_isRecycle) return;
            _isRecycle = true;
            _player.OnHostDeath -= Recycle;
            ParticleManager.Instance.RecycleParticle(this.CacheTransform);
        }
    }
}
