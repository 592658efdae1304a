/*
 * A clickable cell for one stone on an equipment slot, inside a parent intensity form that Awake
 * finds once. Init shows the equipped item's icon and quality frame, or a slot-type placeholder,
 * and can attach a pooled quality particle for Orange or higher. Refresh instead shows the stone
 * sprite and lock or add markers, depending on whether the stone is active or can be activated.
 * Awake must run before Refresh, and Init or Refresh before any click or query, since those read
 * fields left null until then.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class SlotStoneItem : CacheTransformMonoBehaviour,IPointerClickHandler
    {
        public AsynchronousImage Icon;
        public Image Quality;
        private EquipmentSlot _equipmentSlot;
        private UIIntensityForm _intensityForm;
        private Transform _particleTransform;
        public Image LockImg;
        private Transform _lockTrans;
        private Transform _activeTrans;
        public int StoneId;

        protected override void Awake()
        {
            base.Awake();
            // Cached once; selection calls and the particle's sorting layer both go through this
            // form.
            _intensityForm = GetComponentInParent<UIIntensityForm>();
            // LockImg needs children named "Lock" and "Add"; if either is missing, Find returns
            // null and this line throws.
            _lockTrans = LockImg.transform.Find("Lock").transform;
            _activeTrans = LockImg.transform.Find("Add").transform;
        }

        public void Init(EquipmentSlot slot,int stoneId,bool showParticle = false)
        {
            _equipmentSlot = slot;
            StoneId = stoneId;
            // Returns any particle from an earlier Init to the pool, so a reused cell never keeps
            // an old effect.
            HideParticle();
            if (_equipmentSlot.HasEquipment())
            {
                Quality.gameObject.SetActive(true);
                Icon.SetImage(slot.EquipedEquipment.ItemIconId);
                Quality.sprite = slot.EquipedEquipment.GetQualitySprite();
                if (showParticle && slot.EquipedEquipment.Quality >= EquipQuality.Orange)
                {
                    // HideParticle above has just cleared this field, so a new particle is
                    // requested on every qualifying Init.
                    if (_particleTransform == null)
                    {
                        _particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EquipQulityEffect, CacheTransform.position, CacheTransform);
                        var effect = _particleTransform.GetComponent<EquipQualityEffect>();
                        effect.ResetQuality(slot.EquipedEquipment.Quality);
                        // Matching the form canvas's sorting layer keeps the effect drawn with the
                        // form rather than behind it.
                        effect.SetLayer(_intensityForm.FormCanvas.sortingLayerID);
                    }
                    _particleTransform.localScale = GameConst.Vector3One;
                }
            }
            else
            {
                // An empty slot shows a placeholder for its slot type and hides the quality frame.
                Icon.SetImage(MonoBehaviourSingleton<SpriteManager>.Instance.GetSlotSprite(slot.Type));
                Quality.gameObject.SetActive(false);
            }
        }


        public void Refresh(EquipmentSlot slot, int stoneId)
        {
            _equipmentSlot = slot;
            StoneId = stoneId;
            var isActive = slot.IsStoneActive(stoneId);
            Icon.sprite = slot.GetStoneSprite(stoneId);
            // The lock overlay appears only for stones that are not yet active.
            LockImg.gameObject.SetActive(!isActive);
            RefreshActive(isActive);
        }

        private void RefreshActive(bool isActive)
        {
            if (isActive)
            {
                _lockTrans.gameObject.SetActive(false);
                _activeTrans.gameObject.SetActive(false);
            }
            else
            {
                // For an inactive stone exactly one marker shows: the lock when it cannot be
                // activated, the add marker when it can.
                _lockTrans.gameObject.SetActive(!_equipmentSlot.CanActiveStone(StoneId));
                _activeTrans.gameObject.SetActive(_equipmentSlot.CanActiveStone(StoneId));
            }
        }
        

        public void SetNormalChoose()
        {
            _intensityForm.SetChooseStone(this);
        }

        public bool StoneActive() {
            return _equipmentSlot.CanActiveStone(StoneId);
        }

        public void SetStoneChoose(bool showChoose)
        {
            // The quality frame serves as the selection highlight and shows only for stones that
            // can be activated.
            Quality.gameObject.SetActive(_equipmentSlot.CanActiveStone(StoneId) && showChoose);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only a stone that can be activated becomes the chosen stone; any other stone shows a
            // tip and changes nothing.
            if (_equipmentSlot.CanActiveStone(StoneId))
            {
                _intensityForm.SetChooseStone(this);
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One("尚未解锁", true);
            }
        }

        public EquipmentSlot GetEquipmentSlot()
        {
            return _equipmentSlot;
        }

        public void HideParticle()
        {
            if (_particleTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_particleTransform);
                // Clearing the field stops a later call from recycling the same transform twice.
                _particleTransform = null;
            }
        }
    }
}
