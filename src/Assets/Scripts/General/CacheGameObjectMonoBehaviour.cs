/*
 * Caches the component's gameObject so later reads return the stored reference. The getter fills
 * the cache lazily, so it still works when a subclass's Awake skips the base call.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// 缓存GameObject的MonoBehaviour
    /// </summary>
    public class CacheGameObjectMonoBehaviour : MonoBehaviour
    {
        private GameObject _gameObject;

        public GameObject CacheGameObject
        {
            get { return _gameObject ?? (_gameObject = gameObject); }
        }

        protected virtual void Awake()
        {
            if (_gameObject == null)
            {
                _gameObject = gameObject;
            }
        }
    }
}
