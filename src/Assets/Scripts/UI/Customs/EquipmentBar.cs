/*
 * Shows one equipment entry in an equipment-change list. Init fills a pooled item icon, the name,
 * grade and attribute texts, and switches between two object sets depending on whether the piece
 * is already equipped. For an unequipped piece, an arrow turns green and rotates when the piece is
 * better. Equip plays a click and hands the stored equipment to the parent UIChangeEquipForm found
 * in Awake. RecycleItemIcon returns the icon to the pool.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    public class EquipmentBar : MonoBehaviour
    {
        [SerializeField]
        protected Transform EquipIconParent;

        private DisplayRewardItemIcon _equipmentIcon;
        public Image ArrowImage;

        public GameObject[] EquipGameObjects;
        public GameObject[] EquipedGameObjects;

        public Text EquipNameText;
        public Text EquipGradeText;
        public Text MainAttributeText;
        public Text DeputyAttributeText;

        private Equipment _equipment;
        private UIChangeEquipForm _changeEquipForm;

        private void Awake()
        {
            _changeEquipForm = GetComponentInParent<UIChangeEquipForm>();
        }

        /// <summary>
        /// The icon is fetched from the pool only on the first call and is reused by later Init
        /// calls until RecycleItemIcon releases it. The TipControl flag is set on every call.
        /// </summary>
        public void Init(Equipment equipment, bool isEquiped = false, bool isBetter = false)
        {
            TipControl.ISEQUIPCHANGE = true;

            _equipment = equipment;

            if (_equipmentIcon == null)
            {
                _equipmentIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(EquipIconParent);
            }

            _equipmentIcon.Init(_equipment, ItemIconOption.ShowNameEnableTouch, ShowType.Display);

            for (var i = 0; i < EquipGameObjects.Length; i++)
            {
                EquipGameObjects[i].SetActive(!isEquiped);
            }

            for (var i = 0; i < EquipedGameObjects.Length; i++)
            {
                EquipedGameObjects[i].SetActive(isEquiped);
            }

            // Arrow color and rotation are updated only for unequipped pieces. The equipped layout
            // keeps whatever an earlier Init left on the arrow.
            if (!isEquiped)
            {
                ArrowImage.color = isBetter ? Color.green : Color.white;
                ArrowImage.transform.localEulerAngles = isBetter ? GameConst.Vector3Forward*180f : GameConst.Vector3Zero;
            }

            EquipNameText.text = equipment.ItemName;
            EquipGradeText.text = equipment.GetEquipGradeOnForm().ToString();
            MainAttributeText.text = equipment.GetMainAttribute();
            DeputyAttributeText.text = equipment.GetDeputyAttribute();
        }

        public void Equip()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
            // Relies on Awake having found a UIChangeEquipForm among the parents, and passes
            // whatever equipment the last Init stored.
            _changeEquipForm.ChangeEquip(_equipment);
        }

        public void RecycleItemIcon()
        {
            // Clearing the reference after recycling turns a second call into a no-op and makes
            // the next Init fetch a fresh icon.
            if (_equipmentIcon)
            {
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_equipmentIcon);
                _equipmentIcon = null;
            }
        }
    }
}
