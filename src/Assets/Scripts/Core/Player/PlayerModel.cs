/*
 * Manages a pooled player character model and the weapon, shield and wing meshes mounted on its
 * joints. Each id-based setter returns any current item to GamePool, then asks ResourcesManager to
 * preload the new one; the load callback fetches the instance and passes it to the matching
 * Transform setter, which mounts it. Those callbacks drop their result unless OnStage has been
 * called since the last Recycle and the id still matches, so a model must be put on stage before
 * its gear appears. For a Crusader the weapon also supplies the animation controller used by the
 * three animation methods.
 */
using System;
using Assets.Scripts.General;
using Assets.Scripts.Core.Pools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Core.Player {
    public class PlayerModel : CacheMonoBehaviour {
        private int _modelId;
        public Transform WeaponJoint;
        public Transform SheildJoint;
        public Transform WingJoint;
        public Transform CollectItemJoint;
        public Transform CastingTransform;
        private Transform _weapontTransform;
        private Transform _sheildTransform;
        private Transform _wingTransform;
        private int _weaponId;
        private int _sheildId;
        private int _wingId;

        [HideInInspector]
        public Animator ModelAnimator;
        private Occupation _occupation;
        private PlayerAnimationController _flailAnimationController;
        /// <summary>
        /// Starts true, so load callbacks do nothing until OnStage clears it.
        /// </summary>
        private bool _isRecycled = true;
        private Transform _roleShowParticle;

        public int ModelId {
            get {
                return _modelId;
            }
        }

        protected override void Awake() {
            base.Awake();
            ModelAnimator = GetComponent<Animator>();
        }

        public void OnStage() {
            _isRecycled = false;
        }

        public void SetModelId(int modelId) {
            _modelId = modelId;
        }

        public void SetWeapon(Occupation occupation, int weaponId) {
            // Returns only when the id is zero or negative and already current; any positive id,
            // even the one already set, recycles and reloads.
            if(weaponId <= 0 && _weaponId == weaponId) {
                return;
            }
            if(_weapontTransform != null) {
                RecycleWeapon();
            }
            _occupation = occupation;

            _weaponId = weaponId;

            // A Crusader's shield uses the same id as its weapon, so both parts are requested
            // together.
            if(_occupation == Occupation.Crusader) {
                SetSheild(weaponId);
            }

            ResourcesManager.Instance.PreloadWeaponModel(weaponId, LoadWeaponBack);
        }

        public void SetSheild(int sheildId) {
            if(sheildId <= 0 && _sheildId == sheildId) {
                return;
            }
            if(_sheildTransform != null) {
                RecycleSheild();
            }
            _sheildId = sheildId;
            ResourcesManager.Instance.PreloadSheildModel(sheildId, LoadSheildBack);
        }

        /// <summary>
        /// Mounts an already loaded shield: removes the first existing child of the joint, parents
        /// the new one without keeping its world pose, and zeroes its local position and rotation.
        /// A null argument changes nothing.
        /// </summary>
        public void SetSheild(Transform sheildTransform) {
            if(sheildTransform != null) {
                if(SheildJoint.childCount > 0) {
                    Destroy(SheildJoint.GetChild(0).gameObject);
                }
                _sheildTransform = sheildTransform;
                _sheildTransform.SetParent(SheildJoint, false);
                _sheildTransform.localEulerAngles = _sheildTransform.localPosition = GameConst.Vector3Zero;
            }
        }

        public void SetWeapon(Transform weaponTransform) {
            if(weaponTransform != null) {
                if(WeaponJoint.childCount > 0) {
                    Destroy(WeaponJoint.GetChild(0).gameObject);
                }
                _weapontTransform = weaponTransform;
                _weapontTransform.SetParent(WeaponJoint, false);
                _weapontTransform.localEulerAngles = _weapontTransform.localPosition = GameConst.Vector3Zero;
                // Only a Crusader weapon is searched for its own controller, and its animator is
                // initialised before any state is sent to it.
                if(_occupation == Occupation.Crusader) {
                    _flailAnimationController = _weapontTransform.GetComponent<PlayerAnimationController>();
                    if(_flailAnimationController) {
                        _flailAnimationController.InitAnimator();
                    }
                }
            }
        }

        public void SetWing(int wingId) {
            if(wingId <= 0 && _wingId == wingId) {
                return;
            }
            if(_wingTransform != null) {
                RecycleWing();
            }
            _wingId = wingId;

            ResourcesManager.Instance.PreloadWingModel(wingId, LoadWingBack);
        }

        public void SetWing(Transform wingTransform) {
            if(wingTransform != null) {
                if(WingJoint.childCount > 0) {
                    Destroy(WingJoint.GetChild(0).gameObject);
                }
                _wingTransform = wingTransform;
                _wingTransform.SetParent(WingJoint, false);
                _wingTransform.localEulerAngles = _wingTransform.localPosition = GameConst.Vector3Zero;
            }
        }

        /// <summary>
        /// Runs when the preload finishes; if SetWeapon was called again with another id, or the
        /// model was recycled in the meantime, the result is stale and ignored.
        /// </summary>
        private void LoadWeaponBack(int weaponId) {
            if(_weaponId != weaponId || _isRecycled) {
                return;
            }
            SetWeapon(ResourcesManager.Instance.GetWeaponModel(_occupation, weaponId));
        }

        private void LoadSheildBack(int sheildId) {
            if(_sheildId != sheildId || _isRecycled) {
                return;
            }
            SetSheild(ResourcesManager.Instance.GetSheildModel(_occupation, sheildId));
        }

        private void LoadWingBack(int wingId) {
            if(_wingId != wingId || _isRecycled) {
                return;
            }
            SetWing(ResourcesManager.Instance.GetWingModel(wingId));
        }

        public void ShowRoleParticle(Occupation occupation) {
            // The asset path ends in the occupation's integer value, so each occupation needs its
            // own effect asset. The effect is kept so that Recycle can destroy it.
            Transform particle = ResourcesManager.Instance.LoadAsset<Transform>("Effects/RoleShow" + (int)occupation, false);
            particle.SetParent(CacheTransform, false);
            _roleShowParticle = particle;
        }

        public void Recycle() {
            //释放Model
            if(_modelId == 0) {
                Destroy(CacheGameObject);
                return;
            }
            // Guards against a second Recycle returning the same gear and model to the pool twice.
            if(_isRecycled) {
                return;
            }
            _isRecycled = true;
            RecycleWeapon();
            RecycleSheild();
            RecycleWing();
            if(_roleShowParticle != null) {
                Destroy(_roleShowParticle.gameObject);
                _roleShowParticle = null;
            }
            // The model goes back to the pool under its own id only after its gear and effect are
            // detached, so a reused model starts bare.
            GamePool.Instance.AddPlayerModel(_modelId, this);
        }

        private void RecycleWeapon() {
            //释放武器
            if(_weapontTransform) {
                // The item is pooled under the id it was loaded with, and that id is reset to 0. A
                // later zero-id request therefore hits the early return in the id-based setter.
                GamePool.Instance.AddWeaponModel(_weaponId, _weapontTransform);
                _weapontTransform = null;
                _weaponId = 0;
            };
        }
        private void RecycleSheild() {
            //释放盾牌
            if(_sheildTransform) {
                GamePool.Instance.AddSheildModel(_sheildId, _sheildTransform);
                _sheildTransform = null;
                _sheildId = 0;
            };
        }

        private void RecycleWing() {
            //释放翅膀
            if(_wingTransform) {
                GamePool.Instance.AddWingModel(_wingId, _wingTransform);
                _wingTransform = null;
                _wingId = 0;
            };
        }

        /// <summary>
        /// These three methods do nothing unless a Crusader weapon supplied a controller.
        /// </summary>
        public virtual void ResetAnimState() {
            if(_flailAnimationController) {
                _flailAnimationController.ResetAnimState();
            }
        }

        public virtual void SetAnimState(DarkAnimationState state, int param = 0) {
            if(_flailAnimationController) {
                _flailAnimationController.SetState(state, param);
            }
        }

        public virtual void StopAnim() {
            if(_flailAnimationController) {
                _flailAnimationController.Stop();
            }
        }
    }
}
