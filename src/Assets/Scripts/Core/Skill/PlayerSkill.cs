/*
 * Holds a character's active skills and their bound particle effects. InitSkill fills the skill
 * list from the role's five skill slots, and Update ticks every skill's timers each frame. A
 * caller picks a ready skill with GetRandomPrepareSkillId, then casts it, checks it or plays its
 * sound by id through GetSkill. Skill data classes call BindingSkillParticle during their setup to
 * store a hidden particle per skill type. ActiveSkillParicle, HideAllParticle and Recycle then
 * show, hide or return those particles.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Skill
{
    public class PlayerSkill : CacheTransformMonoBehaviour
    {
        private List<BaseSkillData> _activeSkilList;
        [HideInInspector]
        public GameObject[] SkillParticle;
        /// <summary>
        /// Reused scratch list holding list indices, not skill ids. It is cleared on each random
        /// pick.
        /// </summary>
        private List<int> _coolDownSkillIdList;

        public void InitSkill(BasePlayer player)
        {
            // Storage is allocated only while the list is null or empty, for example after Recycle
            // has cleared it. SkillParticle has eight slots indexed by skill type modulo 100.
            if (_activeSkilList == null || _activeSkilList.Count <= 0)
            {
                SkillParticle = new GameObject[8];
                _activeSkilList = new List<BaseSkillData>(5);
                _coolDownSkillIdList = new List<int>(8);
            }
            for (int i = 0; i < 5; i++)
            {
                // Slots with level zero or below are skipped, so only learned skills are added.
                if (player.RoleData.SkillsLevel[i] <= 0) continue;
                AddActiveSkill(player, player.GetSkillId(i));              
            }
        }

        public void ResetSkill()
        {
            for (int i = 0; i < _activeSkilList.Count; i++)
            {
                _activeSkilList[i].Reset();
            }
            HideAllParticle();
        }

        public int GetRandomPrepareSkillId()
        {
            _coolDownSkillIdList.Clear();
            // Ready skills are collected by list index. With three ready skills, Random.Range(0,
            // 3) returns 0, 1 or 2, because the int overload excludes its upper bound.
            for (int i = _activeSkilList.Count - 1; i > -1; i--)
            {
                if (_activeSkilList[i].IsActive())
                {
                    _coolDownSkillIdList.Add(i);
                }
            }
            if (_coolDownSkillIdList.Count > 0)
            {
                var idx = UnityEngine.Random.Range(0, _coolDownSkillIdList.Count);
                _activeSkilList[_coolDownSkillIdList[idx]].ShowCastSkill();
                return _activeSkilList[_coolDownSkillIdList[idx]].SkillId;
            }
            // -1 means no skill is off cooldown.
            return -1;
        }

        public void CastSkill(int skillId, IDamageable enemy)
        {
            BaseSkillData bsd = GetSkill(skillId);
            if (bsd != null)
            {
                bsd.CastSkill(enemy);
            }
        }

        void Update()
        {
            TickSkill(Time.deltaTime);
        }

        private void TickSkill(float time)
        {
            if (_activeSkilList == null) return;
            for (int i = 0; i < _activeSkilList.Count; i++)
            {
                _activeSkilList[i].UpdateSkillTime(time);
            }
        }

        public void AddActiveSkill(BasePlayer player, int skillId)
        {
            BaseSkillData baseSkillData = null;
            switch (player.RoleOccupation)
            {
                case Occupation.Warrior:
                    // The stored SkillId is GetSkillId's result plus one, and every lookup by id
                    // must use that shifted value.
                    baseSkillData = new WarriorSkillData(player, skillId + 1);
                    break;
                case Occupation.Wizard:
                    baseSkillData = new WizardSkillData(player, skillId + 1);
                    break;
                case Occupation.WitchHunter:
                    baseSkillData = new WitchHunterSkillData(player, skillId + 1);
                    break;
                case Occupation.Crusader:
                    baseSkillData = new CrusaderSkillData(player, skillId + 1);
                    break;
            }
            _activeSkilList.Add(baseSkillData);
        }

        public bool IsSkillEnd(int skillId)
        {
            var sd = GetSkill(skillId);
            if (sd != null)
            {
                return sd.IsSkillEnd();
            }
            // An id with no matching skill counts as ended.
            return true;
        }

        public bool IsAllSkillEnd()
        {
            for (int i = 0; i < _activeSkilList.Count; i++)
            {
                if (!_activeSkilList[i].IsSkillEnd())
                {
                    return false;
                }
            }
            // An empty list reports that all skills have ended.
            return true;
        }

        public BaseSkillData GetSkill(int skillId)
        {
            // If queried before any skill was added, the list is rebuilt from the main player's
            // five slots, without the level check that InitSkill applies.
            if (_activeSkilList == null || _activeSkilList.Count <= 0)
            {
                Debug.Log(" _activeSkilList Not Init: ");
                _activeSkilList = new List<BaseSkillData>(5);
                var player = MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer;
                for (int i = 0; i < 5; i++)
                {
                    AddActiveSkill(player, player.GetSkillId(i));
                }
            }
            // Searching from the end returns the most recently added skill when two skills share
            // an id.
            for (int i = _activeSkilList.Count - 1; i > -1; i--)
            {
                if (_activeSkilList[i].SkillId == skillId)
                {
                    return _activeSkilList[i];
                }
            }
            Debug.LogError("skillId : " + skillId + " _activeSkilList : " +_activeSkilList.Count);
            return null;
        }

        public void HideAllParticle()
        {
            if (SkillParticle == null) return;
            for (int i = 0; i < SkillParticle.Length; i++)
            {
                if (SkillParticle[i] != null && SkillParticle[i].activeSelf)
                {
                    SkillParticle[i].SetActive(false);
                }
            }
        }

        public void ActiveSkillParicle(int particleId, bool isActive)
        {
            // SetActive is called only when the state actually changes.
            if (SkillParticle[particleId] != null && SkillParticle[particleId].activeSelf != isActive)
            {
                SkillParticle[particleId].SetActive(isActive);
            }
        }                

        public void PlaySkillSound(int skillId)
        {
            var sd = GetSkill(skillId);
            if (sd != null)
            {
                sd.PlaySound();
            }
        }        

        public void Recycle()
        {
            _activeSkilList.Clear();
            RecycleParticle();
        }

        private void RecycleParticle()
        {
            // Unlike HideAllParticle, which only deactivates, this returns each particle to the
            // ParticleManager and clears its slot, so particles must be bound again after Recycle.
            if (SkillParticle == null)return;
            for (int i = 0; i < SkillParticle.Length; i++)
            {
                if (SkillParticle[i] != null)
                {
                    if (SkillParticle[i].activeSelf)
                    {
                        SkillParticle[i].SetActive(false);
                    }
                    MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(SkillParticle[i].transform);
                    SkillParticle[i] = null; 
                }
            }
        }

        public void BindingSkillParticle(ParticleType particleType, PlayerSkillType skillType)
        {
            // Binding replaces any particle already in the slot and returns the old one to the
            // pool first.
            var idx = (int) skillType%100;
            if (SkillParticle[idx] != null)
            {
      
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(SkillParticle[idx].transform);
                SkillParticle[idx] = null;
            }
            var trans = MonoBehaviourSingleton<ParticleManager>.Instance.GetParticle(particleType, CacheTransform);
            // Parenting with worldPositionStays false and then zeroing local position and rotation
            // places the effect at the character's origin.
            trans.SetParent(CacheTransform,false);
            trans.localEulerAngles = trans.localPosition = GameConst.Vector3Zero;
            SkillParticle[idx] = trans.gameObject;
            
            // Particles start hidden and are shown later through ActiveSkillParicle.
            SkillParticle[idx].SetActive(false);
        }
    }
}
