/*
 * Base classes that cache a component's Transform so repeated access avoids the transform
 * property. Both fill the cache lazily in the getter and eagerly in Awake, so CacheTransform works
 * before Awake and when a subclass skips base.Awake.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    public class CacheMonoBehaviour : CacheGameObjectMonoBehaviour
    {
        private Transform _transform;

        public Transform CacheTransform
        {
            get { return _transform ?? (_transform = transform); }
        }

        protected override void Awake()
        {
            base.Awake();
            if (_transform == null)
            {
                _transform = transform;
            }
        }
    }

    public class CacheTransformMonoBehaviour : MonoBehaviour
    {
        private Transform _transform;

        public Transform CacheTransform
        {
            get { return _transform ?? (_transform = transform); }
        }

        protected virtual void Awake()
        {
            if (_transform == null)
            {
                _transform = transform;
            }
        }
    }
}
