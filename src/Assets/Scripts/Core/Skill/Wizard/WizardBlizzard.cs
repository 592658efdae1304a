/*
 * Runs a blizzard area centred where the effect was spawned. It damages enemies within _range
 * immediately and then about once per second. Every eighth frame it slows enemies inside the area
 * and restores normal speed to those outside. Init starts the Blizzard coroutine and subscribes
 * Recycle to caster death and game-mode changes. Recycle unsubscribes, returns the effect to the
 * pool and resets every enemy's speed rate to 1, so no slow outlives the area.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.Wizard
{
    public class WizardBlizzard : CacheTransformMonoBehaviour
    {
        private float _durationTime;
        private float _duration;
        private BasePlayer _player;
        private ObscuredFloat _damageRate;
        private string _skillName;
        private float _range;
        private float _slowRate;
        private bool _isRecycle;

        public void Init(BasePlayer player, string skillName, float range, float duration, float slowRate, float damageRate)
        {
            _durationTime = duration;
            _duration = 0;
            _player = player;
            _player.OnHostDeath += Recycle;
            _damageRate = damageRate;
            _skillName = skillName;
            _range = range;
            _slowRate = slowRate;
            StartCoroutine(Blizzard());
            _isRecycle = false;
            GameManager.Instance.OnGameModeChanged += Recycle;
        }

        private IEnumerator Blizzard()
        {
            // The centre is captured once, so the area does not move.
            Vector3 selfPos = this.CacheTransform.position;

            TackDamage();

            // _durationTime counts down by one per tick while _duration counts the seconds within
            // a tick. For a duration of 3: one immediate hit, then hits about 1, 2 and 3 seconds
            // later, after which _durationTime reaches 0 and the loop ends.
            while (_duration < _durationTime)
            {
                // Slow checks run only on frames divisible by 8; enemies that leave the area get
                // speed rate 1 back.
                if (Time.frameCount%8 == 0)
                {
                    var tempEnemies = LevelManager.Instance.GetAllEnemies(_player.FightingCamp);
                    for (int i = 0; i < tempEnemies.Count; i++)
                    {
                        if (tempEnemies[i].GeTransform() != null)
                        {
                            if (Vector3.Distance(tempEnemies[i].GeTransform().position, selfPos) < _range)
                            {
                                tempEnemies[i].GeTransform().GetComponent<CustomMovement>().SetSpeedRate(_slowRate);
                            }
                            else
                            {
                                tempEnemies[i].GeTransform().GetComponent<CustomMovement>().SetSpeedRate(1f);
                            }
                        }
                    }
                }

                _duration += Time.deltaTime;
                if (_duration > 1f)
                {
                    _duration = 0;
                    _durationTime -= 1;
                    TackDamage();
                }

                yield return null;
            }

            Recycle();
        }

        /// <summary>
        /// Damages every living enemy inside _range at this moment, but only while the caster is
        /// alive.
        /// </summary>
        private void TackDamage()
        {
            List<IDamageable> enemies = LevelManager.Instance.GetEnemiesInDis(this.CacheTransform.position, _range, _player.FightingCamp);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (_player.IsAlive() && enemies[i].IsAlive())
                {
                    _player.SkillAttackEnemy(enemies[i], _skillName, _damageRate, 0, true);
                }
            }
        }

        /// <summary>
        /// Caster death, a mode change and the end of the coroutine can each call this, so the flag
        /// keeps the cleanup to a single run.
        /// </summary>
        private void Recycle()
        {
            if (_isRecycle) return;
            _isRecycle = true;
            _player.OnHostDeath -= Recycle;
            GameManager.Instance.OnGameModeChanged -= Recycle;
            ParticleManager.Instance.RecycleParticle(this.transform);

            // Restores speed for all enemies of the camp, not only those in range, because the
            // slowed enemies are not tracked separately.
            List<IDamageable> enemies = LevelManager.Instance.GetAllEnemies(_player.FightingCamp);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].GeTransform() != null)
                {
                    enemies[i].GeTransform().GetComponent<CustomMovement>().SetSpeedRate(1f);
                }
            }
        }
    }
}
