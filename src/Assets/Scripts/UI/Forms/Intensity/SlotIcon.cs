/*
 * Shows one equipment slot in the intensity form: the equipped item's icon and quality frame or an
 * empty-slot sprite, a tab-dependent level text, and a red dot. Awake caches the parent form and
 * the two text GameObjects, so it must run before Init or Refresh. Init stores the slot and calls
 * Refresh(tab), which sets the visible text and red-dot rule and then calls the parameterless
 * Refresh to write the text. Clicking reports this icon to the form as the chosen slot.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Intensity
{
    public class SlotIcon : CacheTransformMonoBehaviour, IPointerClickHandler
    {
        public AsynchronousImage Icon;
        public Image Quality;
        public Text UpText;
        public Text DownText;
        public GameObject RedDotGameObject;
        /// <summary>
        /// Set by Init. Both Refresh methods and GetEquipmentSlot read it, so Init must come first.
        /// </summary>
        private EquipmentSlot _equipmentSlot;
        private UIIntensityForm _intensityForm;
        private IntensityTabs _currenTab;
        private GameObject _upTextGameObject;
        private GameObject _downTextGameObject;

        /// <summary>
        /// Pooled quality particle while one is shown, null otherwise; HideParticle returns it to
        /// ParticleManager.
        /// </summary>
        private Transform _particleTransform;

        protected override void Awake()
        {
            base.Awake();
            _intensityForm = GetComponentInParent<UIIntensityForm>();
            _upTextGameObject = UpText.gameObject;
            _downTextGameObject = DownText.gameObject;
        }

        /// <summary>
        /// HideParticle runs first, so any particle from an earlier Init is recycled. A new one is
        /// requested on each call with showParticle set for an item whose Quality value is at least
        /// 5. It is parented to this transform, given the item's quality and the form canvas's
        /// sorting layer so it renders within the form, and has its scale reset to one.
        /// </summary>
        public void Init(EquipmentSlot slot, IntensityTabs tab, bool showParticle = false)
        {
            _equipmentSlot = slot;
            HideParticle();
            if (_equipmentSlot.HasEquipment())
            {
                Quality.gameObject.SetActive(true);
                Icon.SetImage(slot.EquipedEquipment.ItemIconId, 0);
                Quality.sprite = slot.EquipedEquipment.GetQualitySprite();
                if (showParticle && (int)slot.EquipedEquipment.Quality >= 5)
                {
                    if (_particleTransform == null)
                    {
                        _particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EquipQulityEffect, CacheTransform.position, CacheTransform);
                        var qualityEffect = _particleTransform.GetComponent<EquipQualityEffect>();
                        qualityEffect.ResetQuality(slot.EquipedEquipment.Quality);
                        qualityEffect.SetLayer(_intensityForm.FormCanvas.sortingLayerID);
                    }
                    _particleTransform.localScale = GameConst.Vector3One;
                }               
            }
            else
            {
                Icon.SetImage(MonoBehaviourSingleton<SpriteManager>.Instance.GetSlotSprite(slot.Type));
                Quality.gameObject.SetActive(false);
            }

            Refresh(tab);
        }

        /// <summary>
        /// The Star tab uses UpText, while Intensity and Stone use DownText. The red dot follows
        /// CanIntensityStar, CanIntensity or CanIntensityStone to match, and SetActive is called
        /// only on a change. Any other tab value still gets stored but leaves the texts and dot as
        /// they were.
        /// </summary>
        public void Refresh(IntensityTabs tab)
        {
            _currenTab = tab;

            switch (tab)
            {
                case IntensityTabs.Intensity:
                    if (_upTextGameObject.activeSelf)
                    {
                        _upTextGameObject.SetActive(false);
                    }
                    if (!_downTextGameObject.activeSelf)
                    {
                        _downTextGameObject.SetActive(true);
                    }
                    RedDotGameObject.SetActive(_equipmentSlot.CanIntensity());
                    break;
                case IntensityTabs.Star:
                    if (!_upTextGameObject.activeSelf)
                    {
                        _upTextGameObject.SetActive(true);
                    }
                    if (_downTextGameObject.activeSelf)
                    {
                        _downTextGameObject.SetActive(false);
                    }
                    RedDotGameObject.SetActive(_equipmentSlot.CanIntensityStar());
                    break;
                case IntensityTabs.Stone:
                    if (_upTextGameObject.activeSelf)
                    {
                        _upTextGameObject.SetActive(false);
                    }
                    if (!_downTextGameObject.activeSelf)
                    {
                        _downTextGameObject.SetActive(true);
                    }
                    RedDotGameObject.SetActive(_equipmentSlot.CanIntensityStone());
                    break;
            }
            Refresh();
        }

        /// <summary>
        /// Rewrites only the text for the stored tab, so it can update numbers after an upgrade
        /// without touching visibility or the red dot.
        /// </summary>
        public void Refresh()
        {
            switch (_currenTab)
            {
                case IntensityTabs.Intensity:
                    DownText.text = _equipmentSlot.GetSlotIntensityString();
                    break;
                case IntensityTabs.Star:
                    UpText.text = _equipmentSlot.GetSlotStarString();
                    break;
                case IntensityTabs.Stone:
                    DownText.text = _equipmentSlot.GetSlotStoneString();
                    break;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _intensityForm.SetChooseSlot(this);
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
        }

        public EquipmentSlot GetEquipmentSlot()
        {
            return _equipmentSlot;
        }

        /// <summary>
        /// Does nothing when no particle is held; otherwise recycles it and clears the field.
        /// </summary>
        public void HideParticle()
        {
            if (_particleTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_particleTransform);
                _particleTransform = null;
            }
        }
    }
}
