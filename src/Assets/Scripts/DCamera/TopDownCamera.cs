/*
 * Follows a target with an orthographic camera. Each fixed step it eases its position toward the
 * target plus one of three serialized offsets, and a coroutine eases the orthographic size toward
 * a normal or world-boss value. Target must be set before the first FixedUpdate. Until one of the
 * offset methods runs, the offset is zero, so the camera heads straight at the target.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.DCamera
{
    public class TopDownCamera : CacheTransformMonoBehaviour
    {
        private Camera _camera;
        public Transform Target;
        private Vector3 _offset;
        [SerializeField] private Vector3 _normalOffset;
        [SerializeField] private Vector3 _bossOffset;
        [SerializeField] private Vector3 _worldBossOffset;
        public float Smoothing = 5f;
        [SerializeField] private float _normalSize = 4.5f;
        [SerializeField] private float _worldBossSize = 6.0f;

        protected override void Awake()
        {
            base.Awake();
            _camera = GetComponent<Camera>();
        }

        public void SetTarget(Transform target)
        {
            Target = target;
        }

        private void FixedUpdate()
        {
            var posTo = Target.position + _offset;
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. With Smoothing 5 and a
            // 0.02 s step, the camera covers 10% of the remaining gap each step, so it trails a
            // moving target.
            CacheTransform.position = Vector3.Lerp(CacheTransform.position, posTo, Smoothing * Time.deltaTime);
        }

        public void ChangeNormalOffset()
        {
            _offset = _normalOffset;
        }

        public void ChangeDowmOffset()
        {
            _offset = _bossOffset;
        }

        public void ChangeWorldBossOffset()
        {
            _offset = _worldBossOffset;
        }

        public void ChangeNormalSize()
        {
            // Stopping all coroutines first means two size changes never run at once and pull the
            // size in opposite directions.
            StopAllCoroutines();
            StartCoroutine(ChangeCameraSize(_normalSize));
        }

        private System.Collections.IEnumerator ChangeCameraSize(float targetSize)
        {
            // Stops within 0.1 of the target rather than at it, because the Lerp only ever closes
            // a fraction of the gap; e.g. 4.5 toward 6.0 at 3 × 0.02 moves to 4.59 first.
            while (Mathf.Abs(targetSize - _camera.orthographicSize) > 0.1f)
            {
                _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetSize, 3f * Time.deltaTime);
                yield return null;
            }
        }

        public void ChangeWorldBossSize()
        {
            StopAllCoroutines();
            StartCoroutine(ChangeCameraSize(_worldBossSize));
        }
    }
}
