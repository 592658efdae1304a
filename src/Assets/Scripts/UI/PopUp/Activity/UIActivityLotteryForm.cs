/*
 * Runs a card-draw activity in which each full PayLimit of total recharge earns one draw, minus
 * the draws already used. On show, item icons are taken from the pool and filled from the config's
 * ItemList, and the server is asked for the counts (OnActivityInfoBack) and for the winners notice
 * list (RefreshRecord). A draw button sends a Lottery request, and OnLotteryBack stores the drawn
 * indices, adds the items to the inventory and starts StartLottery. StartLottery either cycles a
 * highlight over the icons until it stops on each drawn slot or skips the animation, then opens
 * the reward form and takes the final counts from the reply. Hiding the form returns the icons to
 * the pool.
 */
namespace Assets.Scripts.UI.PopUp.Activity
{
    using LitJson;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Core.Items;
    using Core.Manager;
    using Core.Settings;
    using General;
    using UI.Base;
    using UI.Customs;
    using UI.RedDotTip;
    using UI.Tips;

    /// <summary>
    /// 活动:抽牌.
    /// </summary>
    public class UIActivityLotteryForm : BaseFormWithHelp
    {
        /// <summary>
        /// 按钮图片.
        /// </summary>
        [Space(10)]
        [SerializeField]
        private Image[] _lotteryButtonImages;

        /// <summary>
        /// 时间文本.
        /// </summary>
        [SerializeField]
        private Text _timeText;

        /// <summary>
        /// 充值文本.
        /// </summary>
        [SerializeField]
        private Text _rechargeText;

        /// <summary>
        /// 充值进度.
        /// </summary>
        [SerializeField]
        private Image _rechargeProgressImage;

        /// <summary>
        /// 抽牌次数文本.
        /// </summary>
        [SerializeField]
        private Text _lotteryCounText;

        /// <summary>
        /// 幸运值.
        /// </summary>
        [SerializeField]
        private Text _luckyText;

        /// <summary>
        /// 幸运提示文本.
        /// </summary>
        [SerializeField]
        private Text _luckInfoText;

        /// <summary>
        /// 活动描述文本.
        /// </summary>
        [SerializeField]
        private Text _activityInfoText;

        /// <summary>
        /// 幸运父级矩阵.
        /// </summary>
        [SerializeField]
        private Transform luckItemParenTransform;

        /// <summary>
        /// 幸运物品图标.
        /// </summary>
        private DisplayRewardItemIcon _luckItemIcon;

        /// <summary>
        /// 物品父级矩阵.
        /// </summary>
        [SerializeField]
        private Transform[] _itemParentTransforms;

        /// <summary>
        /// 物品图标.
        /// </summary>
        private DisplayRewardItemIcon[] _items;

        /// <summary>
        /// 选择物品矩阵.
        /// </summary>
        [SerializeField]
        private Transform _chooseItemTransform;

        /// <summary>
        /// 选中特效.
        /// </summary>
        [SerializeField]
        private ParticleSystem[] _itemParticleSystems;

        /// <summary>
        /// These objects are switched on in OnFormShow and OnFormDiscover and switched off in
        /// OnFormCover and OnFormHide.
        /// </summary>
        [Space(10), SerializeField]
        private GameObject[] _dynamicGameObjects; 

        /// <summary>
        /// 按钮文本.
        /// </summary>
        [SerializeField]
        private Text _buttonText;

        /// <summary>
        /// 活动数据.
        /// </summary>
        private ActivityData _activityData;

        /// <summary>
        /// 配置文件.
        /// </summary>
        private ActvRouletteConfig _config;

        /// <summary>
        /// 幸运值.
        /// </summary>
        private int _myLucky;

        /// <summary>
        /// 抽牌次数.
        /// </summary>
        private int _myFreeCount;

        /// <summary>
        /// 需要充值数量.
        /// </summary>
        private int _needRechargeCount;

        /// <summary>
        /// 总充值数量.
        /// </summary>
        private int _totalRechargeCount;

        /// <summary>
        /// 抽牌结果列表.
        /// </summary>
        private List<int> _rewardIndexList;

        /// <summary>
        /// 当前索引.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// 滚动状态.
        /// </summary>
        private enum LotteryState
        {
            /// <summary>
            /// 逐渐加速.
            /// </summary>
            SpeedUp = 0,

            /// <summary>
            /// 匀速.
            /// </summary>
            SmoothSpeed = 1,

            /// <summary>
            /// 逐渐减速.
            /// </summary>
            SpeedDown = 2,

            /// <summary>
            /// 快速滑动.
            /// </summary>
            MoveToTarget = 3,
        }

        /// <summary>
        /// 跳转动画
        /// </summary>
        public Toggle SkipAnimationToggle;

        /// <summary>
        /// 跳过动画
        /// </summary>
        private bool _isSkipAnimation;

        #region  中奖记录

        /// <summary>
        /// 滑动框.
        /// </summary>
        [Header("Record"), SerializeField]
        private ScrollRect _recordScrollRect;

        /// <summary>
        /// 格子布局.
        /// </summary>
        [SerializeField]
        private GridLayoutGroup _recordGridLayoutGroup;

        /// <summary>
        /// 记录文本.
        /// </summary>
        [SerializeField]
        private Text _recordText;

        /// <summary>
        /// 记录文本.
        /// </summary>
        private List<Text> _recordTexts;

        #endregion

        /// <summary>
        /// 初始化.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _rewardIndexList = new List<int>();
            _recordTexts = new List<Text>
            {
                _recordText
            };

            // Fills slots 1 onward with clones of slot 0 under the same parent, overwriting
            // whatever those slots held, so the array length set in the Inspector decides the pool
            // size that StartLottery rotates through.
            Transform transform = _itemParticleSystems [0].transform.parent;
            for (int i = 1; i < _itemParticleSystems.Length; i++)
            {
                _itemParticleSystems[i] = Instantiate(_itemParticleSystems[0], transform);
            }

            // Only the array is made here, because the icons come from the pool on every show and
            // go back on hide.
            _items = new DisplayRewardItemIcon[_itemParentTransforms.Length];
            // The skip choice is read once here, and ChangeSkipAnimation writes later changes back
            // through ServerData.
            _isSkipAnimation = ServerData.SkipLotteryAnimation;
            SkipAnimationToggle.onValueChanged.AddListener(ChangeSkipAnimation);
        }

        /// <summary>
        /// 当表单显示.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // The highlight restarts at the first icon on each show.
            currentIndex = 0;
            _activityData = param[0] as ActivityData;
            _config = ActvRouletteConfig.Get(_activityData.ConfigId);

            _timeText.text = _activityData.ActivityTimeString;
            _activityInfoText.text = _config.Desc;
            _luckInfoText.text = string.Format(GameConst.StringFlopCardInfoText, _config.LuckyLimit);

            // 初始化幸运值图标.
            if (null == _luckItemIcon)
            {
                // The lucky icon is fetched only when none is held, since OnFormHide recycles it
                // and sets the field to null.
                _luckItemIcon = PoolHandler.Instance.GetDisplayItemIcon(luckItemParenTransform);
                _luckItemIcon.CacheTransform.SetParent(luckItemParenTransform);
            }

            // LuckyItem is read by position: the whole array goes to TransformItem, element 4 is
            // cast to the quality and element 3 is passed as the next argument.
            _luckItemIcon.Init(ItemTransformer.TransformItem(_config.LuckyItem), ItemIconOption.HideNameEnableTouch, (ItemQuality)_config.LuckyItem[4], _config.LuckyItem[3], ShowType.Display);

            // 初始化抽牌图标.
            JsonData jsonData = JsonMapper.ToObject(_config.ItemList);
            // Icon slot i takes ItemList entry i, so ItemList needs at least as many entries as
            // there are parents; columns 0 to 2 build the item, column 5 is the quality and column
            // 4 is the next argument, the same columns StartLottery reads.
            for (int i = 0; i < _itemParentTransforms.Length; i++)
            {
                _items[i] = PoolHandler.Instance.GetDisplayItemIcon(_itemParentTransforms[i]);
                _items[i].Init(ItemTransformer.TransformItem((int)jsonData[i][0], (int)jsonData[i][1], (int)jsonData[i][2]),
                    ItemIconOption.HideNameEnableTouch, (ItemQuality)(int)jsonData[i][5], (int)jsonData[i][4], ShowType.Display);
            }

            RefreshRecord();
            RequestInfo();
            ActiviDynamicGameObjects(true);
            SetLotteryButtonEnable(true);
            // Stops any draw coroutine still running from an earlier show, so a new animation
            // never overlaps an old one.
            StopAllCoroutines();
            // If this differs from the current state, the toggle raises onValueChanged, which runs
            // ChangeSkipAnimation.
            SkipAnimationToggle.isOn = _isSkipAnimation;
        }

        private void ChangeSkipAnimation(bool value)
        {
            // Persists the choice through ServerData before storing it locally.
            ServerData.UpdateLotteryAnimation(value);
            _isSkipAnimation = value;
            // When the toggle listener calls this, the value already matches, so Unity's Toggle
            // raises no second event; when OnClick calls it, this line moves the toggle to match.
            SkipAnimationToggle.isOn = _isSkipAnimation;
        }

        /// <summary>
        /// 激活物品图标.
        /// </summary>
        private void ActiviDynamicGameObjects(bool active)
        {
            for (int i = 0; i < _dynamicGameObjects.Length; i++)
            {
                _dynamicGameObjects[i].SetActive(active);
            }
        }

        /// <summary>
        /// 设置抽牌按钮是否可用.
        /// </summary>
        private void SetLotteryButtonEnable(bool enable)
        {
            for (int i = 0; i < _lotteryButtonImages.Length; i++)
            {
                // MaterialManager supplies the material for the enabled or disabled look.
                _lotteryButtonImages[i].material = MaterialManager.Instance.GetUIMaterial(enable);
            }
        }

        /// <summary>
        /// 请求信息.
        /// </summary>
        private void RequestInfo()
        {
            DisableFormTouch();
            // Touch stays off until the reply arrives.
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
        }

        /// <summary>
        /// 当活动信息返回.
        /// </summary>
        private void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (0 != code)
            {
                CloseForm();
                Debug.LogError(code);
                return;
            }

            // Element 3 is the total recharge, element 0 the draws already used and element 1 the
            // lucky value; with a total of 350, a PayLimit of 100 and 1 used, 3 earned minus 1
            // gives 2 draws, and 50 is kept as progress toward the next. PayLimit must be nonzero,
            // since it divides here and in Refresh.
            _totalRechargeCount = (int)jsonData[3];
            _myFreeCount = _totalRechargeCount / _config.PayLimit - (int)jsonData[0];
            _myLucky = (int)jsonData[1];
            _needRechargeCount = _totalRechargeCount % _config.PayLimit;
            Refresh();
        }

        /// <summary>
        /// 当表单获得焦点.
        /// </summary>
        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Counts are requested again each time the form is uncovered, and the objects hidden
            // by OnFormCover are shown again.
            RequestInfo();
            ActiviDynamicGameObjects(true);
        }

        /// <summary>
        /// 当表单隐藏.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiviDynamicGameObjects(false);
            // Each icon goes back to the pool and its slot is cleared, and OnFormShow fetches new
            // icons.
            for (int i = 0; i < _items.Length; i++)
            {
                PoolHandler.Instance.RecycleItemIcon(_items[i]);
                _items[i] = null;
            }

            PoolHandler.Instance.RecycleItemIcon(_luckItemIcon);
            _luckItemIcon = null;
        }

        /// <summary>
        /// 当表单失去焦点.
        /// </summary>
        public override void OnFormCover()
        {
            base.OnFormCover();
            ActiviDynamicGameObjects(false);
        }

        /// <summary>
        /// 刷新显示.
        /// </summary>
        private void Refresh()
        {
            // With a PayLimit of 100 and 50 kept, the text shows 50 still needed and the bar fills
            // to 0.5.
            _rechargeText.text = string.Format(GameConst.StringNeedRechargeText, (_config.PayLimit - _needRechargeCount));
            _rechargeProgressImage.fillAmount = (float)_needRechargeCount / _config.PayLimit;
            _lotteryCounText.text = _myFreeCount.ToString();
            _luckyText.text = _myLucky.ToString();
            // The label uses the same limit of 99 that OnClick uses to choose between 10 and 100
            // draws.
            _buttonText.text = _myFreeCount > 99 ? GameConst.StringLotteryHud : GameConst.StringLotteryTen;
        }

        /// <summary>
        /// 点击按钮事件.
        /// </summary>
        /// <param name="button">按钮.</param>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "One":
                    // With no draw left, the button opens the charge form instead.
                    if (_myFreeCount > 0)
                    {
                        Lottery(1);
                    }
                    else
                    {
                        ShowForm(UIFormId.UIChargeForm);
                    }
                    break;
                case "Ten":
                    // Needs at least 10 draws; above 99 it first turns skipping on and then draws
                    // 100, so that batch plays no animation and the toggle stays on afterwards.
                    if (_myFreeCount > 9)
                    {
                        if (_myFreeCount > 99)
                        {
                            ChangeSkipAnimation(true);
                            Lottery(100);
                        }
                        else
                        {
                            Lottery(10);
                        }
                        
                    }
                    else
                    {
                        ShowForm(UIFormId.UIChargeForm);
                    }
                    break;
                case "Buy":
                    ShowForm(UIFormId.UIChargeForm);
                    break;
            }
        }

        /// <summary>
        /// 抽牌请求.
        /// </summary>
        private void Lottery(int times)
        {
            DisableFormTouch();
            // The buttons take the disabled look here, and SetLotteryButtonEnable(true) is called
            // in OnFormShow.
            SetLotteryButtonEnable(false);
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.Lottery, times, OnLotteryBack);
        }

        /// <summary>
        /// 当抽牌返回.
        /// </summary>
        private void OnLotteryBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (0 != code)
            {
                Debug.LogError(code);
                return;
            }

            // Key "c" lists 1-based indices into ItemList, one per draw, and StartLottery consumes
            // the list from the front.
            _rewardIndexList.Clear();
            for (int i = 0; i < jsonData["c"].Count; i++)
            {
                _rewardIndexList.Add((int) jsonData["c"][i]);
            }

            // The items in "d" are added before the animation starts, so the inventory holds them
            // while the animation is still running.
            InventoryManager.Instance.AddItemByJson(jsonData["d"], false);

            StartCoroutine(StartLottery(jsonData));
        }

        /// <summary>
        /// 开始模拟抽牌.
        /// </summary>
        private IEnumerator StartLottery(JsonData jsonData)
        {
            #region 初始化数据
            // Touch is turned off again for the animation, and one frame passes before setup.
            DisableFormTouch();
            yield return null;

            // Entry 0 is the BuyItem with a count equal to the number of draws, such as 10 for a
            // ten-draw; each drawn item is appended after it, and the list goes to the reward
            // form.
            var rewardItems = new List<BaseItem>(_rewardIndexList.Count + 1)
            {
                ItemTransformer.TransformItem(_config.BuyItem[0], _config.BuyItem[1], _rewardIndexList.Count)
            };

            JsonData rewardJsonData = JsonMapper.ToObject(_config.ItemList);

            int smoothCount = 0;
            const float tenRewardInterval = 0.02f;
            const float minInterval = 0.04f;
            const float maxInterval = 0.15f;
            int itemParticleIndex = 0;
            // More than one index means a multi-draw, which uses a step of 0.04 and an even-speed
            // length of one lap (smoothMin equals smoothMax, so Random.Range returns that value).
            // A single draw uses a step of 0.02 and 2 to 4 laps; Random.Range with ints excludes
            // the maximum, so with 8 icons it picks 16 to 31 steps.
            bool isTenReward = _rewardIndexList.Count > 1;
            int smoothMin, smoothMax;
            float timeAcc;
            if (isTenReward)
            {
                smoothMin = _items.Length;
                smoothMax = smoothMin;
                timeAcc = minInterval;
            }
            else
            {
                smoothMin = _items.Length * 2;
                smoothMax = smoothMin << 1;
                timeAcc = tenRewardInterval;
            }
            #endregion

            #region 播放逻辑
            if (!_isSkipAnimation)
            {
                // Each pass of this loop animates one draw, stopping on the front index of the
                // list.
                while (_rewardIndexList.Count > 0)
                {
                    float currentInterval = maxInterval;
                    LotteryState state = LotteryState.SpeedUp;
                    // ItemList indices are 1-based and the icons are 0-based.
                    int targetIndex = _rewardIndexList[0] - 1;

                    bool isRunning = true;
                    while (isRunning)
                    {
                        var time = 0f;
                        // Waits currentInterval seconds by summing frame times, so each step lasts
                        // at least the interval and may run over by up to one frame.
                        while (time < currentInterval)
                        {
                            time += Time.deltaTime;
                            yield return null;
                        }

                        // The old value is compared before the increment, so the highlight wraps
                        // to 0 from the last icon; with 8 icons, 7 becomes 0 and 3 becomes 4.
                        if (currentIndex++ >= _items.Length - 1)
                        {
                            currentIndex = 0;
                        }

                        _chooseItemTransform.position = _items[currentIndex].transform.position;

                        // Each step plays the next particle in the pool, so earlier effects keep
                        // playing while the highlight moves.
                        _itemParticleSystems[itemParticleIndex].transform.position = _items[currentIndex].transform.position;
                        _itemParticleSystems[itemParticleIndex].Play();
                        itemParticleIndex = (++itemParticleIndex % _itemParticleSystems.Length);
                        
                        switch (state)
                        {
                            case LotteryState.SpeedUp:
                                // For a single draw starting at 0.15 with a step of 0.02, the
                                // interval runs 0.13, 0.11 and so on until 0.03 falls below 0.04,
                                // so on the sixth step it clamps to 0.04 and picks the random
                                // even-speed length.
                                currentInterval -= timeAcc;
                                if (isTenReward)
                                {
                                    // In a multi-draw, only the pass with exactly ten draws queued
                                    // gets the slower start (0.11, 0.07, then 0.03 clamped to
                                    // 0.04, with one lap at even speed). Every other multi-draw
                                    // pass, including all of a 100-draw batch, reaches 0.02 after
                                    // four steps and sets smoothCount to 1.
                                    if (_rewardIndexList.Count != 10)
                                    {
                                        if (currentInterval < tenRewardInterval)
                                        {
                                            currentInterval = tenRewardInterval;
                                            smoothCount = 1;
                                            state = LotteryState.SmoothSpeed;
                                        }
                                    }
                                    else
                                    {
                                        if (currentInterval < minInterval)
                                        {
                                            currentInterval = minInterval;
                                            smoothCount = UnityEngine.Random.Range(smoothMin, smoothMax);
                                            state = LotteryState.SmoothSpeed;
                                        }
                                    }
                                }
                                else
                                {
                                    if (currentInterval < minInterval)
                                    {
                                        currentInterval = minInterval;
                                        smoothCount = UnityEngine.Random.Range(smoothMin, smoothMax);
                                        state = LotteryState.SmoothSpeed;
                                    }
                                }
                                break;

                            case LotteryState.SmoothSpeed:
                                // The test uses the old value, so smoothCount + 1 steps pass at
                                // this speed before the switch; multi-draws then go straight to
                                // MoveToTarget, while single draws slow down first.
                                if (smoothCount-- == 0)
                                {
                                    state = isTenReward ? LotteryState.MoveToTarget : LotteryState.SpeedDown;
                                }
                                break;

                            case LotteryState.SpeedDown:
                                // Starting from 0.04 with a step of 0.02, the interval reaches
                                // 0.16 after six steps, then clamps to 0.15 and starts looking for
                                // the target.
                                currentInterval += timeAcc;
                                if (currentInterval > maxInterval)
                                {
                                    currentInterval = maxInterval;
                                    state = LotteryState.MoveToTarget;
                                }
                                break;

                            case LotteryState.MoveToTarget:
                                // The highlight keeps moving at the current interval until the
                                // icon it just stepped onto is the drawn one, so it always comes
                                // to rest on the drawn slot.
                                if (currentIndex == targetIndex)
                                {
                                    isRunning = false;
                                    int rewardIndex = _rewardIndexList[0] - 1;
                                    var item = ItemTransformer.TransformItem((int) rewardJsonData[rewardIndex][0], (int) rewardJsonData[rewardIndex][1], (int) rewardJsonData[rewardIndex][2]);
                                    TipControl.Instance.ResetItemTipIndex();
                                    // A column-5 quality of 0 falls back to the item's own quality
                                    // for the tip color.
                                    ItemQuality itemQuality = (ItemQuality)(int) rewardJsonData[rewardIndex][5];
                                    TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(item.ItemName, itemQuality == 0 ? item.Quality : itemQuality), (int) rewardJsonData[rewardIndex][2]);
                                    // A second tip shows one unit of the BuyItem held in
                                    // rewardItems[0].
                                    TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(rewardItems[0].ItemName, rewardItems[0].Quality), 1);
                                    rewardItems.Add(item);
                                    _rewardIndexList.RemoveAt(0);
                                    // The local counts change with each draw so the labels update
                                    // during the animation, and the "y" values from the reply
                                    // replace them at the end.
                                    _myFreeCount--;
                                    _myLucky += _config.LuckyNum;
                                    // The lucky value wraps by modulo: with a LuckyNum of 10, a
                                    // LuckyLimit of 100 and a current value of 95, it becomes 105
                                    // and then 5, and a tip is shown.
                                    if (_myLucky >= _config.LuckyLimit)
                                    {
                                        _myLucky = _myLucky % _config.LuckyLimit;
                                        TipControl.Instance.Tip_One(GameConst.StringCardLuckyRewardText, true);
                                    }
                                    Refresh();
                                }
                                break;
                        }
                    }

                    // Pauses on GameConst.WaitHalfSeconds, and the next draw starts again from an
                    // interval of 0.15.
                    yield return GameConst.WaitHalfSeconds;
                }
            }
            else
            {
                // Skipping only builds the reward list, and the counts are set from the reply
                // below.
                while (_rewardIndexList.Count > 0)
                {
                    int rewardIndex = _rewardIndexList[0] - 1;
                    BaseItem item = ItemTransformer.TransformItem((int)rewardJsonData[rewardIndex][0], (int)rewardJsonData[rewardIndex][1], (int)rewardJsonData[rewardIndex][2]);
                    rewardItems.Add(item);
                    _rewardIndexList.RemoveAt(0);
                }
            }
            #endregion

            // The reward form receives the BuyItem followed by the drawn items in draw order.
            ShowForm(UIFormId.UIFlopCardRewardForm, rewardItems);
            // Key "y" holds the used-draw count at index 0 and the lucky value at index 1; the
            // draw count reuses _totalRechargeCount from the last info reply.
            _myLucky = (int) jsonData["y"][1];
            _myFreeCount = _totalRechargeCount / _config.PayLimit - (int)jsonData["y"][0];
            // When "m" equals 1, the lucky-reward tip is shown and the mail red dot is turned on.
            if (1 == (int) jsonData["m"])
            {
                TipControl.Instance.Tip_One(GameConst.StringCardLuckyRewardText, true);
                RedTipControl.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
            }
            Refresh();

            // The winners list is requested again after every draw batch.
            RefreshRecord();
        }

        /// <summary>
        /// 刷新记录.
        /// </summary>
        private void RefreshRecord()
        {
            ConnectServer.Instance.GetActivityNotice(_activityData.ActivityId, OnNoticeBack);
        }

        /// <summary>
        /// 当通告信息返回.
        /// </summary>
        private void OnNoticeBack(int code, JsonData jsonData)
        {
            if (0 != code)
            {
                Debug.LogError(code);
                return;
            }
            RefreshRecordText(jsonData);
        }

        /// <summary>
        /// 刷新记录文本.
        /// </summary>
        private void RefreshRecordText(JsonData jsonData)
        {
            // A null or empty notice list hides the whole record view.
            if (null == jsonData || jsonData.Count < 1)
            {
                _recordScrollRect.gameObject.SetActive(false);
                return;
            }

            _recordScrollRect.gameObject.SetActive(true);

            // Grows the text pool to the notice count, and surplus texts left from a longer
            // earlier list are hidden below.
            GenerateRocordText(jsonData.Count);

            // The template comes from the first notice's id and is used for every row.
            PresetNoticeConfig presetNoticeConfig = PresetNoticeConfig.Get((int)jsonData[0][1]);

            // Sets the height to rows times (cell height plus spacing); for example, 5 rows of 30
            // with a spacing of 4 give 170.
            _recordGridLayoutGroup.GetComponent<RectTransform>()
                .SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    jsonData.Count*(_recordGridLayoutGroup.cellSize.y + _recordGridLayoutGroup.spacing.y));

            for (int i = 0; i < _recordTexts.Count; i++)
            {
                if (i < jsonData.Count)
                {
                    if (!_recordTexts[i].gameObject.activeSelf)
                    {
                        _recordTexts[i].gameObject.SetActive(true);
                    }

                    // Element [2][2] is a comma-separated string whose first two parts are parsed
                    // as ints for TransformItem with a count of 1, and int.Parse throws if either
                    // part is not numeric.
                    string[] rewardParam = ((string)jsonData[i][2][2]).Split(',');
                    var item = ItemTransformer.TransformItem(int.Parse(rewardParam[0]), int.Parse(rewardParam[1]), 1);
                    // Content is filled with [2][0], the activity name, the item name colored by
                    // its quality, and [2][3].
                    _recordTexts[i].text = string.Format(presetNoticeConfig.Content, jsonData[i][2][0],
                        _config.Name,
                        QualityColor.TransToColor(item.ItemName, item.Quality),
                        jsonData[i][2][3]);
                }
                else
                {
                    _recordTexts[i].gameObject.SetActive(false);
                }
            }

            // A value of 1 moves the list to its top.
            _recordScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// 生成记录文本.
        /// </summary>
        private void GenerateRocordText(int count)
        {
            Transform transform = _recordText.transform.parent;
            // Clones only the missing texts under the template's parent, with the template itself
            // as entry 0.
            for (int i = _recordTexts.Count; i < count; i++)
            {
                _recordTexts.Add(Instantiate(_recordText, transform));
            }
        }
    }
}
