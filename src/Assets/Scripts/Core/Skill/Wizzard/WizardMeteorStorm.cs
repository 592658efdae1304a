/*
 * Holds the parameters of a meteor strike and applies them when OnAttackFrame is called. If the
 * caster is alive, it shakes the camera and deals area damage centred on this object's position
 * within _range, using the given rate and leech.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Core.Skill.Wizzard
{
    public class WizardMeteorStorm : MonoBehaviour
    {
        private BasePlayer _player;
        private float _range;
        private ObscuredFloat _damageRate;
        private string _skillName; 
        private float _leechRate;

        public void Init(BasePlayer player, float range, string skillName, float damageRate, float leechRate)
        {
            _player = player;
            _range = range;
            _skillName = skillName;
            _damageRate = damageRate;
            _leechRate = leechRate;
        }

        public void OnAttackFrame()
        {
            if (_player.IsAlive())
            {
                GameManager.Instance.ShackCamera();
                _player.SkillAttackEnemy(transform.position, _range, _skillName, _damageRate, 0, false,  _leechRate);
            }
        }
    } 
}
