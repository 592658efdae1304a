/*
 * Burns one enemy. It adds a damage-bonus buff to that enemy, hits it once immediately and then
 * about once per second until the duration elapses, and returns itself to the particle pool.
 * Recycle can be triggered by the coroutine ending, caster death, enemy death or the buff ending.
 * The first call stops the coroutine and unsubscribes from all three events.
 */
using System.Collections;
using Assets.Scripts.Core.Buffs.Base;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Core.Skill.Wizard
{
    public class WizardIncineration : CacheTransformMonoBehaviour
    {
        private float _durationTime;
        private float _duration;
        private BasePlayer _player;
        private IDamageable _enemy;
        private ObscuredFloat _damageRate;
        private string _skillName;
        private bool _isDespawned;
        private BaseBuff _baseBuff;

        public void Init(BasePlayer player , IDamageable enemy, string skillName, float damageBonus, float duration, float damageRate)
        {
            _isDespawned = false;
            // A dead target or an inactive object cannot run the coroutine, so the effect is
            // recycled before any subscription; Recycle tolerates the fields that are still null.
            if(!enemy.IsAlive() || gameObject.activeInHierarchy==false)
            {
                Recycle();
                return;
            }

            _player = player;
            _isDespawned = false;
            _player.OnHostDeath += Recycle;
            _enemy = enemy;
            _damageRate = damageRate;
            _durationTime = duration;
            _duration = 0;
            _skillName = skillName;
            _enemy.OnHostDeath += Recycle;
          // The buff lasts as long as the burn, and the buff's end also ends the burn.
          _baseBuff= BuffPool.Instance.GetDamageBonusBuff(duration,damageBonus);
            _baseBuff.OnBuffEnd += Recycle;
          _enemy.AddBuff(_baseBuff);
          StartCoroutine(Incineration());
        }

        private IEnumerator Incineration()
        {
            Transform enemyTransform = _enemy.GeTransform();
        
            if (_enemy.IsAlive() && _player.IsAlive())
            {
                _player.SkillAttackEnemy(_enemy, _skillName, _damageRate);
            }

            // _durationTime drops by one per tick while _duration counts within a second, so a
            // duration of 2 gives ticks about 1 and 2 seconds after the opening hit.
            while (_duration < _durationTime)
            {
                // Stops early when the target dies or loses its transform.
                if (enemyTransform == null || !_enemy.IsAlive())
                {
                    Recycle();
                    yield break;
                }

                _duration += Time.deltaTime;
                if (_duration > 1f)
                {
                    _duration = 0;
                    _durationTime -= 1;
                    if (_player.IsAlive() && _enemy.IsAlive())
                    {
                        _player.SkillAttackEnemy(_enemy, _skillName, _damageRate,0,true);
                    }
                }

                yield return null;
            }

            Recycle();
        }

        private void Recycle()
        {
            if (_isDespawned) return;
            // Ends the Incineration coroutine when an event triggers Recycle in the middle of a
            // burn.
            StopAllCoroutines();
            _isDespawned = true;
            if (_enemy != null)
            {
                _enemy.OnHostDeath -= Recycle;
            }

            if (_player != null)
            {
                _player.OnHostDeath -= Recycle;
            }

            if (_baseBuff != null)
            {
                _baseBuff.OnBuffEnd -= Recycle;
            }

            if (transform != null)
            {
                ParticleManager.Instance.RecycleParticle(this.transform);
            }
        }

        /// <summary>
        /// Marks the instance as despawned so that later Recycle calls return early; Init clears
        /// the flag when the instance is reused.
        /// </summary>
        private void OnDespawned()
        {
            _isDespawned = true;
        }
    }
}
