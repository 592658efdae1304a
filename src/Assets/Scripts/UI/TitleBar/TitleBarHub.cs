/*
 * Turns its transform each frame to face the same way as the main camera, and can rescale itself
 * to keep a fixed size relative to its parent.
 */
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.TitleBar
{
    public class TitleBarHub : CacheTransformMonoBehaviour
    {
        private Transform _camTrans;
        [SerializeField]
        private float _scale = .004f;

        public void ResetSize()
        {
            // Dividing by the parent's x scale keeps the combined scale at _scale, so a parent
            // scale of 2 gives a local scale of 0.002. Update is then called to re-face the camera
            // at once.
            transform.localScale = _scale / transform.parent.localScale.x * GameConst.Vector3One;
            Update();
        }

        protected override void Awake()
        {
            base.Awake();
            // The main camera's transform is cached here, so a main camera must exist when Awake
            // runs.
            _camTrans = Camera.main.transform;
        }

        private void Start()
        {
            Update();
        }

        public void Update()
        {
            // Looks along the camera's forward direction using the camera's up vector, so the bar
            // stays parallel to the view rather than pointing at the camera position.
            CacheTransform.LookAt(CacheTransform.position + (_camTrans.rotation * GameConst.Vector3Forward), _camTrans.rotation * GameConst.Vector3Up);
        }
    }
}
