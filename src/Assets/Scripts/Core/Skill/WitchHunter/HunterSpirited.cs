/*
 * Heal-over-time effect attached to a damageable target. Awake caches the child particle systems.
 * Init subscribes Recycle to the target's death and starts AutoCure, which heals a fixed amount
 * roughly once a second, shows floating text for players and replays the particles. The effect
 * recycles when its time is used up or when the target is null or dead.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.WitchHunter
{
    public class HunterSpirited : CacheTransformMonoBehaviour
    {
        private float _durationTime;
        private float _duration;
        private IDamageable _player;
        private bool _isDespawned;
        private int _cureHp;
        private ParticleSystem[] _particleSystems;

        protected override void Awake()
        {
            base.Awake();
            _particleSystems = GetComponentsInChildren<ParticleSystem>();
        }

        public void Init(IDamageable player, int hp, float duration)
        {
            _player = player;
            _player.OnHostDeath += Recycle;
            _durationTime = duration;
            _duration = 0;
            _cureHp = hp;
            _isDespawned = false;
            StartCoroutine(AutoCure());
        }

        private IEnumerator AutoCure()
        {
            while (_duration < _durationTime)
            {
                if (_player == null || !_player.IsAlive())
                {
                    Recycle();
                    yield break;
                }
                _duration += Time.deltaTime;
                if (_duration > 1)
                {
                    _duration = 0;
                    // Each tick takes a second off the remaining time. Example: duration 3 with hp
                    // 50 heals three times, 150 in total.
                    _durationTime--;
                    _player.CureHp(_cureHp);
                    // Floating text needs a player text position, so other damageable targets are
                    // healed without text.
                    BasePlayer temp = _player as BasePlayer;
                    if (temp != null)
                    {
                        DamageTextManager.Instance.ShowPlayerCure(temp.GetTextPos(), "+" + _cureHp);
                    }
                    for (int i = 0; i < _particleSystems.Length; i++)
                    {
                        _particleSystems[i].Play();
                    }
                }
                yield return null;
            }
            Recycle();
        }
        private void Recycle()
        {
            if (_isDespawned) return;
            _isDespawned = true;
            // The null checks cover a target that was never set and a transform that Unity's null
            // comparison reports as destroyed.
            if (_player != null)
            {
                _player.OnHostDeath -= Recycle;
            }
            if (CacheTransform != null)
            {
                ParticleManager.Instance.RecycleParticle(CacheTransform);
            }
        }
        private void OnDespawned()
        {
            // Marks the instance as despawned so any later Recycle call returns at once.
            _isDespawned = true;
        }
    }
}
