/*
 * Spawns particle effects from a pool by enum type, resolving each type to a prefab name through a
 * fixed array. Every spawn path first calls CheckParticleInPool, which loads the prefab from
 * resources the first time a name is requested and registers it with the particle pool that
 * PoolHandler holds. Only then is Spawn called with the position, rotation and parent the caller
 * supplies. Finished effects go back through RecycleParticle, which hands them to PoolHandler.
 */
using Assets.Scripts.General;
using PathologicalGames;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    public class ParticleManager : MonoBehaviourSingleton<ParticleManager>
    {
        /// <summary>
        /// Folder prefix joined to a particle name to form the resource path; for example,
        /// "LevelUp" loads from "Effects/LevelUp".
        /// </summary>
        readonly string _particlePath = "Effects/";

        /// <summary>
        /// Indexed by the integer value of ParticleType, so each enum member's value must equal the
        /// position of its name here. A value past the end throws IndexOutOfRangeException, and
        /// inserting or reordering entries shifts every later mapping.
        /// </summary>
        readonly string[] _particleStringArr = 
        {
            "LevelUp", "PlayerDeath", "EnemyDeath", "TransferOut", "TransferIn", "DropItem1", "DropItem2",
            "DropItem3", "TipLevelUp", "CollectItem", "EquipQulityEffect","EnemyTranserIn","Paralysis","TrumpEffect",
            "PetTransOut","PetTransIn","PlayerReborn","BattleChest","LevelupFail",
            "WarriorAttack","WarriorAttack2","WarriorAttack3","WarriorCleave","WarriorThirstyOfBlade","WarriorThump","WarriorWildScream",
            "WarriorWildScreamBuff","WarriorWhirlWind",    "WarriorDizzy",
            "WarriorCleaveEvo","WarriorThirstyOfBladeEvo","WarriorThumpEvo","WarriorWildScreamEvo",
            "WarriorWildScreamBuffEvo","WarriorWhirlWindEvo", "WarriorDizzyEvo",
                "WizardAttack", "WizardAttackExplode","WizardMeteorStorm","WizardArcaneMissiles", "WizardIncineration","WizardIceArmor","WizardBlizzard",
                "WizardMeteorStormEvo","WizardArcaneMissilesEvo","WizardIncinerationEvo","WizardIceArmorEvo","WizardBlizzardEvo",
            "HunterAttack","HunterAttackExplode",
            "HunterMultipleShot","HunterShadowCloak","HunterShockArrow","HunterSpirited","HunterArrowStorm","HunterShadowBuff","HunterSpiritedBuff","HunterShArrPart","HunterArrowUp",
            "HunterMultipleShotEvo","HunterShadowCloakEvo","HunterShockArrowEvo","HunterSpiritedEvo","HunterArrowStormEvo","HunterShadowBuffEvo","HunterSpiritedBuffEvo","HunterShArrPartEvo","HunterArrowUpEvo",
                "CrusaderAttack1","CrusaderAttack2","CrusaderAttack3",
            "CrusaderSheildBash","CrusaderThunderClap","CrusaderSheildWall","CrusaderSheild","CrusaderDivineBlessing","CrusaderBlessing","CrusaderDivineStorm",
            "CrusaderSheildBashEvo","CrusaderThunderClapEvo","CrusaderSheildWallEvo","CrusaderSheildEvo","CrusaderDivineBlessingEvo","CrusaderBlessingEvo","CrusaderDivineStormEvo",
        };

        /// <summary>
        /// Returns the same name that is used as the pool key and the resource file name.
        /// </summary>
        public string GetParticleName(ParticleType type)
        {
            return _particleStringArr[(int)type];
        }

        /// <summary>
        /// Spawns with no explicit position, so the pool decides where the effect appears; a null
        /// parent uses the Spawn overload that takes no parent.
        /// </summary>
        public Transform GetParticle(ParticleType type, Transform parent)
        {
            CheckParticleInPool(_particleStringArr[(int) type]);
            if (parent == null)
            {
                return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type]);
            }
            return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type], parent);
        }

        /// <summary>
        /// Returns the spawned transform so callers can move it or later pass it to
        /// RecycleParticle.
        /// </summary>
        public Transform ShowParticle(ParticleType type, Vector3 pos, Quaternion quaternion, Transform parenTransform = null)
        {
            CheckParticleInPool(_particleStringArr[(int)type]);
            if (parenTransform == null)
            {
                return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type], pos, quaternion);
            }
            return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type], pos, quaternion, parenTransform);
        }

        /// <summary>
        /// Same as the overload above, but with no rotation (Quaternion.identity).
        /// </summary>
        public Transform ShowParticle(ParticleType type, Vector3 pos, Transform parenTransform = null)
        {
            CheckParticleInPool(_particleStringArr[(int)type]);
            if (parenTransform == null)
            {
                return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type], pos,Quaternion.identity);
            }
            return PoolHandler.Instance.GetParticlePool().Spawn(_particleStringArr[(int)type], pos, Quaternion.identity,parenTransform);
        }

        /// <summary>
        /// Both branches spawn at world zero with no parent.
        /// </summary>
        public void ShowParticle(LevelUpType levelUpType)
        {
            if (levelUpType == LevelUpType.LevelUpFail)
            {
                ShowParticle(ParticleType.LevelUpFail,GameConst.Vector3Zero,Quaternion.identity);
            }
            else
            {
                var component = ShowParticle(ParticleType.TipLevelUp, GameConst.Vector3Zero,Quaternion.identity);
                // Requires a SpriteRenderer somewhere in the TipLevelUp hierarchy; otherwise this
                // line throws a NullReferenceException.
                component.GetComponentInChildren<SpriteRenderer>().sprite = SpriteManager.Instance.GetLevelUpSprite(levelUpType);
            }
        }

        /// <summary>
        /// Lazily registers the prefab, so only effects that are actually shown get loaded.
        /// </summary>
        private void CheckParticleInPool(string particleName)
        {
            // The prefabs dictionary is keyed by name, so a repeat request skips the load and
            // reuses the existing prefab pool.
            if (!PoolHandler.Instance.GetParticlePool().prefabs.ContainsKey(particleName))
            {
                var particle = ResourcesManager.Instance.Load<Transform>(_particlePath + particleName, false);
                PoolHandler.Instance.GetParticlePool().CreatePrefabPool(new PrefabPool(particle));
            }
        }


        /// <summary>
        /// Use this instead of destroying the object, so the instance returns to the pool for
        /// reuse.
        /// </summary>
        public void RecycleParticle(Transform particleTransform)
        {
            PoolHandler.Instance.RecycleParticle(particleTransform);
        }
    }
}
