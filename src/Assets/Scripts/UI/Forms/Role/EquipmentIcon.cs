/*
 * Displays one equipment slot as a clickable icon. Init reads the slot's equipped item to fill the
 * icon, quality frame and level, star and intensity texts, and subscribes to the slot's change
 * event, so each equipment change re-runs Init through EquipChange and Refesh. For Artifact or
 * higher quality it takes a pooled particle from ParticleManager, holds it in _particleTransform
 * and returns it through HideParticle. A click opens slot info when something is equipped, and
 * otherwise opens the change-equipment form or shows a "no equipment" tip. Clear detaches the
 * change handler and must run before the slot is dropped.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.UI.Forms.Role;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Role
{
    public class EquipmentIcon : CacheTransformMonoBehaviour, IPointerClickHandler
    {
        public AsynchronousImage Icon;

        public Image Quality;

        [SerializeField]
        private Text _equipLevelText;

        [SerializeField]
        private Text _intensityText;

        [SerializeField]
        private Text _starText;

        [HideInInspector]
        public EquipmentSlot Slot;
        [HideInInspector]
        public bool ShowButton = true;

        [SerializeField]
        private bool _isPlayer = true;
        /// <summary>
        /// Pooled particle attached to this icon, or null when none is shown; it goes back to
        /// ParticleManager through HideParticle rather than being destroyed.
        /// </summary>
        private Transform _particleTransform;

        public GameObject RedDotGameObject;

        private Canvas _formCanvas;

        protected override void Awake()
        {
            base.Awake();
            // Cached so the quality effect can use the same sorting layer as the enclosing canvas;
            // Init needs this whenever it shows an Artifact particle.
            _formCanvas = GetComponentInParent<Canvas>();
        }

        public void Init(EquipmentSlot slot, bool showParticle = true)
        {
            ShowButton = true;
            // The handler is detached from the previous slot here only when the slot type differs;
            // the later remove-then-add pair keeps a single subscription on the new slot.
            if (Slot != null && Slot.Type != slot.Type)
            {
                Slot.OnEquipmentChange -= EquipChange;
            }
            Slot = slot;

            if (slot.HasEquipment())
            {
                _equipLevelText.gameObject.SetActive(true);
                _equipLevelText.text = slot.EquipedEquipment.GetLevelText();

                if (!Quality.isActiveAndEnabled)
                {
                    Quality.gameObject.SetActive(true);
                }

                Icon.SetImage(slot.EquipedEquipment.ItemIconId);
                Quality.sprite = slot.EquipedEquipment.GetQualitySprite();

                // The old particle is recycled first, so a lower-quality item ends up with none
                // and the branch below requests a fresh one set to the current item's quality.
                HideParticle();

                if (showParticle && slot.EquipedEquipment.Quality >= ItemQuality.Artifact)
                {
                    if (_particleTransform == null)
                    {
                        // The particle is placed at this icon's position and parented to its
                        // transform, so it moves with the icon.
                        _particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EquipQulityEffect, CacheTransform.position, CacheTransform);
                        EquipQualityEffect effect = _particleTransform.GetComponent<EquipQualityEffect>();
                        effect.ResetQuality(slot.EquipedEquipment.Quality);
                        effect.SetLayer(_formCanvas.sortingLayerID);
                    }
                    _particleTransform.localScale = GameConst.Vector3One;
                }
            }
            else
            {
                HideParticle();

                if (Quality.isActiveAndEnabled)
                {
                    Quality.gameObject.SetActive(false);
                }
                _equipLevelText.gameObject.SetActive(false);
                // An empty slot shows the placeholder sprite for its slot type from SpriteManager
                // instead of an item icon.
                Icon.SetImage(MonoBehaviourSingleton<SpriteManager>.Instance.GetSlotSprite(slot.Type));
            }

            // 只有强化之后，再添加对应图标和星级显示
            if (slot.StarLevel > 0)
            {
                _starText.gameObject.SetActive(true);
                _starText.text = Slot.GetSlotStarString();
            }
            else
            {
                _starText.gameObject.SetActive(false);
            }

            if (Slot.IntensityLevel > 0)
            {
                _intensityText.gameObject.SetActive(true);
                _intensityText.text = slot.GetSlotIntensityString();
            }
            else
            {
                _intensityText.gameObject.SetActive(false);
            }

            // Removing before adding leaves exactly one subscription even though Init runs again
            // on each equipment change through Refesh.
            Slot.OnEquipmentChange -= EquipChange;
            Slot.OnEquipmentChange += EquipChange;

            if (RedDotGameObject)
            {
                // The red dot is on whenever GetBestEquipInInventory finds a candidate for this
                // slot; RedDotGameObject is optional.
                RedDotGameObject.SetActive(Slot.GetBestEquipInInventory() != null);
            }
        }

        public void Clear()
        {
            // Without this the slot keeps calling EquipChange on an icon that no longer shows it.
            Slot.OnEquipmentChange -= EquipChange;
        }

        private void EquipChange(Equipment obj)
        {
            Refesh();
        }
        public void Refesh()
        {
            // Re-initialises with the current slot and the default showParticle of true.
            Init(Slot);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(Audio.SoundList.Click);
            if (Slot.HasEquipment())
            {
                // ShowButton goes to the info form; Init resets it to true each time it runs.
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISlotInfoForm, this, ShowButton);
            }
            else
            {
                // When _isPlayer is false, an empty slot never opens the change form and only
                // shows the tip.
                if (_isPlayer)
                {
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.HasEquipment(Slot.SlotOccupation, Slot.GetEquipmentType()))
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIChangeEquipForm, this);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNoEquip);
                    }
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNoEquip);
                }
            }
        }

        /// <summary>
        /// Equips the inventory's best candidate for this slot and does nothing when none exists.
        /// </summary>
        public void ChangeBestEquip()
        {
            Equipment equip = Slot.GetBestEquipInInventory();

            if (equip != null)
            {
                Slot.Equip(equip);
            }
        }

        public void HideParticle()
        {
            // Calling this with no particle held does nothing, and clearing the field lets Init
            // request a new one.
            if (_particleTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_particleTransform);
                _particleTransform = null;
            }
        }
    }
}
