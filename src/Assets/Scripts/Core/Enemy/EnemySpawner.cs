/*
 * Spawn point for a wave: it lays out spawn positions on a ring around itself, turns each monster
 * toward the main player and plays the entry effect, and takes an EnemyPlayer from GamePool, moves
 * it here and initialises it with PkManager's opponent data.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Enemy
{
    /// <summary>
    /// 场景里的刷怪点：给出一波怪物的出生位置，播放怪物出场特效，生成PvP对手
    /// </summary>
    public class EnemySpawner : CacheMonoBehaviour
    {
        [Header("出生范围半径")] public float SpawnRadius = 3f;
        /// <summary>
        /// Target gap between neighbours along the ring; it only matters once the ring must grow
        /// past SpawnRadius.
        /// </summary>
        [Header("怪物间距")] public float SpawnSpace = 1.5f;

        /// <summary>
        /// 以刷怪点为中心，按圈排开count个出生点
        /// </summary>
        public Vector3[] GetSpawnEnemyPos(int count)
        {
            // A count of 0 returns an empty array, and a negative count throws when the array is
            // created.
            var positions = new Vector3[count];
            Vector3 center = CacheTransform.position;
            // A single monster stands exactly on the spawn point with no random offset.
            if (count == 1)
            {
                positions[0] = center;
                return positions;
            }
            // The ring grows so its circumference fits count gaps of SpawnSpace. Example: 20
            // monsters at 1.5 give 30 / 2π ≈ 4.77, above 3; 6 monsters give ≈ 1.43, so the radius
            // stays 3.
            float radius = Mathf.Max(SpawnRadius, count * SpawnSpace / (Mathf.PI * 2));
            // A random start angle turns the whole ring each wave while keeping the gaps even.
            float startAngle = Random.Range(0f, Mathf.PI * 2);
            for (int i = 0; i < count; i++)
            {
                float angle = startAngle + Mathf.PI * 2 * i / count;
                // Sin drives x and cos drives z, so angle 0 points along +z on the spawn point's
                // height.
                positions[i] = center + new Vector3(Mathf.Sin(angle) * radius, 0, Mathf.Cos(angle) * radius);
            }
            return positions;
        }

        /// <summary>
        /// 怪物出场
        /// </summary>
        public void SpawnEnemy(BaseEnemy enemy)
        {
            // The monster faces the main player before the effect plays at its position.
            enemy.CacheTransform.LookAt(MonoBehaviourSingleton<Player.PlayerController>.Instance.GetMainPlayerPos());
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyTranserIn, enemy.CacheTransform.position);
        }

        /// <summary>
        /// 生成PvP对手
        /// </summary>
        public EnemyPlayer SpawnPlayer()
        {
            EnemyPlayer enemyPlayer = MonoBehaviourSingleton<GamePool>.Instance.GetEnemyPlayer();
            // Sets the container's position before Init; Init then places the opponent's roles by
            // absolute positions.
            enemyPlayer.CacheTransform.position = CacheTransform.position;
            enemyPlayer.Init(MonoBehaviourSingleton<PkManager>.Instance.GetEnemyPlayerData());
            return enemyPlayer;
        }
    }
}
