/*
 * Drives the pop-up that strengthens one active title, opened with the TitleBar it belongs to.
 * OnFormShow stores that bar and its inventory TitleItem and then calls Refresh, which reads the
 * title's level from player data and switches between a max-level panel and a current/next panel
 * with material costs. Buttons go through CheckLevelUp, which either rejects with a tip or locks
 * touch and sends a single or one-click level-up request. OnIntensityBack unlocks touch, writes
 * the returned level and item counts into player data and inventory, then calls Refresh again so
 * the panels show the new values.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class UIIntensityTitleForm : BaseFormWithPureItemIcon
    {
        /// <summary>
        /// Shows the title being strengthened; it is set when the form opens and cleared when it
        /// hides.
        /// </summary>
        [SerializeField] private TitleHub _titleHub;

        [SerializeField] [Header("当前值")] private Text _currentLevelText;
        [SerializeField]               private Text _currentCombatPowerText;
        [SerializeField]               private Text _currentAttributeText;

        [SerializeField] [Header("下级值")] private Text _nextLevelText;
        [SerializeField]               private Text _nextCombatPowerText;
        [SerializeField]               private Text _nextAttributeText;

        [SerializeField] [Header("最大值")] private Text _maxLevelText;
        [SerializeField]               private Text _maxCombatPowerText;
        [SerializeField]               private Text _maxAttributeText;

        [Space(10)] [SerializeField]   private PureItemIcon _stuffItemIcon1;
        [SerializeField]               private Text         _stuffAmounText1;
        [SerializeField]               private PureItemIcon _stuffItemIcon2;
        [SerializeField]               private Text         _stuffAmounText2;
        [SerializeField]               private Text         _levelUpOpenText;

        [Space(10)] [SerializeField]   private GameObject    _maxLevelGameObject;
        [SerializeField]               private GameObject[]  _noMaxGameObjects;

        /// <summary>
        /// The bar passed in by the opener; its TitleId keys every lookup here, and it is refreshed
        /// when the form closes.
        /// </summary>
        private TitleBar      _titleBar;
        private TitleItem     _titleItem;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // param[0] must be a TitleBar: a different type makes the cast null and the next line
            // throws.
            _titleBar = param[0] as TitleBar;
            _titleHub.SetTitle(_titleBar.TitleId, -1);
            _titleItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItem(_titleBar.TitleId);
            SetItem(_titleItem);
            Refresh();
        }

        private void Refresh()
        {
            // The level is read fresh from player data on each call, so Refresh picks up the value
            // written by OnIntensityBack.
            var currentLevel = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitlesLevel[_titleBar.TitleId];
            // At or above MaxLevel only the max panel is filled; the next-level fields are never
            // computed there.
            var isMax        = currentLevel >= _titleItem.MaxLevel;
            ActiveMaxLevelObject(isMax);
            if (isMax)
            {
                _maxLevelText.text = GameConst.StringIntensityPre + currentLevel;
                CombatAttribute combatAttribute = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetActiveTitleAttribute(_titleBar.TitleId);
                _maxCombatPowerText.text = GameConst.StringCombatePowerTextPre + GradeManager.GradeCombatArritbute(combatAttribute);
                _maxAttributeText.text = combatAttribute.GetNormarlString();
            }
            else
            {
                // Config entry 153 is compared with PlayerVip, and OnClick uses the same entry to
                // gate one-click strengthening; the hint text shows only while the player's VIP is
                // below it.
                int intensityOpenVip = GameConfigConfig.Get(153).Value;
                _levelUpOpenText.gameObject.SetActive(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip < intensityOpenVip);
                _levelUpOpenText.text = string.Format(GameConst.StringVipOpenText, intensityOpenVip);

                //强化
                _currentLevelText.text = GameConst.StringIntensityPre + currentLevel;
                CombatAttribute currentCombatAttribute = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetActiveTitleAttribute(_titleBar.TitleId);
                _currentCombatPowerText.text = GameConst.StringCombatePowerTextPre + GradeManager.GradeCombatArritbute(currentCombatAttribute);
                _currentAttributeText.text = currentCombatAttribute.GetNormarlString();

                _nextLevelText.text = GameConst.StringIntensityPre + (currentLevel + 1);
                // The next-level preview takes a pooled attribute built from the per-level
                // addition, adds the current total onto it, and grades the sum.
                CombatAttribute nextCombatAttribute = CombatAttributePool.Instance.GetCombatAttribute(ItemTitleConfig.Get(_titleBar.TitleId).AttrAdd);
                nextCombatAttribute.CombineAttribute(currentCombatAttribute);
                _nextCombatPowerText.text = GameConst.StringCombatePowerTextPre + GradeManager.GradeCombatArritbute(nextCombatAttribute);
                _nextAttributeText.text = nextCombatAttribute.GetNormarlString();
                // Returned to the pool only after both texts are built, because it must not be
                // read once recycled.
                nextCombatAttribute.Recycle();

                int[] intensifyTypes = ItemTitleConfig.Get(_titleBar.TitleId).IntensifyType;
                // ExpendNum is indexed by the current level, so each cost array needs an entry for
                // every level below MaxLevel. Example: at level 3, ExpendNum[3] is the cost of the
                // next step.
                int    consumeNum = TitleIntensifyConfig.Get(intensifyTypes[0]).ExpendNum[currentLevel];
                // With a nonzero first cost, slot 1 shows the title item and slot 2 shows
                // consumable 101 only if the second cost is also nonzero. Example: costs 2 and 0
                // give slot 1 as "name:amount/2" with slot 2 hidden. With a zero first cost, slot
                // 1 shows consumable 101 instead.
                if (consumeNum > 0)
                {
                    _stuffItemIcon1.Init(_titleItem);
                    // An amount below the cost is wrapped in StringLimitText; otherwise it is
                    // printed as-is, followed by "/cost".
                    _stuffAmounText1.text = _titleItem.ItemName + ":" + 
                                            (_titleItem.CurrentAmount < consumeNum
                                                ? string.Format(GameConst.StringLimitText, _titleItem.CurrentAmount)
                                                : _titleItem.CurrentAmount.ToString()) + "/" + consumeNum;

                    consumeNum = TitleIntensifyConfig.Get(intensifyTypes[1]).ExpendNum[currentLevel];
                    if (consumeNum > 0)
                    {
                        _stuffItemIcon2.gameObject.SetActive(true);
                        _stuffAmounText2.gameObject.SetActive(true);
                        ConsumableItem hieroglyphsItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(101);
                        _stuffItemIcon2.Init(hieroglyphsItem);
                        _stuffAmounText2.text = hieroglyphsItem.ItemName + ":" + 
                                                (hieroglyphsItem.CurrentAmount < consumeNum
                                                    ? string.Format(GameConst.StringLimitText, hieroglyphsItem.CurrentAmount)
                                                    : hieroglyphsItem.CurrentAmount.ToString()) + "/" + consumeNum;
                    }
                    else
                    {
                        _stuffItemIcon2.gameObject.SetActive(false);
                        _stuffAmounText2.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _stuffItemIcon2.gameObject.SetActive(false);
                    _stuffAmounText2.gameObject.SetActive(false);
                    // Slot 1 is reused for the second material so the panel does not start with an
                    // empty slot.
                    consumeNum = TitleIntensifyConfig.Get(intensifyTypes[1]).ExpendNum[currentLevel];
                    _stuffItemIcon1.gameObject.SetActive(true);
                    _stuffAmounText1.gameObject.SetActive(true);
                    ConsumableItem hieroglyphsItem2 = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(101);
                    _stuffItemIcon1.Init(hieroglyphsItem2);
                    _stuffAmounText1.text = hieroglyphsItem2.ItemName + ":" + 
                                            (hieroglyphsItem2.CurrentAmount < consumeNum
                                                ? string.Format(GameConst.StringLimitText, hieroglyphsItem2.CurrentAmount)
                                                : hieroglyphsItem2.CurrentAmount.ToString()) + "/" + consumeNum;
                }
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Only icons that are currently shown are recycled, because slot 2 can be hidden.
            if (_stuffItemIcon1.isActiveAndEnabled)
            {
                _stuffItemIcon1.RecycleItemIcon(true);
            }
            if (_stuffItemIcon2.isActiveAndEnabled)
            {
                _stuffItemIcon2.RecycleItemIcon(true);
            }
            _titleHub.ClearChild();
        }

        /// <summary>
        /// The max-level object and the non-max objects are always in opposite states.
        /// </summary>
        private void ActiveMaxLevelObject(bool isMax)
        {
            _maxLevelGameObject.SetActive(isMax);
            for (int i = 0; i < _noMaxGameObjects.Length; i++)
            {
                _noMaxGameObjects[i].SetActive(!isMax);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    // The source bar is refreshed after closing so the list shows any level gained
                    // here.
                    CloseForm();
                    _titleBar.Refresh();
                    break;
                case "Intensity":
                    CheckLevelUp(false);
                    break;
                case "IntensityAll":
                    // Uses the same VIP threshold as the hint in Refresh; below it, only a tip is
                    // shown.
                    if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip >= GameConfigConfig.Get(153).Value)
                    {
                        CheckLevelUp(true);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringVipLevelTip, true);
                    }
                    break;
                default:
                    break;
            }
        }

        private void CheckLevelUp(bool isEasyLevelUp)
        {
            // Touch stays disabled until OnIntensityBack runs, which blocks repeat taps while a
            // request is pending.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CanIntensityTitle(_titleBar.TitleId))                    //符合强化条件
            {
                DisableFormTouch();
                if (isEasyLevelUp)                                                                  //一键强化
                {
                    ConnectServer.Instance.GetMedalLevelUpEasy(_titleBar.TitleId, OnIntensityBack);
                }
                else                                                                                //单次强化
                {
                    ConnectServer.Instance.GetMedalLevelUp(_titleBar.TitleId, OnIntensityBack);
                }
            }
            else        //不符合强化条件
            {
                // The level cap here comes from RebornConfig for the current reincarnation level,
                // not from MaxLevel, and the tip names the next reincarnation level (current + 1).
                if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitlesLevel[_titleBar.TitleId] >=        //强化已最高级
                    RebornConfig.Get((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel).TopTitle)
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringContinueLvUpNext, (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ReincarnationLevel + 1), true);
                }
                else if (_titleItem.CurrentAmount < TitleIntensifyConfig.Get(ItemTitleConfig.Get(_titleBar.TitleId).IntensifyType[0]).ExpendNum[(int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitlesLevel[_titleBar.TitleId]])
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem, true);                                                                                           //飘一个 强化素材不足
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem, true);                                                                                             //飘一个 强化水晶不足
                }               
            }
        }
        
        private void OnIntensityBack(int code, JsonData jsonData)
        {
            // Touch is re-enabled before the result code is checked, so a failed request does not
            // leave the form locked.
            EnableFormTouch();
            if (code != 0)
            {
                // On a nonzero code only an error with the title id is logged, and player data and
                // the panels are left unchanged.
                Debug.LogError(code + " id:" + _titleBar.TitleId);
            }
            else
            {
                // "y" holds [new level, title item count, count of consumable 101]; all three are
                // written before Refresh, which reads them back.
                JsonData jd = jsonData["y"];
                MonoBehaviourSingleton<DataManager>.Instance.PlayerData.UpdateTitleLevel(_titleBar.TitleId, (int)jd[0]);
                MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItem(_titleBar.TitleId).CurrentAmount = (int)jd[1];
                MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(101).CurrentAmount = (int) jd[2];
                Refresh();
                // 强化成功反馈
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotDirty(RedDotType.TitleRed);
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.IntensityUp);

            }
        }
    }
}
