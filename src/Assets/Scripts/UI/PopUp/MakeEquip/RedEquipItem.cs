/*
 * Slot entry on the left of the red-equipment making form. Init fills it from an EquipmentSlot. An
 * equipped item shows its quality frame, icon and level, plus a quality particle from red quality
 * up; an empty slot shows the sprite for its slot type. Every Init first recycles the particle
 * from the previous call, and a click passes this entry to the owning form through SelectEquip.
 */
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.MakeEquip
{
    /// <summary>
    /// 制作红装界面左侧的装备位，点击选中该装备位
    /// </summary>
    public class RedEquipItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private AsynchronousImage _icon;

        [SerializeField]
        private Image _quality;

        [SerializeField]
        private Text _levelText;

        private UIMakeEquipmentForm _form;

        private Transform _particleTransform;

        /// <summary>
        /// 装备位
        /// </summary>
        public EquipmentSlot Slot { get; private set; }

        public void Init(EquipmentSlot slot, UIMakeEquipmentForm form)
        {
            Slot = slot;
            _form = form;
            // Recycling before redrawing keeps at most one particle per entry when Init is called
            // again for a changed slot.
            Recycle();

            if (slot.HasEquipment())
            {
                Equipment equipment = slot.EquipedEquipment;
                _quality.gameObject.SetActive(true);
                _quality.sprite = equipment.GetQualitySprite();
                _icon.SetImage(equipment.ItemIconId, 0);
                _levelText.text = equipment.GetLevelText();
                // Only red or higher quality gets a particle; for lower qualities the reference
                // stays null after the recycle above.
                if (equipment.Quality >= ItemQuality.Red)
                {
                    _particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EquipQulityEffect, _icon.transform.position, _icon.transform);
                    _particleTransform.localScale = GameConst.Vector3One;
                    EquipQualityEffect effect = _particleTransform.GetComponent<EquipQualityEffect>();
                    effect.ResetQuality(equipment.Quality);
                    effect.SetLayer(form.FormCanvas.sortingLayerID);
                }
            }
            else
            {
                // With no equipment, the quality frame is hidden and the level text cleared, so
                // nothing from an earlier item stays visible.
                _quality.gameObject.SetActive(false);
                _icon.SetImage(MonoBehaviourSingleton<SpriteManager>.Instance.GetSlotSprite(slot.Type));
                _levelText.text = string.Empty;
            }
        }

        /// <summary>
        /// 回收品质特效
        /// </summary>
        public void Recycle()
        {
            if (_particleTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_particleTransform);
                _particleTransform = null;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Slot is null until Init has run, so clicks before that are ignored.
            if (Slot != null)
            {
                _form.SelectEquip(this);
            }
        }
    }
}
