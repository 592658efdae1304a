/*
 * Builds and drives a player model for a cutscene. Init creates the model for an occupation
 * through PlayerFactory, places it at the serialized StartPos, caches its animation and movement
 * components and disables its BasePlayer component. SetPlayer then sets the model, weapon and
 * wing. StartMove runs the model toward a point while CheckDis polls the distance every frame, and
 * Stop halts it and fires the caller's callback. Init must come first, because every other method
 * uses what it caches.
 */
using System;
using Assets.Scripts.Core.Manager;
using UnityEngine;
using Assets.Scripts.General;
using System.Collections;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Move;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene
{
    public class ActorPlayer : MonoBehaviour
    {
        private BasePlayer _player;
        private PlayerAnimationController _playerAnimationController;
        private CustomMovement _playerMovement;
        [SerializeField] private Vector3 StartPos;
        private Vector3 EndPos;
        private Action OnMoveStop;
        private float _dis;

        public Vector3 GetPos()
        {
            return _player.GeTransform().position;
        }

        public Transform GetPlayerTransform()
        {
            return _player.GeTransform();
        }

        public void Init(Occupation occupation)
        {
            _player = PlayerFactory.CreatePlayer(occupation);
            _player.GeTransform().position = StartPos;
            _playerAnimationController = _player.GetComponent<PlayerAnimationController>();
            _playerMovement = _player.GetComponent<CustomMovement>();
            _player.enabled = false;
            _playerMovement.SetMoveSpeed(3);
        }

        public void SetPlayer(int modelId, int weaponId,int wingId)
        {
            _player.SetModel(modelId);
            _player.ChangeWeapon(weaponId);
            // A wing id of zero or less leaves the model without a wing change.
            if (wingId > 0)
            {
                _player.ChangeWing(wingId);
            }

        }

        public void StartMove(Vector3 pos, float dis, Action onStop)
        {
            OnMoveStop = onStop;
            // The arrival distance is used as given, with no minimum.
            _dis = dis;
            EndPos = pos;
            _playerAnimationController.SetState(DarkAnimationState.Run);
            _playerMovement.StartMove(pos);
            StartCoroutine(CheckDis());
        }

        IEnumerator CheckDis()
        {
            // The loop also ends once the movement's transform compares equal to null.
            while (_playerMovement.CacheTransform != null && Vector3.Distance(_playerMovement.CacheTransform.position, EndPos) > _dis)
            {
                yield return null;
            }

            // One extra frame passes before Stop runs.
            yield return null;
            Stop();
        }

        private void Stop()
        {
            StopAnim();
            _playerMovement.StopMove();
            if (OnMoveStop != null)
            {
                OnMoveStop();
                // The callback is cleared after the call, so a later Stop does not fire it again.
                OnMoveStop = null;
            }
        }

        public void PlayAnim(DarkAnimationState darkAnimationState,int param = 0)
        {
            _playerAnimationController.SetState(darkAnimationState,param);
        }

        public void StopAnim()
        {
            _playerAnimationController.Stop();
        }

        public void LookAt(Vector3 focusPoint)
        {
            _playerMovement.LookAtTarget(focusPoint);
        }

        public void SetPos(Vector3 vector3)
        {
            _playerMovement.CacheTransform.position = vector3;
        }

        public void DestoryModel()
        {
            Destroy(_playerMovement.gameObject);
        }
        
    }
}
