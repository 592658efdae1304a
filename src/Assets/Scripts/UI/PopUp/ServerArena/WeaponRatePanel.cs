/*
 * Holds the inspector references for the weapon upgrade and protection items. Its only behavior is
 * the selection index, whose setter decides which upgrade flag is shown.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.PopUp.Arena;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class WeaponRatePanel : MonoBehaviour
    {
        #region Inspector Field

        [SerializeField] private PureItemIcon[] _weaponUpLvItems;

        [SerializeField] private Text[] _weaponUpLvItemNums;

        [SerializeField] private PureItemIcon _weaponProtectItem;

        [SerializeField] private Text _weaponProtectItemNum;

        [SerializeField] private GameObject[] _weaponUpLvFlags;
        [SerializeField] private GameObject _weaponProtectFlag;

        #endregion



        private ArenaPowerPanel _parentForm;
        private bool[] itemEnoughs = new bool[3];

        /// <summary>
        /// -1 marks no selection. The field starts there without running the setter, so the flags
        /// keep their inspector state until the property is first set.
        /// </summary>
        private int currentItemIndex = -1;

        public int CurrentItemIndex {
            get { return currentItemIndex; }

            // Exactly one flag is active when the value is a valid index into _weaponUpLvFlags;
            // any other value, such as -1, turns them all off.
            set {
                currentItemIndex = value;
                for (int i = 0; i < _weaponUpLvFlags.Length; i++) {
                    _weaponUpLvFlags[i].SetActive(currentItemIndex == i);
                }
            }
        }

        public void Init() {
        }
    }
}
