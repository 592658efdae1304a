/*
 * Gives the rest of the game one place to reach five PathologicalGames spawn pools: title bars,
 * particles, drop items, audio and item icons. Awake looks each pool up once by name in
 * PoolManager and caches it, so the named pools must already be registered when this singleton
 * wakes. Callers spawn from the pool that a getter returns and hand the instance back to the
 * matching recycle method. Item icons differ: they are spawned, parented and reset here, and the
 * caller gets a component back rather than the pool.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using PathologicalGames;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 对象池处理
    /// </summary>
    public class PoolHandler : MonoBehaviourSingleton<PoolHandler>
    {
        /// <summary>
        /// 血条池
        /// </summary>
        private SpawnPool _titleBarPool;
        /// <summary>
        /// 特效池
        /// </summary>
        private SpawnPool _particlePool;
        /// <summary>
        /// 掉落物品池
        /// </summary>
        private SpawnPool _dropItemPool;
        /// <summary>
        /// 音频池
        /// </summary>
        private SpawnPool _audioPool;
        /// <summary>
        /// 物品icon池
        /// </summary>
        private SpawnPool _itemIconPool;

        protected override void Awake()
        {
            base.Awake();

            // These strings must match the pool names set up in the scene.
            _titleBarPool = PoolManager.Pools["TitleBar"];
            _particlePool = PoolManager.Pools["Particle"];
            _dropItemPool = PoolManager.Pools["DropItem"];
            _audioPool = PoolManager.Pools["Audio"];
            _itemIconPool = PoolManager.Pools["ItemIcon"];
        }

        #region Method

        #region Title Bar

        /// <summary>
        /// 获取血条池
        /// </summary>
        /// <returns></returns>
        public SpawnPool GetTitleBarPool()
        {
            return _titleBarPool;
        }

        /// <summary>
        /// 回收血条
        /// </summary>
        /// <param name="trans"></param>
        public void RecycleTitleBar(Transform trans)
        {
            // Passes the pool's group transform as the parent, so the despawned bar goes back
            // under the pool instead of staying inside the UI that held it.
            _titleBarPool.Despawn(trans, _titleBarPool.group);
        }

        #endregion

        #region Partice

        /// <summary>
        /// 获取粒子池
        /// </summary>
        /// <returns></returns>
        public SpawnPool GetParticlePool()
        {
            return _particlePool;
        }

        /// <summary>
        /// 回收特效
        /// </summary>
        /// <param name="trans"></param>
        public void RecycleParticle(Transform trans)
        {
            // Same parent handling as the title bar recycle.
            _particlePool.Despawn(trans, _particlePool.group);
        }
        #endregion

        #region Drop Item

        public SpawnPool GetDropItemPool()
        {
            return _dropItemPool;
        }

        public void RecycleDropItem(Transform trans)
        {
            // Despawns without a parent argument, unlike the title bar, particle and icon
            // recycles.
            _dropItemPool.Despawn(trans);
        }

        #endregion

        #region Audio

        /// <summary>
        /// 获取音频池
        /// </summary>
        /// <returns></returns>
        public SpawnPool GetAudioPool()
        {
            return _audioPool;
        }

        public void RecycleAudio(Transform audioTransform)
        {
            _audioPool.Despawn(audioTransform);
        }

        #endregion

        #region ItemIcon

        public DisplayRewardItemIcon GetDisplayItemIcon(Transform parentTransform)
        {
            return GetItemIcon<DisplayRewardItemIcon>(parentTransform);
        }

        public T GetItemIcon<T>(Transform parentTransform)
        {
            // Spawns by the prefab name "ItemIcon", so that prefab must be registered in the item
            // icon pool.
            Transform itemIconTransform = _itemIconPool.Spawn("ItemIcon");
            // SetParent keeps the world pose by default, so the local position and scale are reset
            // next to GameConst.Vector3Zero and Vector3One.
            itemIconTransform.SetParent(parentTransform);
            itemIconTransform.localPosition = GameConst.Vector3Zero;
            itemIconTransform.localScale = GameConst.Vector3One;
            // Only the requested component is returned, so icons are later recycled through the
            // component, as RecycleItemIcon(DisplayRewardItemIcon) does through its
            // CacheTransform.
            return itemIconTransform.GetComponent<T>();
        }

        private void RecycleItemIcon(Transform itemIconTransform)
        {
            _itemIconPool.Despawn(itemIconTransform, _itemIconPool.group);
        }

        /// <summary>
        /// Public recycle path for icons obtained from GetDisplayItemIcon; a null icon is ignored.
        /// </summary>
        public void RecycleItemIcon(DisplayRewardItemIcon itemIcon)
        {
            if (itemIcon != null)
            {
                RecycleItemIcon(itemIcon.CacheTransform);
            }
        }

        #endregion

        #endregion
    }
}
