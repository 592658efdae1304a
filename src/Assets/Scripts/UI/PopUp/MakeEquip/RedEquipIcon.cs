/*
 * Shows a target equipment as a red-quality icon with name, level and a quality particle. The
 * particle is spawned on the first Init and reused by later Init calls. Recycle returns it to the
 * ParticleManager pool, and the next Init then spawns a new one.
 */
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.MakeEquip
{
    /// <summary>
    /// 红装图标（制作/强化红装时显示目标装备），带红装品质特效
    /// </summary>
    public class RedEquipIcon : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _icon;

        [SerializeField]
        private Image _quality;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _levelText;

        private Transform _particleTransform;

        public void Init(int iconId, string itemName, string levelText, UIMakeEquipmentForm form)
        {
            _icon.SetImage(iconId, 0);
            _quality.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetQualitySprite(ItemQuality.Red);
            _nameText.text = itemName;
            _levelText.text = levelText;

            if (_particleTransform == null)
            {
                // A particle is spawned only when none is held, so repeated Init calls reset the
                // same effect instead of stacking new ones.
                _particleTransform = MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EquipQulityEffect, _icon.transform.position, _icon.transform);
                // The particle is a child of the icon, so its local scale is set to one to match
                // it.
                _particleTransform.localScale = GameConst.Vector3One;
            }
            EquipQualityEffect effect = _particleTransform.GetComponent<EquipQualityEffect>();
            effect.ResetQuality(ItemQuality.Red);
            // Putting the effect on the form canvas's sorting layer keeps it drawn with this form.
            effect.SetLayer(form.FormCanvas.sortingLayerID);
        }

        /// <summary>
        /// 回收品质特效
        /// </summary>
        public void Recycle()
        {
            if (_particleTransform != null)
            {
                MonoBehaviourSingleton<ParticleManager>.Instance.RecycleParticle(_particleTransform);
                // Clearing the reference makes the next Init spawn a fresh particle instead of
                // using the one just returned.
                _particleTransform = null;
            }
        }
    }
}
