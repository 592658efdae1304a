/*
 * Pooled area effect that damages every living enemy within _range of its own position on behalf
 * of the casting player. It hits once at start and then about once a second. Init stores the
 * parameters, subscribes Recycle to the caster's death and to game mode changes, and starts the
 * ArrowStorm coroutine. Recycle unsubscribes both and returns the object to the particle pool.
 */
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.WitchHunter
{
    public class HunterArrowStorm : CacheTransformMonoBehaviour
    {
        private float _durationTime;
        private float _duration;
        private BasePlayer _player;
        private float _damageRate;
        private string _skillName;
        private float _range;
        private bool _isRecycle;
        private float _leechRate;
        public void Init(BasePlayer player, string skillName, float range, float duration, float damageRate, float leechRate)
        {
            _durationTime = duration;
            _duration = 0;
            _player = player;
            player.OnHostDeath += Recycle;
            _damageRate = damageRate;
            _skillName = skillName;
            _range = range;
            _leechRate = leechRate;
            StartCoroutine(ArrowStorm());
            _isRecycle = false;
            GameManager.Instance.OnGameModeChanged += Recycle;
        }

        /// <summary>
        /// Each time more than a second has accumulated, the counter resets and one second is taken
        /// off the remaining time. Example: duration 3 gives the opening hit, then three more
        /// roughly a second apart, then recycling.
        /// </summary>
        private IEnumerator ArrowStorm()
        {
            TackDamage();
            while (_duration < _durationTime)
            {
                _duration += Time.deltaTime;
                if (_duration > 1)
                {
                    _duration = 0;
                    _durationTime--;
                    TackDamage();
                }
                yield return null;
            }
            Recycle();
        }

        private void TackDamage()
        {
            // A dead caster deals no damage, but the storm keeps running until its time ends.
            if (_player.IsAlive())
            {
                var enemies = LevelManager.Instance.GetEnemiesInDis(CacheTransform.position, _range, _player.FightingCamp);
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i].IsAlive())
                    {
                        _player.SkillAttackEnemy(enemies[i], _skillName, _damageRate,0, true, _leechRate);
                    }
                }
            }
        }

        private void Recycle()
        {
            // Guards against a second recycle when death, a mode change and the end of the storm
            // overlap.
            if (_isRecycle) return;
            _isRecycle = true;
            _player.OnHostDeath -= Recycle;
            GameManager.Instance.OnGameModeChanged -= Recycle;
            ParticleManager.Instance.RecycleParticle(transform);
        }
    }
}
