/*
 * Shakes the transform for a number of frames. Shake records the current position and refills a
 * countdown. Update then offsets the position each frame by a random point in a sphere of radius
 * ShakeIntensity, lowering the countdown by ShakeDecay until it runs out and the position is
 * restored. With the defaults of 1 and 0.1 this lasts about ten frames, and the radius stays the
 * same throughout.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.DCamera
{
    public class ScreenShake : CacheTransformMonoBehaviour
    {
        public float ShakeDecay = 0.1f;
        public float ShakeIntensity = 1f;
        private Vector3 _originPosition;
        private bool _isShake;
        private float _shakeIntensity = 1;

        private void Update()
        {
            if (_isShake)
            {
                if (_shakeIntensity > 0)
                {
                    CacheTransform.position = _originPosition + Random.insideUnitSphere * ShakeIntensity;
                    _shakeIntensity -= ShakeDecay;
                }
                else
                {
                    CacheTransform.position = _originPosition;
                    _isShake = false;
                }
            }
        }

        public void Shake()
        {
            _isShake = true;
            _originPosition = CacheTransform.position;
            _shakeIntensity = ShakeIntensity;
        }
    }
}
