/*
 * A panel for a special ring. It takes a PlayerSpecialRing in param[0] and an optional bool in
 * param[1] that says whether the ring is the player's own. It draws two pooled icons, one for the
 * ring and one for the upgrade material, and returns both to the pool on hide. For another
 * player's ring it shows only the current-level attributes. For the player's own ring, Refresh
 * picks one of three layouts: maximum level, active with current and next-level values and a
 * level-up button, or inactive with a next-level preview and an activate button. Activation and
 * level-up send the same server request through the role select bar but use different callbacks.
 */
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Forms;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.RedDotTip;

namespace Assets.Scripts.UI.PopUp
{
    public class UISpecialRingForm : BaseForm
    {
        [SerializeField]
        private GameObject _consumePanelGameObject;
        [SerializeField]
        private GameObject _consumeGameObject;
        [SerializeField]
        private GameObject _maxLevelGameObject;
        [SerializeField]
        private GameObject _arrowGameObject;
        [SerializeField]
        private GameObject _activeButtonGameObject;
        [SerializeField]
        private GameObject _activeRedDot;
        [SerializeField]
        private GameObject _levelUpButtonGameObject;
        [SerializeField]
        private GameObject _levelUpRedDot;
        [SerializeField]
        private Transform _nextLevelTransform;
        [SerializeField]
        private Text _attributeNameText;
        [SerializeField]
        private Text _attributeText;
        [SerializeField]
        private Text _nextLevelAttributeText;
        [SerializeField]
        private Text _ringInfoText;

        [SerializeField]
        private Text _amountText;        
        [SerializeField]
        private Transform _ringIconParent;
        [SerializeField]
        private Text _ringNameText;
        /// <summary>
        /// Taken from the pool in OnFormShow when null, and returned and set to null in OnFormHide.
        /// </summary>
        private DisplayRewardItemIcon _ringIcon;

        [SerializeField]
        private Transform _consumableParent;
        [SerializeField]
        private Text _consumableNameText;
        private DisplayRewardItemIcon _consumableIcon;

        /// <summary>
        /// The ring being shown. A null value makes OnFormShow hide the buttons and stop early.
        /// </summary>
        private PlayerSpecialRing _ring;

        /// <summary>
        /// True for the player's own ring, which turns on the cost panel and the upgrade buttons.
        /// </summary>
        private bool _isSelf;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            _ring = param[0] as PlayerSpecialRing;
            // Icons are fetched only when null. OnFormHide clears them, so each show after a hide
            // gets fresh icons, and a repeated show without a hide reuses the current ones.
            if (_ringIcon == null)
            {
                _ringIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_ringIconParent);
            }
            if (_consumableIcon == null)
            {
                _consumableIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_consumableParent);
            }
            // param must have at least two elements. A null or non-bool second element counts as
            // false.
            _isSelf = param[1] as bool? ?? false;

            // With no ring, only the state objects and buttons are hidden. The cost panel, the
            // next-level group and the texts are left as they were.
            if (_ring == null)
            {
                _maxLevelGameObject.SetActive(false);
                _consumeGameObject.SetActive(false);
                _arrowGameObject.SetActive(false);
                _activeButtonGameObject.SetActive(false);
                _levelUpButtonGameObject.SetActive(false);
                return;
            }

            //具体属性;
            _ringInfoText.text = _ring.Discribe;
            _ringNameText.text = _ring.ItemName;

            if (_isSelf)
            {
                _consumePanelGameObject.SetActive(true);
                Refresh();
            }
            else
            {
                // When viewing another player's ring, only current-level values are shown, with no
                // cost or upgrade controls.
                _ringIcon.Init(_ring, ItemIconOption.HideNameDisableTouch, ShowType.Display);
                //具体属性;
                _consumePanelGameObject.SetActive(false);
                _nextLevelTransform.gameObject.SetActive(false);
                _arrowGameObject.SetActive(false);
                _activeButtonGameObject.SetActive(false);
                _levelUpButtonGameObject.SetActive(false);
                _nextLevelAttributeText.text = string.Empty;
                // SplitAttribute returns the label column in [0] and the value column in [1].
                var attributes = SplitAttribute(_ring.GetAttribute().ToCurrentLvString());
                _attributeNameText.text = attributes[0];
                _attributeText.text = attributes[1];
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();

            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_ringIcon);
            _ringIcon = null;
            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_consumableIcon);
            _consumableIcon = null;
        }

        private void Refresh()
        {
            _ringIcon.Init(_ring, ItemIconOption.HideNameDisableTouch, ShowType.Display);
            // At maximum level, all cost and upgrade objects are hidden and only current-level
            // attributes are shown.
            if (_ring.IsMaxLevel())
            {
                _maxLevelGameObject.SetActive(true);
                _consumeGameObject.SetActive(false);
                _arrowGameObject.SetActive(false);
                _activeButtonGameObject.SetActive(false);
                _levelUpButtonGameObject.SetActive(false);
                _nextLevelTransform.gameObject.SetActive(false);
                _nextLevelAttributeText.text = string.Empty;
                //具体属性;
                var attributes = SplitAttribute(_ring.GetAttribute().ToCurrentLvString());
                _attributeNameText.text = attributes[0];
                _attributeText.text = attributes[1];
            }
            else
            {
                // For an active ring, the current values fill the main columns, and only the value
                // half of the next-level text goes into the next-level field.
                if (_ring.IsActive())
                {
                    //具体属性;
                    var attributes = SplitAttribute(_ring.GetAttribute().ToCurrentLvString());
                    _attributeNameText.text = attributes[0];
                    _attributeText.text = attributes[1];
                    var nextLevelAttributes = SplitAttribute(_ring.GetNextLevelAttribute().ToNextLevelString());
                    _nextLevelAttributeText.text = nextLevelAttributes[1];

                    _maxLevelGameObject.SetActive(false);
                    _nextLevelTransform.gameObject.SetActive(true);
                    _consumeGameObject.SetActive(true);
                    _arrowGameObject.SetActive(true);
                    _activeButtonGameObject.SetActive(false);
                    _levelUpButtonGameObject.SetActive(true);
                    // The red dot on the level-up button follows CanUpgrade.
                    _levelUpRedDot.SetActive(_ring.CanUpgrade());
                }
                else
                {
                    //具体属性;
                    var attributes = SplitAttribute(_ring.GetNextLevelAttribute().ToNextLevelString());
                    _attributeNameText.text = attributes[0];
                    _attributeText.text = attributes[1];
                   
                    _maxLevelGameObject.SetActive(false);
                    _consumeGameObject.SetActive(true);
                    _arrowGameObject.SetActive(false);
                    _activeButtonGameObject.SetActive(true);
                    // The red dot on the activate button follows CanUpgrade.
                    _activeRedDot.SetActive(_ring.CanUpgrade());
                    _levelUpButtonGameObject.SetActive(false);
                    _nextLevelAttributeText.text = string.Empty;
                        
                }

                // Runs for both non-max layouts, so the cost material is shown whether the ring is
                // activating or levelling up.
                var item = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_ring.UpgradeItmeId);
                _consumableIcon.Init(item);
                _consumableNameText.text = item.ItemName;
                var upgradeItemAmount = _ring.GetUpgradeItemAmount();                
                // With 3 owned and 5 needed, the owned count is formatted with StringLimitText
                // before "/5". With 7 owned, the text is just "7/5".
                _amountText.text = (item.CurrentAmount < upgradeItemAmount ? string.Format(GameConst.StringLimitText, item.CurrentAmount) : item.CurrentAmount.ToString()) + "/" + upgradeItemAmount;
            }
        }

        /// <summary>
        /// Splits each non-empty line at the first "&gt;&lt;" into two halves and restores the
        /// removed characters. For example, "A&gt;&lt;B" becomes "A&gt;" and "&lt;B". The halves
        /// are collected into two newline-separated strings. A line without "&gt;&lt;" makes
        /// keyValues[1] out of range, and any parts after the second are dropped.
        /// </summary>
        private string[] SplitAttribute(string attributeString)
        {
            var lines = attributeString.Split('\n');
            string[] attributes = new string[2];
            StringBuilder firstPartStringBuilder = new StringBuilder();
            StringBuilder secondPartStringBuilder = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
            {
                // Skips blank lines, such as the empty piece left after a trailing newline.
                if (lines[i].Equals(string.Empty))
                {
                    continue;
                }
                var keyValues = Regex.Split(lines[i], @"><", RegexOptions.None);
                keyValues[0] = keyValues[0] + ">";
                keyValues[1] = "<" + keyValues[1];
                firstPartStringBuilder.Append(keyValues[0] + "\n");
                secondPartStringBuilder.Append(keyValues[1] + "\n");
            }
            attributes[0] = firstPartStringBuilder.ToString();
            attributes[1] = secondPartStringBuilder.ToString();
            return attributes;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                //返回
                case "Close":
                    CloseForm();
                    break;

                //激活戒指            
                case "Active":
                    // At maximum level the click does nothing. If the ring can be upgraded,
                    // activation is sent; otherwise the form for getting the material opens.
                    if (_ring.IsMaxLevel())
                    {
                        break;
                    }
                    else if (_ring.CanUpgrade())
                    {
                        ActiveRing();
                    }
                    else
                    {
                        ShowObtainRing();
                    }
                    break;

                //升级戒指
                case "LvUp":
                    // Uses the same three-way check as "Active", but the request is handled by the
                    // level-up callback.
                    if (_ring.IsMaxLevel())
                    {
                        break;
                    }
                    else if (_ring.CanUpgrade())
                    {
                        LevelUpRing();
                    }
                    else
                    {
                        ShowObtainRing();
                    }
                    break;

                //获得材料
                case "GoTo":
                    ShowObtainRing();
                    break;

            }
        }

        private void ShowObtainRing()
        {
            // This form is closed before the item-obtain form opens for the ring's upgrade
            // material.
            CloseForm();
            ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_ring.UpgradeItmeId));
        }

        private void LevelUpRing()
        {
            // The request is sent only while UIRoleSelectBar is shown, because the player id comes
            // from its current selection. Both forms lose touch until the callback runs.
            DisableFormTouch();
            var role = (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRoleSelectBar)) as UIRoleSelectBar;
            if (role != null)
            {
                role.DisableFormTouch();
                ConnectServer.Instance.GetRoleArmory((int)role.SelectBar.CurrentPlayer.RoleData.DataBaseId, (int)_ring.RingType, OnUpgradeRingBack);
            }
        }

        private void OnUpgradeRingBack(int code, JsonData jsonData)
        {
            // Touch is restored on both forms before the result code is checked, so it returns
            // after a failure too.
            EnableFormTouch();
            var role = (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRoleSelectBar)) as UIRoleSelectBar;
            if (role != null)
            {
                role.EnableFormTouch();
            }
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            // y[0] holds ring levels indexed by ring type minus one, so ring type 2 reads y[0][1].
            // y[1] is the material's new amount.
            _ring.SetLevel((byte)(int)jsonData["y"][0][((int)_ring.RingType) - 1]);
            MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_ring.UpgradeItmeId).CurrentAmount = (int)jsonData["y"][1];
            // After a level-up the form stays open and is redrawn with the new level and cost.
            Refresh();
            MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed, false);
        }

        private void ActiveRing()
        {
            DisableFormTouch();
            var role = (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRoleSelectBar)) as UIRoleSelectBar;
            if (role != null)
            {
                role.DisableFormTouch();
                ConnectServer.Instance.GetRoleArmory((int)role.SelectBar.CurrentPlayer.RoleData.DataBaseId, (int)_ring.RingType, OnActiveRingBack);
            }
        }

        private void OnActiveRingBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            var role = (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRoleSelectBar)) as UIRoleSelectBar;
            if (role != null)
            {
                role.EnableFormTouch();
            }
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            _ring.SetLevel((byte)(int)jsonData["y"][0][((int)_ring.RingType) - 1]);
            MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_ring.UpgradeItmeId).CurrentAmount = (int)jsonData["y"][1];
            // Activation reads the same reply fields as level-up, but then closes the form instead
            // of redrawing it.
            CloseForm();
            MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.RoleRed, false);
        }

    }
}
