/*
 * Abstract base for game modes. Each subclass defines its own lifecycle: loading, entry, exit,
 * spawning, win and failure. The targeting queries by default forward unchanged to the enemy
 * manager.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes
{
    public abstract class BaseGameMode : IGameMode
    {
        public abstract void CheckResource();

        public abstract void EntryGameMode();

        public abstract void ExitGameMode();

        public abstract void DelayShowForm(bool isPlayerDead);

        public abstract void SpawnEnemy();

        public abstract void PlayerWin(Vector3 pos);

        public abstract void PlayerFailed();

        public abstract int GetModeId();

        /// <summary>
        /// By default the nearest-enemy query goes straight to the enemy manager. Modes with extra
        /// combatants override it.
        /// </summary>
        public virtual IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp)
        {
            return MonoBehaviourSingleton<EnemyManager>.Instance.GetNearestEnemy(trans, selfCamp);
        }

        /// <summary>
        /// Default range query, forwarding position, radius and camp to the enemy manager.
        /// </summary>
        public virtual List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            return MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemiesInDis(pos, distance, selfCamp);
        }

        /// <summary>
        /// Default forwarding of the all-enemies query for a camp.
        /// </summary>
        public virtual List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
        }
        /// <summary>
        /// Default teammate lookup, also resolved entirely by the enemy manager.
        /// </summary>
        public virtual List<IDamageable> GetAllMate(FightingCamp selfCamp){
            return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllMate(selfCamp);
        }
    }
}
