/*
 * Shows one treasure's level and star (the "trump" identified by a TrumpConfig) and lets the
 * player raise it, using a config and a RoleData handed in when the form opens. Level and star
 * come from the role data's dictionaries keyed by the config id; at each multiple of ten levels
 * the form switches from level-up to a star break, and once the config's max level and matching
 * star are reached it shows a max state. Show draws the texts, then UpdateLevelUpButton picks the
 * visible buttons and UpdateUpCost fills the cost slots, caching the affordability flags that the
 * click handler reads. Clicks send server requests, and the callbacks write the returned level,
 * star and item amounts back into the role data and inventory before redrawing.
 */
using System;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    /// <summary>
    /// Expects OnFormShow to receive a TrumpConfig at param[0] and a RoleData at param[1]; every
    /// property and method below reads both.
    /// </summary>
    public class UIIntensityTrumpForm : BaseForm
    {
        [SerializeField]
        private TrumpHub _trumpIcon;
        [SerializeField]
        private AsynchronousImage _trumpNameIcon;
        [SerializeField]
        private Text _trumpStar;
        [SerializeField]
        private Text _trumpLevelLimit;
        [SerializeField]
        private Text _trumpCurrentLevel;
        [SerializeField]
        private Text _trumpNextLevel;
        [SerializeField]
        private Text _trumpCurrentAttribute;
        [SerializeField]
        private Text _trumpNextAttribute;
        [SerializeField]
        private Text _trumpNextFightScore;
        [SerializeField]
        private Text _trumpCurrentFightScore;
        /// <summary>
        /// Only indexes 0 and 1 are used, matching the two entries of _costDescribes.
        /// </summary>
        [SerializeField]
        private PureItemIcon[] _costIcons;
        [SerializeField]
        private Text[] _costDescribes;
        [SerializeField]
        private GameObject _intensityGameObject;
        [SerializeField]
        private GameObject _upGrageGameObject;
        [SerializeField]
        private GameObject _intensityAllGameObject;
        [SerializeField]
        private GameObject _maxLevelGameObject;
        [SerializeField]
        private GameObject _upLevelTip;
        [SerializeField]
        private Text _levelUpOpenText;
        [SerializeField]
        private GameObject[] _redDot;

        private TrumpConfig _config;
        private RoleData _currentData;
        /// <summary>
        /// Recomputed by each SetCostItems call: true only when every cost slot shown is covered by
        /// the inventory; CheckLevelUp reads it to decide between sending a request and opening the
        /// item-obtain form.
        /// </summary>
        private bool _canUpdate;
        /// <summary>
        /// True when the config's own item cost is met, or when that cost is zero; CheckNeedItemId
        /// and CheckNeedItemNum use it to choose which shortfall to report.
        /// </summary>
        private bool _isTrumpEnough;
        /// <summary>
        /// Shortfalls of the level-up and star-break stones, set by CheckCostItem and never below
        /// 1; each keeps its last value while its stone costs nothing.
        /// </summary>
        private int _isSoulStoneNum;
        private int _isSpititStoneNum;

        private int _currentLv
        {
            get { return _currentData.ActiveTreasureLevel[_config.Id]; }
        }
        private int _currentStar
        {
            get { return _currentData.ActiveTreasureStar[_config.Id]; }
        }
        /// <summary>
        /// A break is due at a level that is a multiple of ten and whose tens digit exceeds the
        /// star: level 20 with star 1 gives 20%10 == 0 and 2 &gt; 1, so a break is needed; after
        /// the break the star is 2, 2 &gt; 2 fails, and level-up resumes.
        /// </summary>
        private bool _needUpGrade
        {
            get
            {
                if (!_isMax && _currentLv%10 == 0 && _currentLv/10 > _currentStar)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Both conditions must hold: with MaxLevel 50 the treasure is max only at level 50 or more
        /// and star 5 or more, so level 50 at star 4 is not max and _needUpGrade asks for one last
        /// break.
        /// </summary>
        private bool _isMax
        {
            get
            {
                if (_currentLv >= _config.MaxLevel && _currentStar >= _config.MaxLevel/10)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The casts must come before Show, because every refresh reads _config and _currentData.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _config = (TrumpConfig) param[0];
            _currentData = (RoleData) param[1];
            Show();
        }

        /// <summary>
        /// Returns the cost icons and the trump model child so the next show starts from empty
        /// slots.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _costIcons.Length; i++)
            {
                _costIcons[i].RecycleItemIcon();
            }
            _trumpIcon.ClearChild();
        }

        /// <summary>
        /// Only re-evaluates buttons and costs against the current inventory; level, star and
        /// attribute texts are left as they were.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            UpdateUpContent();
            UpdateUpCost();
        }

        /// <summary>
        /// Order matters: the cost step runs last among the refreshes and sets _canUpdate,
        /// _isTrumpEnough and the shortfall counts that clicks depend on.
        /// </summary>
        private void Show()
        {
            _trumpIcon.SetTrump(_config.Id);
            _trumpNameIcon.SetImage(_config.NameIcon);
            RefreshUpStar();
            RefreshUpLevel();
            UpdateUpContent();
            UpdateUpCost();
            ShowLevelUpOpenText();
        }

        /// <summary>
        /// The same VIP threshold gates the "IntensityAll" button in OnClick; this hint is visible
        /// only while the player is below it.
        /// </summary>
        private void ShowLevelUpOpenText()
        {
            int vipForetell = GameConfigConfig.Get((int)GameConfigId.VipForetell).Value;
            _levelUpOpenText.gameObject.SetActive(DataManager.Instance.PlayerData.PlayerVip < vipForetell);
            _levelUpOpenText.text = string.Format(GameConst.StringVipOpenText, vipForetell);
        }
        private void RefreshUpStar()
        {
            _trumpStar.text = string.Format(GameConst.StringOrder, _currentStar);
            // The level cap for the current star is the next multiple of ten clamped to MaxLevel:
            // star 2 with MaxLevel 50 gives min(30, 50) = 30, star 5 gives min(60, 50) = 50.
            _trumpLevelLimit.text = string.Format(GameConst.StringOrderLimitLv, _currentStar, Math.Min((_currentStar+1)*10,_config.MaxLevel));
        }

        private void RefreshUpLevel()
        {
            _trumpCurrentLevel.text = _currentLv.ToString();
            int nextLevel = _currentLv + 1;
            // Clamped so the next-level label never shows a level above MaxLevel.
            _trumpNextLevel.text = nextLevel > _config.MaxLevel ? _config.MaxLevel.ToString() : nextLevel.ToString();
            RefreshAttribute();
        }

        private void RefreshAttribute()
        {
            CombatAttribute currentAttribute = _currentData.GetActiveTreasureAttribute(_config.Id);
            _trumpCurrentAttribute.text = currentAttribute.ToString();
            _trumpCurrentFightScore.text = GameConst.StringCombatePowerTextPre + "+" + GradeManager.GradeCombatArritbute(currentAttribute);
            // The next column is the current attribute plus one step of AttrAdd; this tests level
            // only, so at MaxLevel with a break still due both columns show the current values.
            if (_currentLv < _config.MaxLevel)
            {
                CombatAttribute attribute = CombatAttributePool.Instance.GetCombatAttribute(_config.AttrAdd);
                attribute.CombineAttribute(currentAttribute);
                _trumpNextAttribute.text = attribute.ToString();
                _trumpNextFightScore.text = GameConst.StringCombatePowerTextPre + "+" + GradeManager.GradeCombatArritbute(attribute);
                // The pooled attribute goes back to the pool here, after both texts are built, so
                // it must not be read after this line.
                attribute.Recycle();
            }
            else
            {
                _trumpNextAttribute.text = currentAttribute.ToString();
                _trumpNextFightScore.text = GameConst.StringCombatePowerTextPre + "+" + GradeManager.GradeCombatArritbute(currentAttribute);
            }
        }

        private void UpdateUpContent()
        {
            UpdateLevelUpButton();
        }

        private void UpdateLevelUpButton()
        {
            // Because _needUpGrade is false whenever _isMax is true, exactly one of three groups
            // is visible: the two level-up buttons, the break button, or the max marker.
            _intensityGameObject.SetActive(!_isMax && !_needUpGrade);
            _intensityAllGameObject.SetActive(!_isMax && !_needUpGrade);
            _upGrageGameObject.SetActive(!_isMax && _needUpGrade);
            _maxLevelGameObject.SetActive(_isMax);
        }

        private void UpdateUpCost()
        {
            if (!_isMax)
            {
                _upLevelTip.SetActive(true);
                if (_needUpGrade)
                {
                    // BreakCost and UpgradeCost each hold two TrumpCostConfig ids; the break cost
                    // list is indexed by the current star and the level cost list by the current
                    // level.
                    SetCostItems(_config.BreakCost[0], _config.BreakCost[1], (int) ConsumableItemId.TrumpUpGrade, _currentStar);
                }
                else
                {
                    SetCostItems(_config.UpgradeCost[0], _config.UpgradeCost[1], (int) ConsumableItemId.TrumpUpLevel, _currentLv);
                }
            }
            else
            {
                // At max no cost applies, so both slots and all red dots are hidden and
                // SetCostItems is not called.
                _upLevelTip.SetActive(false);
                _costDescribes[0].gameObject.SetActive(false);
                _costIcons[0].gameObject.SetActive(false);
                _costDescribes[1].gameObject.SetActive(false);
                _costIcons[1].gameObject.SetActive(false);
                CheckRedDot(false);
            }
        }

        private void CheckRedDot(bool show)
        {
            for (int i = 0; i < _redDot.Length; i++)
            {
                _redDot[i].SetActive(show);
            }
        }

        /// <summary>
        /// Slot 0 shows the config's own item and slot 1 the stone named by costItemId; when the
        /// own item costs nothing, the stone moves into slot 0 and slot 1 is hidden. _canUpdate
        /// starts true and is ANDed with each shown cost.
        /// </summary>
        private void SetCostItems(int costid1,int costid2, int costItemId, int level)
        {
            _canUpdate = true;
            int needCount = TrumpCostConfig.Get(costid1).CostList[level];
            if (needCount > 0)
            {
                _costDescribes[0].gameObject.SetActive(true);
                _costIcons[0].gameObject.SetActive(true);
                ConsumableItem item = InventoryManager.Instance.GetConsumableItem(_config.Item);
                _costIcons[0].Init(item);
                // Builds "name:have/need", wrapping the owned amount in StringLimitText when it is
                // below the need.
                _costDescribes[0].text = string.Format("{0}:{1}/{2}", item.ItemName,
                    item.CurrentAmount < needCount ? string.Format(GameConst.StringLimitText,NumberFormater.FormatNumber(item.CurrentAmount)) : NumberFormater.FormatNumber(item.CurrentAmount),
                    NumberFormater.FormatNumber(needCount));
                _canUpdate &= item.CurrentAmount >= needCount;
                _isTrumpEnough = item.CurrentAmount >= needCount;
                needCount = TrumpCostConfig.Get(costid2).CostList[level];
                if (needCount > 0)
                {
                    _costDescribes[1].gameObject.SetActive(true);
                    _costIcons[1].gameObject.SetActive(true);
                    item = InventoryManager.Instance.GetConsumableItem(costItemId);
                    _costIcons[1].Init(item);
                    _costDescribes[1].text = string.Format("{0}:{1}/{2}", item.ItemName,
                        item.CurrentAmount < needCount ? string.Format(GameConst.StringLimitText, NumberFormater.FormatNumber(item.CurrentAmount)) : NumberFormater.FormatNumber(item.CurrentAmount), 
                        NumberFormater.FormatNumber(needCount));
                    _canUpdate &= item.CurrentAmount >= needCount;
                    // Passes need minus owned, which is zero or negative when the player has
                    // enough; CheckCostItem raises such values to 1.
                    CheckCostItem(costItemId, needCount-item.CurrentAmount);
                }
                else
                {
                    _costIcons[1].gameObject.SetActive(false);
                    _costDescribes[1].gameObject.SetActive(false);
                }
            }
            else
            {
                // A zero own-item cost counts as enough, so a later shortfall lookup points at the
                // stone.
                _isTrumpEnough = true;
                _costDescribes[1].gameObject.SetActive(false);
                _costIcons[1].gameObject.SetActive(false);
                needCount = TrumpCostConfig.Get(costid2).CostList[level];
                if (needCount > 0)
                {
                    _costIcons[0].gameObject.SetActive(true);
                    _costDescribes[0].gameObject.SetActive(true);
                    ConsumableItem item = InventoryManager.Instance.GetConsumableItem(costItemId);
                    _costIcons[0].Init(item);
                    _costDescribes[0].text = string.Format("{0}:{1}/{2}",item.ItemName,
                        item.CurrentAmount < needCount ? string.Format(GameConst.StringLimitText, NumberFormater.FormatNumber(item.CurrentAmount)) : NumberFormater.FormatNumber(item.CurrentAmount), 
                        NumberFormater.FormatNumber(needCount));
                    _canUpdate &= item.CurrentAmount >= needCount;
                    CheckCostItem(costItemId, needCount-item.CurrentAmount);
                }
                else
                {
                    _costIcons[0].gameObject.SetActive(false);
                    _costDescribes[0].gameObject.SetActive(false);
                }
            }
            // Red dots appear only when the action is affordable, not at max, and the level is
            // below TopTrump, the cap set by the player's reincarnation level.
            CheckRedDot(_canUpdate && !_isMax && _currentLv < RebornConfig.Get(DataManager.Instance.PlayerData.ReincarnationLevel).TopTrump);
        }

        private void CheckCostItem(int costItemId,int needNum)
        {
            // Example: need 5 with 8 owned gives -3, stored as 1; need 5 with 2 owned stores 3.
            needNum = needNum > 0 ? needNum : 1;
            switch (costItemId)
            {
                    case (int) ConsumableItemId.TrumpUpLevel:
                    _isSoulStoneNum = needNum;
                    break;
                    case (int) ConsumableItemId.TrumpUpGrade:
                    _isSpititStoneNum = needNum;
                    break;
            }
        }

        /// <summary>
        /// Picks the item the obtain form should offer: the config's own item while that is short,
        /// otherwise the stone for the action currently due.
        /// </summary>
        private int CheckNeedItemId()
        {
            if (_isTrumpEnough)
            {
                if (_needUpGrade)
                {
                    return (int) ConsumableItemId.TrumpUpGrade;
                }
                return (int) ConsumableItemId.TrumpUpLevel;
            }
            return _config.Item;
        }

        /// <summary>
        /// A shortfall of the own item is always reported as 1, while stone shortfalls use the
        /// counts cached by CheckCostItem.
        /// </summary>
        private int CheckNeedItemNum()
        {
            if (_isTrumpEnough)
            {
                if (_needUpGrade)
                {
                    return _isSpititStoneNum;
                }
                return _isSoulStoneNum;
            }
            return 1;
        }

        /// <summary>
        /// Buttons are told apart by GameObject name; "Intensity" and "Button_Breach" share one
        /// path, and CheckLevelUp chooses level-up or break from _needUpGrade.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                    case "Close": 
                    CloseForm();
                    break;
                    case "Intensity":
                    CheckLevelUp(false);
                    break;
                    case "IntensityAll":
                    if (DataManager.Instance.PlayerData.PlayerVip >= GameConfigConfig.Get((int)GameConfigId.VipForetell).Value)
                    {
                        CheckLevelUp(true);
                    }
                    else
                    {
                        TipControl.Instance.Tip_One(GameConst.StringVipLevelTip);
                    }
                    break;
                    case "Button_Breach":
                    CheckLevelUp(false);
                    break;
            }
        }

        /// <summary>
        /// The reincarnation cap is checked first, and only when no break is due, so a break stays
        /// possible at the cap; the tip names the next reincarnation level. Affordability comes
        /// from the last SetCostItems call, not from a fresh inventory read.
        /// </summary>
        private void CheckLevelUp(bool isEasyLevelUp)
        {
            if (!_needUpGrade && _currentLv >= RebornConfig.Get(DataManager.Instance.PlayerData.ReincarnationLevel).TopTrump)
            {
                TipControl.Instance.Tip_One(string.Format(GameConst.StringContinueLvUpNext,DataManager.Instance.PlayerData.ReincarnationLevel+1));
                return;
            }
            if (_isMax)
            {
                TipControl.Instance.Tip_One(GameConst.StringMaxLevel);
            }
            else if (_canUpdate)
            {
                // Touch stays disabled until a callback calls EnableFormTouch, which stops a
                // second request from being sent meanwhile.
                DisableFormTouch();
                if (isEasyLevelUp)
                {
                    // The easy request can change both level and star, so its callback redraws
                    // both.
                    ConnectServer.Instance.TrumpUpLevelEasy(_config.Id, TrumpLevelUpType.LevelGrade,
                        UpLevelEasyCallBack);
                }
                else if (_needUpGrade)
                {
                    ConnectServer.Instance.TrumpUpGrade(_config.Id, UpGradeServerCallBack);
                }
                else
                {
                    ConnectServer.Instance.TrumpUpLevel(_config.Id, UpLevelServerCallBack);
                }
            }
            else
            {
                UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetConsumableItem(CheckNeedItemId()), CheckNeedItemNum());
            }
        }

        /// <summary>
        /// On success, "y" holds [level, star, own item amount, level stone amount, break stone
        /// amount]; touch is re-enabled first whatever the code, and the trump red dot is marked
        /// dirty even when "y" is absent.
        /// </summary>
        private void UpLevelEasyCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                if (jsonData.Keys.Contains("y"))
                {
                    JsonData temp = jsonData["y"];
                    _currentData.UpdateTreasureLevel(_config.Id,(byte)temp[0]);
                    _currentData.UpdateTreasureStar(_config.Id, (byte)temp[1]);
                    InventoryManager.Instance.GetConsumableItem(_config.Item).CurrentAmount = (int)temp[2];
                    InventoryManager.Instance.GetConsumableItem((int)ConsumableItemId.TrumpUpLevel).CurrentAmount = (int)temp[3];
                    InventoryManager.Instance.GetConsumableItem((int)ConsumableItemId.TrumpUpGrade).CurrentAmount = (int)temp[4];
                    RefreshUpStar();
                    RefreshUpLevel();
                    UpdateUpContent();
                    UpdateUpCost();
                    ParticleManager.Instance.ShowParticle(LevelUpType.LevelUp);
                }
                RedTipControl.Instance.SetLocalRedDotDirty(RedDotType.Trump);
            }
            else
            {
                Debug.LogError("trump update error,code = " + code);
            }
        }

        /// <summary>
        /// "y" holds [level, own item amount, level stone amount]; the star is unchanged, so only
        /// level texts and costs are redrawn.
        /// </summary>
        private void UpLevelServerCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                if (jsonData.Keys.Contains("y"))
                {
                    JsonData temp = jsonData["y"];
                    _currentData.UpdateTreasureLevel(_config.Id,(byte)temp[0]);
                    InventoryManager.Instance.GetConsumableItem(_config.Item).CurrentAmount = (int)temp[1];
                    InventoryManager.Instance.GetConsumableItem((int)ConsumableItemId.TrumpUpLevel).CurrentAmount = (int)temp[2];
                    RefreshUpLevel();
                    UpdateUpContent();
                    UpdateUpCost();
                    ParticleManager.Instance.ShowParticle(LevelUpType.LevelUp);
                }
                RedTipControl.Instance.SetLocalRedDotDirty(RedDotType.Trump);
            }
            else
            {
                Debug.LogError("trump update error,code = " + code);
            }
        }


        /// <summary>
        /// "y" holds [star, own item amount, break stone amount]; only the star texts are redrawn,
        /// since the attribute and level labels are left unchanged here.
        /// </summary>
        private void UpGradeServerCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                if (jsonData.Keys.Contains("y"))
                {
                    JsonData temp = jsonData["y"];
                    _currentData.UpdateTreasureStar(_config.Id, (byte)temp[0]);
                    InventoryManager.Instance.GetConsumableItem(_config.Item).CurrentAmount = (int)temp[1];
                    InventoryManager.Instance.GetConsumableItem((int)ConsumableItemId.TrumpUpGrade).CurrentAmount = (int)temp[2];
                    RefreshUpStar();
                    UpdateUpContent();
                    UpdateUpCost();
                    ParticleManager.Instance.ShowParticle(LevelUpType.WingUp);
                }
                RedTipControl.Instance.SetLocalRedDotDirty(RedDotType.Trump);
            }
            else
            {
                Debug.LogError("trump update error,code = " + code);
            }
        }
    }

    /// <summary>
    /// Groups a treasure id with a sort key and its config in one record.
    /// </summary>
    class TrumpSortData
    {
        public int Id;
        public int SortId;
        public TrumpConfig TrumpConfig;
    }
}
