/*
 * Runs a pulsing area effect around a player. At the start, and about once per second after that,
 * it damages living enemies within range and heals every living teammate by a share of their max
 * HP. The coroutine ends when the remaining duration runs out. The host's death or a game-mode
 * change also triggers Recycle, which unhooks both events once and returns the object to
 * ParticleManager.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Core.Skill.Crusader
{
    public class CrusaderDivineStorm : MonoBehaviour
    {
        float _durationTime;
        float _duration;

        BasePlayer _player;
        float _range;
        ObscuredFloat _damageRate;
        string _skillName;
        float _cureRate;
        public void Init(BasePlayer player, string skillName, float range, float duration, float damageRate, float cureRate)
        {
            _durationTime = duration;
            _duration = 0;
            _player = player;
            _player.OnHostDeath += Recycle;
            _damageRate = damageRate;
            _skillName = skillName;
            _range = range;
            _cureRate = cureRate;
            // StartCoroutine runs the body up to its first yield straight away, so the first pulse
            // lands during Init.
            StartCoroutine(DivineStorm());
            _isRecycle = false;
            GameManager.Instance.OnGameModeChanged += Recycle;
        }

        IEnumerator DivineStorm()
        {
            TackAction();
            // Each time more than a second has built up, the counter restarts and the remaining
            // duration drops by one. A duration of 3 pulses at the start and about 1, 2 and 3
            // seconds later, four pulses in all.
            while (_duration < _durationTime)
            {
                _duration += Time.deltaTime;
                if (_duration > 1)
                {
                    _duration = 0;
                    _durationTime--;
                    TackAction();
                }
                yield return null;
            }

            Recycle();
        }

        void TackAction()
        {
            var enemies = LevelManager.Instance.GetEnemiesInDis(_player.CacheTransform.position, _range, _player.FightingCamp);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (_player.IsAlive() && enemies[i].IsAlive())
                {
                    _player.SkillAttackEnemy(enemies[i], _skillName, _damageRate, 0);                  
                }
            }

            var mates = LevelManager.Instance.GetAllMate(_player.FightingCamp);
            for (int i = 0; i < mates.Count; i++)
            {
                if (mates[i].IsAlive())
                {
                    // The heal is MaxHp times _cureRate, truncated to whole points; MaxHp 2000
                    // with a rate of 0.05 heals 100.
                    long amount = (long)(mates[i].GetCombateAttribute().MaxHp * _cureRate);
                    mates[i].CureHp(amount);
                    DamageTextManager.Instance.ShowPlayerCure((mates[i] as BasePlayer).GetTextPos(), "+" + amount);
                }
            }
        }

        private bool _isRecycle;
        void Recycle()
        {
            // The flag lets the body run only once when death, a mode change and the coroutine's
            // end all reach here.
            if (_isRecycle) return;
            _isRecycle = true;
            _player.OnHostDeath -= Recycle;
            GameManager.Instance.OnGameModeChanged -= Recycle;
            Manager.ParticleManager.Instance.RecycleParticle(transform);
        }
    }
}
