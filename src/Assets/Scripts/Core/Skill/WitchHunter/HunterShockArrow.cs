/*
 * Straight-flying pooled arrow that hits one chosen enemy at most once. Init stores the hit
 * effects, subscribes Recycle to the caster's death, takes the caster's rotation and sets a
 * constant velocity of _SpeedStep along it, then starts Move. Move translates the arrow each frame
 * for the given flight time. Within _range of the enemy it deals damage; if the enemy survives, it
 * lowers the enemy's Dex for a while and knocks it back along the flight line. The arrow keeps
 * flying after the hit and recycles when the time runs out.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Core.Damage;

namespace Assets.Scripts.Core.Skill.WitchHunter
{
    public class HunterShockArrow : CacheTransformMonoBehaviour
    {
        [SerializeField, Range(1, 20)]
        private int _SpeedStep = 6;
        [SerializeField, Range(0.1f, 2f)]
        private float _range = 1;
        /// <summary>
        /// Default only; Init overwrites it with the flightTime argument.
        /// </summary>
        private float _totalFlightTime = 5;
        private float _flightTime;
        private BasePlayer _player;
        private Vector3 _speed;
        private string _skillName;
        private float _damageRate;
        private bool _isRecycle;
        private IDamageable _enemy;
        private float _repulseDis;
        private float _dexDecrease;
        private float _duration;
        private bool _isAttacked;
        private float _leechRate;

        public void Init(BasePlayer player, IDamageable enemy, float repulseDis, float dexDecrease, float duration, float flightTime, string skillName, float damageRate, float leechRate)
        {
            _isAttacked = false;
            _player = player;
            _isRecycle = false;
            _leechRate = leechRate;
            _player.OnHostDeath += Recycle;
            _totalFlightTime = flightTime;
            _repulseDis = repulseDis;
            _dexDecrease = dexDecrease;
            _skillName = skillName;
            _damageRate = damageRate;
            _duration = duration;
            _enemy = enemy;
            CacheTransform.rotation = _player.CacheTransform.rotation;
            // Velocity in world units per second; Move scales it by Time.deltaTime.
            _speed = CacheTransform.forward * _SpeedStep;
            // Passes half the caster's CharacterController height to ExtraTransform.SetY to set
            // the arrow's starting height.
            ExtraTransform.SetY(CacheTransform, _player.GeTransform().GetComponent<CharacterController>().height * 0.5f);
            _flightTime = 0;
            StartCoroutine(Move());
        }

        private IEnumerator Move()
        {
            while (_flightTime < _totalFlightTime)
            {
                _flightTime += Time.deltaTime;
                CacheTransform.Translate(_speed * Time.deltaTime, Space.World);
                if (!_isAttacked && _enemy != null && _enemy.IsAlive() && _enemy.GeTransform() != null && Vector3.Distance(CacheTransform.position, _enemy.GeTransform().position) < _range)
                {
                    // Set before the damage, so a later frame within range cannot hit again, even
                    // if the attack kills the enemy.
                    _isAttacked = true;
                    if (_player.IsAlive() && _enemy.IsAlive())
                    {
                        _player.SkillAttackEnemy(_enemy, _skillName, _damageRate, 0f,false, _leechRate);
                        if (_enemy.IsAlive())
                        {
                            // The Dex buff gets a negative amount, so a dexDecrease of 10 lowers
                            // Dex by 10 for duration seconds.
                            _enemy.AddBuff(SingletonObject<BuffPool>.Instance.GetDexBaseAdditionBuff(_duration,-_dexDecrease));
                            // The knockback target is the enemy's position pushed _repulseDis
                            // along the arrow's direction of travel.
                            _enemy.KnockBack(_enemy.GeTransform().position + _speed.normalized * _repulseDis);
                        }
                    }
                }
                yield return null;
            }
            Recycle();
            yield return null;
        }

        private void Recycle()
        {
            if (_isRecycle) return;
            // StopAllCoroutines also ends Move when Recycle comes from the caster's death.
            StopAllCoroutines();
            _isRecycle = true;
            _player.OnHostDeath -= Recycle;
            ParticleManager.Instance.RecycleParticle(CacheTransform);
        }
    }
}
