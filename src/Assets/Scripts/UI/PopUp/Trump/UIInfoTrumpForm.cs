/*
 * Detail form for one trump, opened with a config, a role and optionally a max attribute. Show
 * draws the model through TrumpHub. It then draws either the activated view (current attributes,
 * level and star or a max panel, strengthen entry with red dot) or the locked view (max-level
 * attributes and one of three panels: level limit, go get, or activate). The model is pooled on
 * cover and hide and requested again on discover. Buttons are routed by GameObject name.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class UIInfoTrumpForm : BaseForm
    {
        /// <summary>
        /// Hub showing the 3D model. It is cleared on cover and hide.
        /// </summary>
        [SerializeField]
        private TrumpHub _trumpIcon;
        [SerializeField]
        private AsynchronousImage _trumpNameIcon;
        [SerializeField]
        private Image _trumpNameBg;
        [SerializeField]
        private Text TrumpLevel;
        [SerializeField]
        private Text _trumpStar;
        [SerializeField]
        private Text TrumpAtt1;
        [SerializeField]
        private Text TrumpAtt2;
        [SerializeField]
        private TrumpSkillItem[] SkillItems;
        [SerializeField]
        private GameObject _redDot;

        /// <summary>
        /// Kept from OnFormShow so OnFormDiscover and OnClick can reuse them.
        /// </summary>
        private TrumpConfig _config;
        private RoleData _data;

        [SerializeField]
        private Transform _trumpLvlLimit;//需要等级
        [SerializeField]
        private Transform _trumpIntensity;//有升级星级
        [SerializeField]
        private Transform _trumpGotoGet;//需要碎片
        [SerializeField]
        private GameObject _trumpAchieve;
        [SerializeField]
        private GameObject _trumpMaxLvPanel;

        /// <summary>
        /// Attributes at max level, shown in the locked view.
        /// </summary>
        private CombatAttribute _maxAttribute;
        private bool _isUnlock;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _config = (TrumpConfig)param[0];
            _data = (RoleData)param[1];
            _maxAttribute = null;
            if (param.Length > 2)
            {
                _maxAttribute = (CombatAttribute) param[2];
            }
            else
            {
                // Computed the same way TrumpItem does, as AttrAdd times MaxLevel - 1. Example:
                // MaxLevel 10 gives nine steps.
                _maxAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(_config.AttrAdd) * (_config.MaxLevel - 1);
            }
            Show(_config, _data);
        }


        /// <summary>
        /// Draws from the config and role given, but the model and name icon use _config, so
        /// callers pass the stored fields.
        /// </summary>
        public void Show(TrumpConfig config, RoleData data)
        {
            _isUnlock = data.IsActiveTreasure(config.Id);
            _trumpIcon.SetTrump(_config.Id);
            _trumpNameIcon.SetImage(_config.NameIcon);
            // The name icon and its background get the material for the unlock state.
            _trumpNameIcon.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetUIMaterial(_isUnlock);
            _trumpNameBg.material = MonoBehaviourSingleton<MaterialManager>.Instance.GetUIMaterial(_isUnlock);
            if (data.IsActiveTreasure(config.Id))
            {
                CombatAttribute attr = data.GetActiveTreasureAttribute(config.Id);
                TrumpAtt1.text = attr.GetTrumpString1();
                TrumpAtt2.text = attr.GetTitleString2();
                _trumpIntensity.gameObject.SetActive(true);
                _trumpGotoGet.gameObject.SetActive(false);
                _trumpLvlLimit.gameObject.SetActive(false);
                _trumpAchieve.SetActive(false);
                _redDot.SetActive(data.CanIntensityTreasure(config.Id) || data.CanUpgradeStarTreasure(config.Id));

                ObscuredByte lvl = data.ActiveTreasureLevel[config.Id];
                // Fully maxed means the level reaches MaxLevel and the star reaches MaxLevel / 10,
                // with integer division. Example: MaxLevel 45 needs level 45 and star 4.
                bool flag = lvl >= config.MaxLevel && data.ActiveTreasureStar[config.Id] >= config.MaxLevel / 10;
                TrumpLevel.gameObject.SetActive(!flag);
                _trumpMaxLvPanel.SetActive(flag);
                if (!flag)
                {
                    TrumpLevel.text = lvl + "/" + config.MaxLevel;
                    _trumpStar.text = data.ActiveTreasureStar[config.Id].ToString();
                }
            }
            else
            {
                if (_maxAttribute != null)
                {
                    TrumpAtt1.text = _maxAttribute.GetTrumpString1(true);
                    TrumpAtt2.text = _maxAttribute.GetTitleString2(true);
                }
                TrumpLevel.gameObject.SetActive(false);
                _trumpIntensity.gameObject.SetActive(false);
                // Example: config.Level 30 with player level 25 shows only the level limit panel.
                bool isLimit = config.Level > (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel;
                long cnt = MonoBehaviourSingleton<InventoryManager>.Instance.GetItemCount(1, config.Item);
                _trumpLvlLimit.gameObject.SetActive(isLimit);
                // The required-level text is filled even when its panel is hidden.
                _trumpLvlLimit.GetChild(0).GetComponent<Text>().text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(config.Level);
                // Below the limit, go get shows when no item is held and activate shows when at
                // least one is.
                _trumpGotoGet.gameObject.SetActive(!isLimit && cnt <= 0);
                _trumpAchieve.SetActive(!isLimit && cnt > 0);
                _trumpMaxLvPanel.SetActive(false);
            }
            JsonData jsonData = JsonMapper.ToObject(config.Skill);
            for (int i = 0; i < SkillItems.Length; i++)
            {
                if (i < jsonData.Count)
                {
                    SkillItems[i].gameObject.SetActive(true);
                    // The skill key is Id * 10 + index. Example: Id 12, index 1 gives 121. Rows
                    // past the JSON count are hidden.
                    SkillItems[i].Init(config, data.ActiveTreasureSkillKeys.Contains(_config.Id * 10 + i), i);
                }
                else
                {
                    SkillItems[i].gameObject.SetActive(false);
                }
            }
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Redraws from the current role data when the form comes back on top.
            Show(_config, _data);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            // ClearChild pools the model and stops its bob. OnFormDiscover calls SetTrump again
            // later.
            _trumpIcon.ClearChild();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _trumpIcon.ClearChild();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Intensity":
                    ShowForm(UIFormId.UIIntensifyTrumpForm, _config, _data);
                    break;
                case "GoTo":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_config.Item));
                    break;
                case "Active":
                    // Activation itself is done from the trump list page.
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.TrumpList);
                    break;
            }
        }
    }
}
