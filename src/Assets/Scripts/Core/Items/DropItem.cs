/*
 * Runs a dropped item on the ground: after Reset it waits StayTime seconds, then moves toward the
 * main player each frame and is collected once within CollectDistance. Collecting releases the
 * BaseItem via TryRecycle, plays the player's collect effect and hands the transform back to
 * DropManager. _isCollected is the only gate on Update, so an item that has not been Reset, or was
 * already collected, stays idle.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Core.Items
{
    /// <summary>
    /// 掉在地上的物品：落地停留片刻后飞向主角，被拾取后回收到掉落池
    /// </summary>
    public class DropItem : CacheTransformMonoBehaviour
    {
        [Header("落地停留时间")] public float StayTime = 0.8f;
        [Header("飞向主角的速度")] public float FlySpeed = 12f;
        [Header("拾取距离")] public float CollectDistance = 0.5f;

        private BaseItem _item;
        private float _stayTime;
        /// <summary>
        /// Starts true so a pooled instance does nothing until Reset assigns an item and clears the
        /// flag.
        /// </summary>
        private bool _isCollected = true;

        public BaseItem Item
        {
            get { return _item; }
        }

        public void Reset(BaseItem item)
        {
            _item = item;
            // The countdown restarts from the current StayTime on every reuse.
            _stayTime = StayTime;
            _isCollected = false;
        }

        private void Update()
        {
            if (_isCollected)
            {
                return;
            }
            if (_stayTime > 0)
            {
                _stayTime -= Time.deltaTime;
                return;
            }
            Vector3 target = MonoBehaviourSingleton<PlayerController>.Instance.GetMainPlayerPos();
            // MoveTowards moves at most FlySpeed * deltaTime per frame without overshooting; at 12
            // and 60 fps that is 0.2 units a frame.
            CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, target, FlySpeed * Time.deltaTime);
            if (Vector3.Distance(CacheTransform.position, target) < CollectDistance)
            {
                Collect();
            }
        }

        private void Collect()
        {
            // The flag is set first, so later Update calls return at once while the object waits
            // in the pool.
            _isCollected = true;
            if (_item != null)
            {
                _item.TryRecycle();
                _item = null;
            }
            MonoBehaviourSingleton<PlayerController>.Instance.ShowCollectParticle();
            MonoBehaviourSingleton<DropManager>.Instance.RecycleDropItem(CacheTransform);
        }
    }
}
