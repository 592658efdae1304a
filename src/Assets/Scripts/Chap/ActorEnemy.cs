/*
 * Drives an existing enemy model as a scripted actor. Init takes the model's animation controller
 * and CustomMovement and removes its BaseEnemy component. StartMove then walks the model toward a
 * point while the CheckDis coroutine polls the distance every frame, and Stop halts animation and
 * movement and fires the caller's callback. Init must run before any other method, because every
 * method uses the two components it caches.
 */
using System;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Chap
{
    public class ActorEnemy : MonoBehaviour
    {
        private EnemyAnimationController _enemyAnimationController;
        private CustomMovement _playerMovement;

        private Vector3 EndPos;
        private Action OnMoveStop;
        private float _dis;

        public void Init(BaseEnemy enemy)
        {
            _enemyAnimationController = enemy.GetComponent<EnemyAnimationController>();
            _playerMovement = enemy.GetComponent<CustomMovement>();
            _playerMovement.SetMoveSpeed(3);
            // Destroying the BaseEnemy component, not its GameObject, leaves the model and its
            // movement in place while removing the enemy component from it.
            Destroy(enemy);
        }

        public void StartMove(Vector3 pos, float dis , Action onStop)
        {
            OnMoveStop = onStop;
            // The arrival threshold never goes below 0.5: a dis of 0.2 becomes 0.5, while 1.5
            // stays 1.5.
            _dis = dis < 0.5f ? 0.5f : dis;
            EndPos = pos;
            _enemyAnimationController.SetState(DarkAnimationState.Run);
            _playerMovement.StartMove(pos);
            StartCoroutine(CheckDis());
        }

        IEnumerator CheckDis()
        {
            while (Vector3.Distance(_playerMovement.CacheTransform.position, EndPos) > _dis)
            {
                yield return null;
            }

            // One more frame passes after the threshold is reached before Stop runs.
            yield return null;
            Stop();
        }

        private void Stop()
        {
            _enemyAnimationController.Stop();
            _playerMovement.StopMove();
            if (OnMoveStop != null)
            {
                OnMoveStop();
                // The callback is cleared after the call, so a later Stop with no new StartMove
                // does not fire it again.
                OnMoveStop = null;
            }
        }

        public void PlayAnim(DarkAnimationState darkAnimationState)
        {
            _enemyAnimationController.SetState(DarkAnimationState.Attack);
        }

        public Vector3 GetPos()
        {
            return _playerMovement.CacheTransform.position;
        }

        public void SetPos(Vector3 vector3 )
        {
            _playerMovement.CacheTransform.position = vector3;
        }

        public void StopAnim()
        {
            _enemyAnimationController.Stop();
        }

        public void LookAt(Vector3 focusPoint)
        {
            _playerMovement.LookAtTarget(focusPoint);
        }

        public void DestoryModel()
        {
            // Destroys the whole GameObject that carries the movement component, not just this
            // actor script.
            Destroy(_playerMovement.gameObject);
        }




    }
}
