/*
 * Drives a panel that shows, unlocks, upgrades and equips one special weapon for each of three
 * character classes, switched with wrap-around arrows. Selecting a class through CurrentIndex
 * rebuilds the whole view. For a weapon at level 0 it shows unlock conditions, fetched from the
 * server and cached per class. Otherwise it fills the upgrade view from ExcaliburConfig rows for
 * the role's weapon level, and in both cases it loads the weapon model. Upgrade attempts can add
 * one of three rate items and a protect item, picked into temporary state and committed on
 * confirm. Each server request disables form touch until its callback re-enables it, and
 * successful callbacks adjust local inventory and role data before rebuilding.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Asynchronous;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class ArenaPowerPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _unlockPanel;
        [SerializeField]
        private Text _weaponNames;
        [SerializeField]
        private Text _currentLvText;
        [SerializeField]
        private Text _nextLvText;
        [SerializeField]
        private Text _currentAttr;
        [SerializeField]
        private Text _nextAttr;
        [SerializeField]
        private Text _successFloatText;
        [SerializeField]
        private Text _successFloatExText;
        [SerializeField]
        private GameObject _putOnText;
        [SerializeField]
        private GameObject _putDownText;
        [SerializeField]
        private PureItemIcon[] _costItems;
        [SerializeField]
        private Text[] _costNums;
        [SerializeField]
        private GameObject _addLvBtn;
        [SerializeField]
        private GameObject _maxLvBtn;
        [SerializeField]
        private GameObject _uplvPanel;
        [SerializeField]
        private GameObject _lockPanel;
        [SerializeField]
        private GodWeaponConditionBar[] _conditions;
        [SerializeField]
        private GameObject _activeReddot;

        [SerializeField]
        private PureItemIcon[] _weaponUpLvItems;
        [SerializeField]
        private Text[] _weaponUpLvItemNums;
        [SerializeField]
        private Text[] _weaponUpLvItemNames;
        [SerializeField]
        private Text[] _weaponUpLvItemInfos;

        [SerializeField]
        private PureItemIcon _weaponProtectItem;
        [SerializeField]
        private Text _weaponProtectItemNum;
        [SerializeField]
        private Text _weaponProtectItemName;
        [SerializeField]
        private Text _weaponProtectItemInfo;

        [SerializeField]
        private GameObject[] _weaponUpLvFlags;
        [SerializeField]
        private GameObject _weaponProtectFlag;
        [SerializeField]
        private GameObject _rateItemPlus;
        [SerializeField]
        private GameObject _protectItemPlus;
        [SerializeField]
        private AsynchronousImage _rateItemIcon;
        [SerializeField]
        private AsynchronousImage _protectItemIcon;
        [SerializeField]
        private Text _rateItemName;
        [SerializeField]
        private Text _protectItemName;
        [SerializeField]
        private GameObject _rateItemPanel;
        [SerializeField]
        private GameObject _rateNoFullTip;

        [SerializeField]
        private Image _kingWeaponLvImage;
        [SerializeField]
        private Text _kingWeaponLvText;
        [SerializeField]
        private Text _leftOccuptionText;
        [SerializeField]
        private Text _rightOccuptionText;

        [SerializeField]
        private GameObject[] _protectItemPanels;

        /// <summary>
        /// Percentage points each rate item adds to the shown chance, in the same order as itemids;
        /// they stay zero until Init copies them from GameConfig.
        /// </summary>
        private int[] rates = new int[3];

        /// <summary>
        /// Selection made inside the rate item picker; it becomes the real selection only in
        /// OnAddExItemConfirm and is dropped on cancel.
        /// </summary>
        private int tempItemIndex;
        private bool tempPortectSelect;

        /// <summary>
        /// Whether at least one of each rate item is held, refreshed by UpdateUpLvItemInfo and used
        /// to refuse picking an item with none left.
        /// </summary>
        private bool[] itemEnoughs = new bool[3];
        /// <summary>
        /// -1 means no rate item; 0 to 2 index itemids. The upgrade request sends this plus one, so
        /// 0 there means none.
        /// </summary>
        private int currentItemIndex = -1;
        private bool _protectSelect;
        private bool _protectItemEnough;

        /// <summary>
        /// Item ids of the three rate items; positions line up with rates, itemEnoughs and the
        /// serialized icon, name, info and count arrays.
        /// </summary>
        private int[] itemids = new int[] { 39, 40, 41 };

        /// <summary>
        /// Class index 0 to 2; the occupation and every server request use this plus one.
        /// </summary>
        private int _currentIndex;
        private Occupation currentOcc;
        private RoleData currentRole;

        /// <summary>
        /// Unlock condition data already fetched, keyed by class index, so switching back to a
        /// locked class does not ask the server again; Show clears it.
        /// </summary>
        private Dictionary<int, JsonData> _actionContions = new Dictionary<int, JsonData>(3);

        private int currentLv;
        private bool _canActive = true;

        private UIServerArenaForm _parentForm;

        /// <summary>
        /// Id of the model currently shown, or -1 for none, so LoadWeaponModel can skip reloading
        /// the same model.
        /// </summary>
        private int currentWeaponModelId = -1;

        /// <summary>
        /// Setting this redraws all rate item visuals: the plus button when empty, the icon and
        /// quality-coloured name when chosen, the check flags, the extra percentage text and the
        /// not-full tip. Assigning the current value again is how the view is redrawn after the
        /// picker changed the flags.
        /// </summary>
        public int CurrentItemIndex
        {
            get { return currentItemIndex; }
            set
            {
                currentItemIndex = value;
                _rateItemPlus.SetActive(currentItemIndex < 0);
                _rateItemIcon.gameObject.SetActive(currentItemIndex >= 0);
                if (currentItemIndex >= 0)
                {
                    ItemConfig config = ItemConfig.Get(itemids[currentItemIndex]);
                    _rateItemIcon.SetImage(config.ItemIcon);
                    _rateItemName.text = QualityColor.TransToColor(config.ItemName, (ItemQuality)config.Grade);
                }
                SetRateItemFlagVisible(currentItemIndex);
                _successFloatExText.gameObject.SetActive(currentItemIndex >= 0);
                if (currentItemIndex >= 0) _successFloatExText.text = "+" + rates[currentItemIndex] + "%";
                SetRateTipVisible();
            }
        }

        private void SetRateTipVisible()
        {
            // Shown when no protect item is chosen and the rate bonus plus the level's base chance
            // stays under 100; for example a base UpgradeProb of 0.6 with a 20 point item gives
            // 80, so the tip shows. With the protect item chosen it stays hidden whatever the
            // rate.
            _rateNoFullTip.SetActive(!_protectSelect && (currentItemIndex >= 0 ? rates[currentItemIndex] : 0) + ExcaliburConfig.Get(currentLv).UpgradeProb * 100 < 100);
        }

        /// <summary>
        /// Checks only the flag at the given index; -1 clears every flag.
        /// </summary>
        private void SetRateItemFlagVisible(int index)
        {
            for (int i = 0; i < _weaponUpLvFlags.Length; i++)
            {
                _weaponUpLvFlags[i].SetActive(index == i);
            }
        }

        /// <summary>
        /// Write-only; setting it redraws the protect slot, using item 42's config for icon and
        /// name, and re-evaluates the rate tip.
        /// </summary>
        private bool ProtectSelect
        {
            set
            {
                _protectSelect = value;
                _weaponProtectFlag.SetActive(_protectSelect);
                _protectItemPlus.SetActive(!_protectSelect);
                _protectItemIcon.gameObject.SetActive(_protectSelect);
                if (_protectSelect)
                {
                    ItemConfig config = ItemConfig.Get(42);
                    _protectItemIcon.SetImage(config.ItemIcon);
                    _protectItemName.text = QualityColor.TransToColor(config.ItemName, (ItemQuality)config.Grade);
                }
                SetRateTipVisible();
            }
        }

        /// <summary>
        /// The single entry point for rebuilding the panel for a class, so it is also reassigned
        /// with its own value on Show and after a successful upgrade.
        /// </summary>
        private int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                _currentIndex = value;
                // Wraps one step past either end: 3 becomes 0 and -1 becomes 2, which covers the
                // arrow buttons that move by one.
                _currentIndex = GetTargetNum(_currentIndex);
                // Neighbour class names for the arrows; from index 0 the left shows class 3 and
                // the right class 2.
                _leftOccuptionText.text = RoleClassConfig.Get(GetTargetNum(_currentIndex - 1) + 1).Name;
                _rightOccuptionText.text = RoleClassConfig.Get(GetTargetNum(_currentIndex + 1) + 1).Name;
                currentOcc = (Occupation)(_currentIndex + 1);
                // currentRole can be null; SetCurrentWeaponInfo and the button handlers check for
                // that.
                currentRole = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetRoleData(currentOcc);
                SetCurrentWeaponInfo();
                // Locked weapons have level 0, so the level 1 model is shown for them.
                LoadWeaponModel(_currentIndex, Mathf.Max(1, currentLv));
            }
        }

        /// <summary>
        /// Maps values just outside 0 to 2 back into range; it does not handle jumps of more than
        /// one step.
        /// </summary>
        private int GetTargetNum(int num)
        {
            if (num > 2) num = 0;
            if (num < 0) num = 2;
            return num;
        }

        /// <summary>
        /// Rates stay zero until this runs, and the class index restarts at the first class.
        /// </summary>
        public void Init()
        {
            _currentIndex = 0;
            rates[0] = GameConfig.GoldWeaponUpLvItem1Rate;
            rates[1] = GameConfig.GoldWeaponUpLvItem2Rate;
            rates[2] = GameConfig.GoldWeaponUpLvItem3Rate;

        }

        /// <summary>
        /// Clears cached unlock conditions so they are fetched fresh, closes the picker, rebuilds
        /// through CurrentIndex, then refreshes every rate and protect item slot.
        /// </summary>
        public void Show(UIServerArenaForm form)
        {
            _parentForm = form;
            _actionContions.Clear();
            _rateItemPanel.SetActive(false);
            CurrentIndex = _currentIndex;

            UpdateUpLvItemInfo();
            UpdateProtectItemInfo();
            MonoBehaviourSingleton<ModelMaker>.Instance.SetWeaponVisiable(true);
        }

        /// <summary>
        /// With index -1 every slot is fully redrawn, including icon, name and description; with a
        /// given index only that slot's count and enough flag change. When minus is set one item is
        /// removed from the local stack first, mirroring what the upgrade consumed.
        /// </summary>
        private void UpdateUpLvItemInfo(int index = -1, bool minus = false)
        {
            for (int i = 0; i < itemids.Length; i++)
            {
                if (i == index || index == -1)
                {
                    ConsumableItem consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(itemids[i]);
                    if (minus) consumableItem.UseItem(1);
                    if (index == -1)
                    {
                        _weaponUpLvItems[i].Init(consumableItem);
                        _weaponUpLvItemNames[i].text = consumableItem.GetItemName();
                        _weaponUpLvItemInfos[i].text = consumableItem.Discribe;
                    }
                    itemEnoughs[i] = consumableItem.CurrentAmount > 0;
                    _weaponUpLvItemNums[i].text = NumberFormater.FormatNumber(consumableItem.CurrentAmount);
                }
            }
        }

        private void UpdateProtectItemInfo(bool minus = false)
        {
            // Always redraws the whole protect slot; minus removes one locally after an upgrade
            // that used it.
            ConsumableItem consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(42);
            if (minus) consumableItem.UseItem(1);
            _protectItemEnough = consumableItem.CurrentAmount > 0;
            _weaponProtectItem.Init(consumableItem);
            _weaponProtectItemNum.text = NumberFormater.FormatNumber(consumableItem.CurrentAmount);
            _weaponProtectItemName.text = consumableItem.GetItemName();
            _weaponProtectItemInfo.text = consumableItem.Discribe;
        }

        /// <summary>
        /// A weapon counts as locked when the role is missing or its level is 0. Locked views come
        /// from cached conditions when present, otherwise from a request that blocks touch until
        /// ServerConditionBack.
        /// </summary>
        private void SetCurrentWeaponInfo()
        {
            if (currentRole == null || currentRole.KingWeaponLevel == 0)
            {
                if (_actionContions.ContainsKey(_currentIndex))
                {
                    SetLockWeaponInfo(_actionContions[_currentIndex]);
                }
                else
                {
                    currentLv = 0;
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetKingWeaponCondition(_currentIndex + 1, ServerConditionBack);
                }
            }
            else SetUnLockWeaponInfo();
        }

        private void ServerConditionBack(int code, JsonData data)
        {
            // Touch is re-enabled first so an error response does not leave the form frozen.
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("get kingWeapon condition error,code = " + code);
                ErrorCode.KingWeaponErrorTips(code);
                return;
            }
            // Guards Dictionary.Add, which throws if this class is already cached.
            if (!_actionContions.ContainsKey(_currentIndex))
            {
                _actionContions.Add(_currentIndex, data);
                SetLockWeaponInfo(data);
            }
        }

        /// <summary>
        /// Each condition bar gets id (class + 1) * 100 + slot + 1, so class index 1, first slot
        /// gives 201, plus the row's third value (0 when null) and second value. The weapon can be
        /// activated only if every bar reports complete, which also drives the red dot.
        /// </summary>
        private void SetLockWeaponInfo(JsonData data)
        {
            _lockPanel.SetActive(true);
            _unlockPanel.SetActive(false);
            _canActive = true;
            currentLv = 0;
            for (int i = 0; i < _conditions.Length; i++)
            {
                _conditions[i].Init((_currentIndex + 1) * 100 + i + 1, data[i][2] == null ? 0 : (int)data[i][2], (int)data[i][1]);
                _canActive &= _conditions[i].IsComplete;
            }
            _activeReddot.SetActive(_canActive);
        }

        private void SetUnLockWeaponInfo()
        {
            _lockPanel.SetActive(false);
            _unlockPanel.SetActive(true);

            // currentLv is set here from the role, and cost, success rate, attribute lines and
            // protect panels all read ExcaliburConfig at this level, so it must be set before
            // them.
            currentLv = (int)currentRole.KingWeaponLevel;
            // Every rebuild drops any chosen rate or protect item, which is why MinusWeaponConst
            // must run before a rebuild.
            CurrentItemIndex = -1;
            ProtectSelect = false;
            Dictionary<int, ExcaliburConfig> exConfigs = ExcaliburConfig.GetDictionary();
            //当前等级
            _currentLvText.text = currentLv.ToString();
            // DataFix holds one attribute row per class, picked by class index, while Data is not
            // indexed by class.
            _currentAttr.text = GetAttributeStr(JsonMapper.ToObject(exConfigs[currentLv].DataFix)[_currentIndex], exConfigs[currentLv].Data);
            //下个等级
            int nextLv = exConfigs.ContainsKey(currentLv + 1) ? currentLv + 1 : currentLv;
            _nextLvText.text = nextLv.ToString();
            _nextAttr.text = GetAttributeStr(JsonMapper.ToObject(exConfigs[nextLv].DataFix)[_currentIndex], exConfigs[nextLv].Data);

            _uplvPanel.SetActive(nextLv > currentLv);
            _maxLvBtn.SetActive(nextLv <= currentLv);
            _maxLvBtn.SetActive(currentLv >= nextLv);
            _addLvBtn.SetActive(currentLv < nextLv);
            _kingWeaponLvImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetKingWeaponLvSprite(_currentIndex);
            _kingWeaponLvText.text = "+" + currentLv;
            SetWeaponCost();
            RefreshSuccessRate();
            RefreshPutBtnStr();

            SetProtectItemPanelVisible();
        }

        private void SetProtectItemPanelVisible()
        {
            for (int i = 0; i < _protectItemPanels.Length; i++)
            {
                // All protect panels follow the current level's CanProtect flag together.
                _protectItemPanels[i].SetActive(ExcaliburConfig.Get(currentLv).CanProtect);
            }
        }

        private void RefreshPutBtnStr()
        {
            _putOnText.SetActive(!currentRole.HandKingWeapon);
            _putDownText.SetActive(currentRole.HandKingWeapon);
        }

        /// <summary>
        /// Shows only the level's base chance, capped at 100 percent and formatted as a percentage
        /// with two decimals.
        /// </summary>
        public void RefreshSuccessRate()
        {
            ExcaliburConfig exConfig = ExcaliburConfig.Get(currentLv);
            float finalProb = Mathf.Min(1f, exConfig.UpgradeProb);
            _successFloatText.text = finalProb.ToString("p2");
        }

        /// <summary>
        /// Looks up the model id and display name for this class at the given level, then preloads
        /// the model asynchronously. The callback draws it only if it is the model last requested
        /// here and the form's canvas is still enabled, so a late load after switching classes or
        /// closing is dropped.
        /// </summary>
        private void LoadWeaponModel(int index, int lv)
        {
            ExcaliburConfig exConfig = ExcaliburConfig.Get(lv);
            int modelId = exConfig.Model[index];
            // Transform holds one row per class of nine numbers, read in groups of three into the
            // three vectors ShowWeapon takes.
            JsonData trans = JsonMapper.ToObject(exConfig.Transform);
            _weaponNames.text = exConfig.Name[index];
            if (currentWeaponModelId != modelId)
            {
                MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadWeaponModel(modelId,
                    (id) =>
                    {
                        if (modelId == id && _parentForm.FormCanvas.enabled)
                        {
                            MonoBehaviourSingleton<ModelMaker>.Instance.ShowWeapon(true, currentOcc, id,
                            new Vector3(float.Parse(trans[index][0].ToString()), float.Parse(trans[index][1].ToString()), float.Parse(trans[index][2].ToString())),
                            new Vector3(float.Parse(trans[index][3].ToString()), float.Parse(trans[index][4].ToString()), float.Parse(trans[index][5].ToString())),
                            new Vector3(float.Parse(trans[index][6].ToString()), float.Parse(trans[index][7].ToString()), float.Parse(trans[index][8].ToString())));
                            // Recorded only once actually shown, so a dropped load is not mistaken
                            // for a shown model.
                            currentWeaponModelId = id;
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Builds rich text lines: two percentage lines from positions 1 and 7 of the level data,
        /// then one line per id/value pair of the class row. The row is flat, [id, value, id,
        /// value, ...]; an odd trailing element is ignored and ids missing from EquipmentAttrConfig
        /// are skipped.
        /// </summary>
        private string GetAttributeStr(JsonData baseArr, double[] aditionArr)
        {
            StringBuilder sb = new StringBuilder(200);
            Dictionary<int, EquipmentAttrConfig> attrConfigs = EquipmentAttrConfig.GetDictionary();
            sb.Append(string.Format("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", GameConst.StringMainAttributeStr, aditionArr[1].ToString("p2")));
            sb.Append(string.Format("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", GameConst.StringDeputyAttributeStr, aditionArr[7].ToString("p2")));
            for (int i = 0; i < baseArr.Count / 2; i++)
            {
                int id = (int)baseArr[2 * i];
                if (attrConfigs.ContainsKey(id))
                {
                    sb.Append(string.Format("<color=#D28B0BFF>{0}：</color><color=#CAC9C6FF>+{1}</color>  \n", attrConfigs[id].AttrName, baseArr[2 * i + 1]));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Picker toggle handler: indexes below 3 are rate items, anything else is the protect
        /// item. Clicking the chosen rate item again clears it, another item is taken only if one
        /// is held, and only the temporary state and flags change until confirm.
        /// </summary>
        public void OnWeaponUpLv(int index)
        {
            if (index < 3)
            {
                if (tempItemIndex == index)
                {
                    tempItemIndex = -1;
                }
                else if (itemEnoughs[index])
                {
                    tempItemIndex = index;
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem);
                }
                SetRateItemFlagVisible(tempItemIndex);
            }
            else
            {
                if (tempPortectSelect)
                {
                    tempPortectSelect = false;
                }
                else if (_protectItemEnough)
                {
                    tempPortectSelect = true;
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem);
                }
                _weaponProtectFlag.SetActive(tempPortectSelect);
            }
        }

        /// <summary>
        /// Two modes. With tip set it only checks stock, stopping at the first short cost with a
        /// tip naming that item and returning false, and fills no slots. Without it, it fills one
        /// slot per cost entry as current/need, putting the current count in the red template when
        /// short, and returns true.
        /// </summary>
        private bool SetWeaponCost(bool tip = false)
        {
            JsonData costs = JsonMapper.ToObject(ExcaliburConfig.Get(currentLv).UpgradeCost)[_currentIndex];
            // Slots past the number of cost entries are hidden in both modes.
            for (int i = costs.Count; i < _costItems.Length; i++)
            {
                _costItems[i].gameObject.SetActive(false);
                _costNums[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < costs.Count; i++)
            {
                int type = (int)costs[i][0];
                int id = (int)costs[i][1];
                long needAmount = long.Parse(costs[i][2].ToString());
                long currentAmount = MonoBehaviourSingleton<InventoryManager>.Instance.GetItemCount(type, id);
                if (tip)
                {
                    if (needAmount > currentAmount)
                    {
                        BaseItem baseItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetItem(type, id);
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringSomethingIsNotEnough, QualityColor.TransToColor(baseItem.ItemName, baseItem.Quality)));
                        return false;
                    }
                    continue;
                }
                _costItems[i].gameObject.SetActive(true);
                _costItems[i].Init(ItemTransformer.TransformItem(type, id));
                _costItems[i].SetToucheEnable(true);
                _costNums[i].gameObject.SetActive(true);
                _costNums[i].text = (string.Format(currentAmount >= needAmount ? "{0}" : GameConst.StringRedContent, NumberFormater.FormatNumber(currentAmount)) + "/" + NumberFormater.FormatNumber(needAmount));
            }
            return true;
        }

        /// <summary>
        /// Mirrors a finished upgrade locally: only cost entries of type 1 are deducted here, plus
        /// one of any chosen rate or protect item. Costs are read at currentLv, which still holds
        /// the level that was attempted.
        /// </summary>
        private void MinusWeaponConst()
        {
            JsonData costs = JsonMapper.ToObject(ExcaliburConfig.Get(currentLv).UpgradeCost)[_currentIndex];
            for (int i = 0; i < costs.Count; i++)
            {
                int type = (int)costs[i][0];
                int id = (int)costs[i][1];
                int needAmount = (int)costs[i][2];
                if (type == 1) MonoBehaviourSingleton<InventoryManager>.Instance.MinusItem(type, id, needAmount);
            }
            if (currentItemIndex >= 0) UpdateUpLvItemInfo(currentItemIndex, true);
            if (_protectSelect) UpdateProtectItemInfo(true);
        }

        public void PutBtnOnClick()
        {
            if (currentRole == null)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRoleIsNotOpen);
                return;
            }
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetKingWeaponPut(_currentIndex + 1, currentRole.HandKingWeapon ? 0 : 1 /*原来是已经装备，所以现在应该是卸下*/, WeaponPutServerBack);
        }

        private void WeaponPutServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingWeaponErrorTips(code);
                return;
            }
            // The request succeeded, so the local flag is flipped rather than read back from data.
            currentRole.HandKingWeapon = !currentRole.HandKingWeapon;
            if (currentRole.HandKingWeapon) MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingWeaponPutOnSuccuss);
            else MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingWeaponPutOffSuccuss);
            BasePlayer player = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(currentOcc);
            // Only a spawned player of this occupation gets its weapon model changed.
            if (player != null) player.ChangeWeapon(currentRole.GetWeaponModelId());
            RefreshPutBtnStr();
        }

        public void UpLvBtnOnClick()
        {
            if (currentRole == null)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRoleIsNotOpen);
                return;
            }
            // Sends class + 1, rate item index + 1 (0 when none) and 1 or 0 for the protect item.
            if (SetWeaponCost(true))
            {
                _parentForm.DisableFormTouch();
                ConnectServer.Instance.GetKingWeaponLvUp(_currentIndex + 1, currentItemIndex + 1, _protectSelect ? 1 : 0, UpLvServerBack);
            }
        }

        private void UpLvServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingWeaponErrorTips(code);
            }
            else
            {
                // Each key is optional: s picks the fail or success effect, l carries the new
                // level, z a token refresh.
                if (data.Keys.Contains("s"))
                {
                    if ((int)data["s"] == 0)
                    {
                        //失败
                        MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.LevelUpFail);
                    }
                    else
                    {
                        //成功
                        MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.IntensityUp);
                    }
                }
                if (data.Keys.Contains("l"))
                {
                    //等级信息
                    int level = (int)data["l"];
                    currentRole.UpdateKingWeaponLevel(level);
                    BasePlayer player = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(currentOcc);
                    if (player != null) player.ChangeWeapon(currentRole.GetWeaponModelId());
                }
                if (data.Keys.Contains("z"))
                {
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                }
                // Order matters: the deductions read currentLv and the chosen items, both of which
                // the CurrentIndex rebuild overwrites, so they run first; the rebuild then picks
                // up the role's updated level.
                MinusWeaponConst();
                CurrentIndex = _currentIndex;
            }
        }

        public void LeftArrowBtnOnClick()
        {
            CurrentIndex--;
        }

        public void RightArrowBtnOnClick()
        {
            CurrentIndex++;
        }

        public void ActiveGodWeapon()
        {
            if (currentRole == null)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRoleIsNotOpen);
                return;
            }
            // _canActive holds the result of the last SetLockWeaponInfo.
            if (!_canActive)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDisCondition);
                return;
            }
            _parentForm.DisableFormTouch();
            ConnectServer.Instance.GetKingWeaponActive(_currentIndex + 1, OnKingWeaponActiveServerBack);
        }

        private void OnKingWeaponActiveServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingWeaponErrorTips(code);
            }
            else
            {
                // On success one of the item whose id is the TaskNum of quest (class + 1) * 100 +
                // 3 is removed locally and the level set to 1, then SetCurrentWeaponInfo switches
                // to the unlocked view.
                int needItemId = ExcaliburQuestConfig.Get((_currentIndex + 1) * 100 + 3).TaskNum;
                MonoBehaviourSingleton<InventoryManager>.Instance.MinusItem(1, needItemId, 1);
                currentRole.UpdateKingWeaponLevel(1);
                SetCurrentWeaponInfo();
                MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.Active);
            }
        }

        public void OneKeySelectBtnOnClick()
        {
            // Scans from the last rate item backwards, so the highest-index item held is chosen.
            for (int i = itemEnoughs.Length - 1; i >= 0; i--)
            {
                if (itemEnoughs[i])
                {
                    CurrentItemIndex = i;
                    break;
                }
            }
            // The protect item is added only when the level allows it and one is held.
            if (ExcaliburConfig.Get(currentLv).CanProtect && _protectItemEnough)
            {
                ProtectSelect = true;
            }
            // The success tip shows if either kind was selected.
            if (currentItemIndex < 0 && !_protectSelect)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem);
            }
            else MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringKingWeaponItemAddSuccuss);
        }

        public void AddExItemBtnOnClick()
        {
            // Copies the committed selection into the temporary one the picker edits.
            tempItemIndex = currentItemIndex;
            tempPortectSelect = _protectSelect;
            _rateItemPanel.SetActive(true);
        }

        public void OnAddExItemBtnCancle()
        {
            // Reassigning the committed values through the setters redraws the flags that
            // OnWeaponUpLv changed.
            CurrentItemIndex = currentItemIndex;
            ProtectSelect = _protectSelect;
            _rateItemPanel.SetActive(false);
        }

        public void OnAddExItemConfirm()
        {
            CurrentItemIndex = tempItemIndex;
            ProtectSelect = tempPortectSelect;
            _rateItemPanel.SetActive(false);
        }

        public void ShowWeaponModel()
        {
            // Only reloads if a model had been shown; clearing the id first defeats the same-model
            // skip in LoadWeaponModel.
            if (currentWeaponModelId > 0)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.SetWeaponVisiable(true);
                currentWeaponModelId = -1;
                LoadWeaponModel(_currentIndex, Mathf.Max(1, currentLv));
            }
        }

        public void Recycle()
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyWeapon();
            // Resetting the id makes the next load draw the model again instead of skipping it.
            currentWeaponModelId = -1;
            for (int i = 0; i < _weaponUpLvItems.Length; i++)
            {
                _weaponUpLvItems[i].RecycleItemIcon();
            }
            _weaponProtectItem.RecycleItemIcon();
        }
    }
}
