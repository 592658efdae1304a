/*
 * Drives a CharacterController forward along the object's facing on every physics step while a
 * move flag is set. StartMove turns toward a point and raises the flag, and StopMove lowers it.
 * Effective speed is the base speed times a rate, and it is recomputed whenever either value
 * changes. MoveTowards offers a one-off move in a local direction that does not depend on the
 * flag.
 */
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Move
{
    /// <summary>
    /// 角色控制器
    /// </summary>
    [RequireComponent(typeof (CharacterController))]
    public class CustomMovement : CacheTransformMonoBehaviour
    {
        CharacterController _controller;
        private bool _isMove;
        private Vector3 _movedir;
        private float _moveSpeed;
        private Vector3 _tartgetPos;
        /// <summary>
        /// Multiplier on the base speed. Awake sets it to 1, so speed equals the base speed until
        /// SetSpeedRate is called.
        /// </summary>
        private float _slowRate;
        private float _baseMoveSpeed;

        protected override void Awake()
        {
            base.Awake();
            _controller = GetComponent<CharacterController>();
            _isMove = false;
            _slowRate = 1.0f;
        }

        /// <summary>
        /// 设置移动速度
        /// </summary>
        /// <param name="speed"></param>
        public void SetMoveSpeed(float speed)
        {
            _baseMoveSpeed = speed;
            // For example, a base speed of 4 with a rate of 0.5 gives 2 units per second.
            _moveSpeed = _baseMoveSpeed * _slowRate;
        }

        /// <summary>
        /// 开始移动
        /// </summary>
        /// <param name="pos"></param>
        public void StartMove(Vector3 pos)
        {
            LookAtTarget(pos);
            _isMove = true;
        }
        
        /// <summary>
        /// 停止移动
        /// </summary>
        public void StopMove()
        {
            _isMove = false;
        }

        /// <summary>
        /// 通过角色控制器移动
        /// </summary>
        public void FixedUpdate()
        {
            // A disabled controller pauses movement without clearing the flag, so motion resumes
            // once it is enabled again.
            if (_isMove && _controller.enabled)
            {
                DoMove();
            }
        }

        /// <summary>
        /// 执行移动
        /// </summary>
        private void DoMove()
        {
            _movedir = GameConst.Vector3Zero;
            // Forward is scaled by speed and turned into world space. For example, speed 5 facing
            // +z gives (0, 0, 5).
            _movedir = CacheTransform.TransformDirection(Vector3.forward * _moveSpeed);
            // The downward pull is 20 times deltaTime and is scaled by deltaTime again in Move.
            // With a deltaTime of 0.02 the vector (0, -0.4, 5) becomes a step of (0, -0.008, 0.1).
            // Inside FixedUpdate, Time.deltaTime returns the fixed step.
            _movedir.y -= 20.0f*Time.deltaTime;
            _controller.Move(_movedir * Time.deltaTime);
            CacheTransform.SetY(0.01f);
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="direction"></param>
        public void MoveTowards(Vector3 direction)
        {
            // The direction is given in local space and scaled by the current speed. Unlike
            // DoMove, no downward component is added.
            direction = CacheTransform.TransformDirection(direction * _moveSpeed);
            _controller.Move(direction * Time.deltaTime);
            CacheTransform.SetY(0.01f);
        }

        /// <summary>
        /// 看向目标
        /// </summary>
        /// <param name="targetPos"></param>
        public void LookAtTarget(Vector3 targetPos)
        {
            _tartgetPos.x = targetPos.x;
            // Replacing the target's height with our own keeps LookAt horizontal, so the object
            // turns without pitching up or down.
            _tartgetPos.y = CacheTransform.position.y;
            _tartgetPos.z = targetPos.z;
            CacheTransform.LookAt(_tartgetPos);
        }

        /// <summary>
        /// 设置移動速度比率
        /// </summary>
        /// <param name="slowRate"></param>
        public void SetSpeedRate(float slowRate)
        {
            this._slowRate = slowRate;
            this._moveSpeed = this._baseMoveSpeed * this._slowRate;
        }
    }
}
