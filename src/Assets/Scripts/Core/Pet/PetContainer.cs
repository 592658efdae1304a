/*
 * Keeps one player's pet state: it sums the combat stats of every activated pet into
 * PetCombatAttribute and manages the model of the equipped pet. Init must run first; it builds the
 * stats and, for PlayerServerData, subscribes to activation, level and equip events that keep
 * those stats and the model current. ShowPetModel starts an asynchronous model load, and
 * OnPetModelChanged places the loaded pet and shows or hides it according to the last ShowPet or
 * HidePet call. Recycle undoes Init and makes later show and load calls do nothing until Init runs
 * again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using Assets.Scripts.Core.Player;

namespace Assets.Scripts.Core.Pet
{
    public class PetContainer
    {
        private BasePlayerData _playerData;
        private BasePet _pet;
        private BasePlayer _petHostPlayer;
        private Dictionary<int, CombatAttribute> _petAttributes;
        /// <summary>
        /// Scratch attribute taken from the pool once and reused for every level bonus, so level
        /// changes do not take extra pool objects.
        /// </summary>
        private CombatAttribute _levelAttribute;
        public CombatAttribute PetCombatAttribute;

        private int _petLoadOverTimes;

        private float _petCastSkillTime;
        private int _petSkillCd;

        private bool _canShow;

        /// <summary>
        /// True until Init and again after Recycle; model loads and show calls that arrive while it
        /// is set are ignored.
        /// </summary>
        private bool _isRecycle = true;


        public PetContainer()
        {
            _levelAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
        }

        public event Action OnPetCombateAttributeChanged;

        public void Init(BasePlayerData playerData)
        {
            // Clearing this first lets the ShowPetModel calls that follow Init go ahead.
            _isRecycle = false;
            _playerData = playerData;
            if (PetCombatAttribute == null)
            {
                PetCombatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute();
            }

            if (_petAttributes == null)
            {
                _petAttributes = new Dictionary<int, CombatAttribute>(playerData.PetData.Count);
            }
            else
            {
                _petAttributes.Clear();
            }

            // Builds every active pet's stats and the combined total before any event can change
            // them.
            RefreshPetAttribute();
            var data = playerData as PlayerServerData;
            if (data != null)
            {
                // Removing before adding keeps exactly one subscription per handler when Init runs
                // again on the same data.
                data.OnPetActived -= ActivePet;
                data.OnPetActived += ActivePet;

                data.OnPetLevelChanged -= PetLevelChanged;
                data.OnPetLevelChanged += PetLevelChanged;

                data.OnEquipedPetIdChanged -= ShowPetModel;
                data.OnEquipedPetIdChanged += ShowPetModel;
            }
            // The pet stays hidden until ShowPet is called, even if its model finishes loading
            // first.
            _canShow = false;
        }

        private void ActivePet(int petId)
        {
            // Only the newly activated pet is rebuilt, and its stats are added to the existing
            // total instead of summing every pet again.
            RefreshPetAttribute(petId);
            PetCombatAttribute.CombineAttribute(_petAttributes[petId]);
            AttributeChanged();
        }

        private void PetLevelChanged(int petId)
        {
            RefreshPetAttribute();
            // A level change can unlock the skill, so the loaded equipped pet gets its skill
            // rebuilt at the new level.
            if (_pet && petId == _playerData.EquipedPetId)
            {
                _pet._isSkillAcived = false;
                _pet.RefreshSkill((int)_playerData.PetData[_playerData.EquipedPetId]);
            }
        }

        private void RefreshPetAttribute()
        {
            if (_playerData.ActivePetKeys.Count > 0)
            {
                for (var i = 0; i < _playerData.ActivePetKeys.Count; i++)
                {
                    RefreshPetAttribute(_playerData.ActivePetKeys[i]);
                }
            }

            CombinePetAttribute();
        }

        /// <summary>
        /// Rebuilds one pet's stats in place: config base values, then level growth, then the skill
        /// bonus once the level reaches the skill's unlock level.
        /// </summary>
        private void RefreshPetAttribute(int petId)
        {
            var petCfg = PetConfig.Get(petId);
            if (_petAttributes.ContainsKey(petId))
            {
                _petAttributes[petId].ResetValue(petCfg.Attr);
            }
            else
            {
                _petAttributes.Add(petId, SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(petCfg.Attr));
            }
            var petLevel = (int)_playerData.PetData[petId];
            // For example, at level 3 with a config attack growth of 10, the level bonus adds 30
            // attack.
            if (petLevel > 0)
            {
                _levelAttribute.ResetValue(petCfg.AttrAdd);
                _petAttributes[petId].CombineAttribute(_levelAttribute * petLevel);
            }

            // The skill config is a JSON array whose first entry holds the unlock level, the skill
            // type and the percent value, in that order.
            var skillJD = JsonMapper.ToObject(petCfg.Skill);
            if (petLevel >= (int)skillJD[0][0])
            {
                AddPetSkillAttribute(_petAttributes[petId], (PetSkillType)(int)skillJD[0][1], (int)skillJD[0][2]);
            }
        }

        private void CombinePetAttribute()
        {
            // The total is zeroed and rebuilt from the active pets, so pets that are no longer
            // active drop out of it.
            PetCombatAttribute.ResetValue(0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < _playerData.ActivePetKeys.Count; i++)
            {
                PetCombatAttribute.CombineAttribute(_petAttributes[_playerData.ActivePetKeys[i]]);
            }

            AttributeChanged();
        }

        private void AttributeChanged()
        {
            if (OnPetCombateAttributeChanged != null)
            {
                OnPetCombateAttributeChanged();
            }
        }

        private void AddPetSkillAttribute(CombatAttribute petAttribute, PetSkillType skillType, int value)
        {
            // The value is a percent. With value 15 and Atk 200 the ratio is 1.15, so Atk becomes
            // 230; results are floored, so 15% of 10 gives 11 instead of 11.5. Skill types not
            // listed here leave the stats unchanged.
            var ratio = 1f + value * 0.01f;
            switch (skillType)
            {
                case PetSkillType.SelfAttackAddition:
                    petAttribute.Atk = Convert.ToInt32(Math.Floor(petAttribute.Atk*ratio));
                    break;
                case PetSkillType.SelfDefanceAddition:
                    petAttribute.Def = Convert.ToInt32(Math.Floor(petAttribute.Def*ratio));
                    break;
                case PetSkillType.SelfHpAddition:
                    petAttribute.MaxHp = Convert.ToInt64(Math.Floor(petAttribute.MaxHp*ratio));
                    break;
                case PetSkillType.SelfCriticalDefenceAddition:
                    petAttribute.CrtDefNum = Convert.ToInt32(Math.Floor(petAttribute.CrtDefNum*ratio));
                    break;
                case PetSkillType.SelfAgiAddition:
                    petAttribute.AgiNum = Convert.ToInt32(Math.Floor(petAttribute.AgiNum*ratio));
                    break;
                case PetSkillType.SelfDexAddition:
                    petAttribute.DexNum = Convert.ToInt32(Math.Floor(petAttribute.DexNum*ratio));
                    break;
                case PetSkillType.SelfCriticalAddition:
                    petAttribute.CrtNum = Convert.ToInt32(Math.Floor(petAttribute.CrtNum*ratio));
                    break;
                case PetSkillType.SelfAllAttributeAddition:
                    petAttribute *= ratio;
                    break;
            }

        }

        public void ResetSkillCd()
        {

            // This back-dates the last cast so that the last cast plus the cooldown falls 2
            // seconds from now. With a cooldown of 10 at time 100, it stores 92.
            _petCastSkillTime = Time.time - _petSkillCd + 2;
            if (_pet)
            {
                _pet.ResetSkill(_petCastSkillTime);
            }
        }

        public void InitActivePet()
        {
            ShowPetModel();
            ResetSkillCd();
        }

        /// <summary>
        /// Swaps the model after an equip change, so it is also the handler for
        /// OnEquipedPetIdChanged. The old pet's cast time is saved first so the new pet keeps the
        /// same cooldown progress.
        /// </summary>
        public void ShowPetModel()
        {
            if (_isRecycle)
            {
                return;
            }

            if (_pet)
            {
                _petCastSkillTime = _pet.PetLastCastSkillTime;
                RecyclePet();
            }
            // An id of 0 means no pet is equipped; the old model is removed and nothing is loaded.
            if (_playerData.EquipedPetId > 0)
            {
                // A new load starts with a full set of retries in OnPetModelChanged.
                _petLoadOverTimes = 0;
                var petCfg = PetConfig.Get(_playerData.EquipedPetId);
                // The second entry of the skill JSON holds the cooldown at index 4; ResetSkillCd
                // relies on it.
                _petSkillCd = (int)JsonMapper.ToObject(petCfg.Skill)[1][4];
                MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPetModel(petCfg.Model, OnPetModelChanged);
            }
        }

        public void ResetPetPos(Vector3 pos)
        {
            if (_pet)
            {
                
                _pet.CacheTransform.position = pos;
            }
        }

        public void ShowPet()
        {
            if (_isRecycle)
            {
                return;    
            }
            _canShow = true;
            if (_pet)
            {
                _pet.CacheGameObject.SetActive(true);
                _pet.Active();
            }
        }

        public void HidePet()
        {
            _canShow = false;
            if (_pet)
            {
                _pet.CacheGameObject.SetActive(false);
                StopAction();
            }
        }

        private void OnPetModelChanged(int modelId)
        {
            if (_isRecycle)
            {
                return;
            }
            // Skips the callback if a pet is already placed, or if the loaded model no longer
            // matches the equipped pet because the equipped pet changed while the load was
            // running.
            if (_pet == null && modelId == PetConfig.Get(_playerData.EquipedPetId).Model)
            {
                _pet = MonoBehaviourSingleton<ResourcesManager>.Instance.GetPetModel(modelId);
                if (_pet)
                {
                    _pet.Init(_playerData.EquipedPetId, (int)_playerData.PetData[_playerData.EquipedPetId], _petCastSkillTime);
                    if (_playerData is PlayerServerData)
                    {
                        ShowMainPlayerPetSkill();
                    }
                    var pos = GameConst.Vector3Zero;
                    if (_petHostPlayer != null)
                    {
                        _pet.SetHost(_petHostPlayer);
                        // The pet appears one unit along world forward from its host; with no host
                        // it appears at the origin.
                        pos = Vector3.forward + _petHostPlayer.GeTransform().position;
                    }
                    if (_canShow)
                    {
                        ResetPetPos(pos);
                        ShowPet();
                    }
                    else
                    {
                        HidePet();
                    }

                }
                else if (_petLoadOverTimes++ < 5)
                {
                    MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPetModel(modelId, OnPetModelChanged);
                }
            }
        }

        public void SetHost(BasePlayer hostPlayer)
        {
            _petHostPlayer = hostPlayer;
            if (_pet)
            {
                _pet.SetHost(_petHostPlayer);
            }
        }

        private void RecyclePet()
        {
            if (_pet)
            {
                if (_playerData is PlayerServerData)
                {
                    HideMainPlayerPetSkill();
                }
                _pet.Recycle();
                _pet = null;
            }
        }

        public void Recycle()
        {
            if (_isRecycle)
            {
                return;
            }
            // Setting this before the cleanup makes repeated calls do nothing and stops load
            // callbacks that are still pending.
            _isRecycle = true;
            RecyclePet();
            for (var i = 0; i < _playerData.ActivePetKeys.Count; i++)
            {
                // Only the per-pet attributes go back to the pool; PetCombatAttribute and the
                // scratch level attribute are kept for the next Init.
                SingletonObject<CombatAttributePool>.Instance.RecycleCombateAttribute(_petAttributes[_playerData.ActivePetKeys[i]]);
            }
            _petAttributes.Clear();
            var data = _playerData as PlayerServerData;
            if (data != null)
            {
                data.OnPetActived -= ActivePet;
                data.OnPetLevelChanged -= PetLevelChanged;
                data.OnEquipedPetIdChanged -= ShowPetModel;
            }
            _playerData = null;
        }

        public void TransferIn()
        {
            if (_pet)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.PetTransIn, _pet.CacheTransform.position, null);
            }
        }

        public void TransferOut()
        {
            if (_pet)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.PetTransOut, _pet.CacheTransform.position, null);
            }
        }


        public void StopAction()
        {
            if (_pet)
            {
                _pet.StopMove();
            }
        }

        /// <summary>
        /// Links the main player's pet skill display to the controller. It needs a loaded pet and
        /// is paired with the unlink in RecyclePet.
        /// </summary>
        public void ShowMainPlayerPetSkill()
        {
            _pet.OnSkillShow += MonoBehaviourSingleton<PlayerController>.Instance.ShowPetSkill;
        }

        public void HideMainPlayerPetSkill()
        {
            _pet.OnSkillShow -= MonoBehaviourSingleton<PlayerController>.Instance.ShowPetSkill;
        }
    }

}
