/*
 * Runs a card-flop activity popup. On show it reads the activity's draw-card config, shows the
 * lucky prize and up to five reward icons, resets the cards and asks the server for the player's
 * used free flops and luck value. A tap on a card goes through FlopCard. That flops for free while
 * free flops remain, or when enough of the configured token is held; otherwise it opens the
 * item-buy form. The flop request goes out half a second after a particle effect. The reply fixes
 * the chosen card's reward, and the other cards get the remaining reward entries in random order.
 * A chain of Invoke timers then reveals the other cards and flips every card back, with
 * _isCardFlopOver blocking clicks and new flops until FlopCardEnd clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class UIActivityFlopCardForm : BaseFormWithHelp
    {
        [SerializeField] private ActivityBar _activityBar;
        [SerializeField] private Transform _luckItemParentTransform;
        [SerializeField] private Text _luckItemNameText;
        /// <summary>
        /// Pooled icon for the lucky prize; it is set to null on hide so ShowReward fetches a fresh
        /// one on the next show.
        /// </summary>
        private DisplayRewardItemIcon _luckyItemIcon;
        [SerializeField] private Text _myluckyText;
        [SerializeField] private Text _luckInfoText;
        [SerializeField] private FlopCard[] _cards;
        [SerializeField] private Transform _iconParentTransform;
        private List<DisplayRewardItemIcon> _rewardItemIcons;
        /// <summary>
        /// Set from param[0] on show; every server call in the form uses its ActivityId.
        /// </summary>
        private ActivityData _activityData;
        private ActvDrawCardConfig _config;
        private int _myLucky;
        /// <summary>
        /// Number of free flops already used, compared against _config.FreeCount to get the free
        /// flops left.
        /// </summary>
        private int _myFreeCount;
        /// <summary>
        /// Parsed _config.ItemList. Indexes 0 to 2 of each entry feed
        /// ItemTransformer.TransformItem, and index 5 is the item quality.
        /// </summary>
        private JsonData _rewardJsonData;
        /// <summary>
        /// True from the moment the other cards are revealed until FlopCardEnd; while set, OnClick
        /// and FlopCard do nothing.
        /// </summary>
        private bool _isCardFlopOver = false;
        /// <summary>
        /// Card being flopped, kept across the coroutine, the server reply and the timed Invoke
        /// callbacks.
        /// </summary>
        private int _tempIndex;


        public override void Init()
        {
            base.Init();
            // The capacity of 5 matches the cap on shown rewards in ShowReward.
            _rewardItemIcons = new List<DisplayRewardItemIcon>(5);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _activityData = param[0] as ActivityData;
            _activityBar.Init(_activityData);
            _config = ActvDrawCardConfig.Get(_activityData.ConfigId);
            _rewardJsonData = JsonMapper.ToObject(_config.ItemList);
            ShowReward();
            ResetCards();
            // Touch stays off until OnActivityInfoBack, so no card can be flopped before the free
            // count and luck are known.
            DisableFormTouch();
            ConnectServer.Instance.GetActivityInfo(_activityData.ActivityId, OnActivityInfoBack);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _rewardItemIcons.Count; i++)
            {
                PoolHandler.Instance.RecycleItemIcon(_rewardItemIcons[i]);
            }
            // Emptying the list lets GenerateRewardItem refill it from the pool on the next show.
            _rewardItemIcons.Clear();
            PoolHandler.Instance.RecycleItemIcon(_luckyItemIcon);
            _luckyItemIcon = null;
            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].RecycleItemIcon();
            }
        }

        /// <summary>
        /// The reply is an array holding the used free flops at [0] and the luck value at [1]. On
        /// an error code the form closes.
        /// </summary>
        private void OnActivityInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                CloseForm();
                Debug.LogError(code);
                return;
            }
            _myFreeCount = (int)jsonData[0];
            _myLucky = (int)jsonData[1];
            RefreshLuckyText();
            RefreshCards();
        }

        /// <summary>
        /// With FreeCount 3 and 1 used, each card shows 2 free flops. Once all 3 are used, the
        /// cards show the token item and its cost instead.
        /// </summary>
        private void RefreshCards()
        {
            if (_myFreeCount < _config.FreeCount)
            {
                for (int i = 0; i < _cards.Length; i++)
                {
                    _cards[i].Reset(_config.FreeCount - _myFreeCount);
                }
            }
            else
            {
                var item = ItemTransformer.TransformItem(_config.ItemType, _config.ItemId, _config.Cost);
                for (int i = 0; i < _cards.Length; i++)
                {
                    _cards[i].ResetToken(item);
                }
            }
        }

        /// <summary>
        /// Clears the reveal flag and sets every card's Y rotation back to zero, giving the card
        /// its index and the free count.
        /// </summary>
        private void ResetCards()
        {
            _isCardFlopOver = false;
            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].Init(i, _config.FreeCount);
                _cards[i].transform.SetLocalRotateY(0);
            }
        }

        private void RefreshLuckyText()
        {
            _myluckyText.text = _myLucky.ToString();
        }

        /// <summary>
        /// Only the first five reward entries get icons; with 8 entries, 5 are shown. Element 3 of
        /// LuckyItem is the lucky prize's quality.
        /// </summary>
        private void ShowReward()
        {
            _luckInfoText.text = string.Format(GameConst.StringFlopCardInfoText, _config.LuckyLimit);
            if (_luckyItemIcon == null)
            {
                _luckyItemIcon = PoolHandler.Instance.GetDisplayItemIcon(_luckItemParentTransform);
            }
            _luckyItemIcon.Init(ItemTransformer.TransformItem(_config.LuckyItem), ItemIconOption.HideNameEnableTouch, (ItemQuality)_config.LuckyItem[3]);
            _luckItemNameText.text = _luckyItemIcon.GetItemName();
            var rewardCount = Mathf.Min(_rewardJsonData.Count, 5);
            // The list is empty here because OnFormHide clears it, so afterwards it holds exactly
            // rewardCount icons.
            GenerateRewardItem(rewardCount);
            for (int i = 0; i < _rewardItemIcons.Count; i++)
            {
                if (i < rewardCount)
                {
                    if (!_rewardItemIcons[i].gameObject.activeSelf)
                    {
                        _rewardItemIcons[i].gameObject.SetActive(true);
                    }
                    _rewardItemIcons[i].Init(ItemTransformer.TransformItem((int)_rewardJsonData[i][0], (int)_rewardJsonData[i][1], (int)_rewardJsonData[i][2]), ItemIconOption.HideNameEnableTouch, (ItemQuality)(int)_rewardJsonData[i][5]);
                }
                else
                {
                    _rewardItemIcons[i].gameObject.SetActive(false);
                }
            }
        }

        private void GenerateRewardItem(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _rewardItemIcons.Add(PoolHandler.Instance.GetDisplayItemIcon(_iconParentTransform));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Clicks, including Close, are ignored while the cards are revealed.
            if (_isCardFlopOver)
            {
                return;
            }
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;

                case "Reward":
                    ShowForm(UIFormId.UIActivityTokenRewardInfoForm, ItemTransformer.TransformItems(_rewardJsonData));
                    break;
            }
        }

        public void FlopCard(int cardIndex)
        {
            if (_isCardFlopOver)
            {
                return;
            }
            // Free flops are used first, then the token cost; if neither is available the buy form
            // for the token opens.
            if (_config.FreeCount - _myFreeCount > 0)
            {
                Flop(cardIndex);
            }
            else if (InventoryManager.Instance.IsTokenEnough(_config.ItemId, (ulong)_config.Cost))
            {
                Flop(cardIndex);
            }
            else
            {
                ShowForm(UIFormId.UIItemBuyForm, InventoryManager.Instance.GetTokenItem(_config.ItemId));
            }
        }

        /// <summary>
        /// Touch is disabled for the whole flop. The coroutine delays the server call by 0.5 s so
        /// the particle plays before the reply arrives.
        /// </summary>
        private void Flop(int cardIndex)
        {
            _tempIndex = cardIndex;
            DisableFormTouch();
            _cards[_tempIndex].PlayParticle();
            StartCoroutine(GetFlopCardBack(0.5f));
        }

        private IEnumerator GetFlopCardBack(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // The server numbers cards from 1, hence the + 1.
            ConnectServer.Instance.GetAcitivityAction(_activityData.ActivityId, UrlData.ActivityAction.FlopCard, _tempIndex + 1, OnFlopCardBack);
        }

        /// <summary>
        /// The reply may carry "z", a token refresh. It always carries "d" (items to add), "y"
        /// (used free flops and luck) and "c" (the 1-based reward index for the chosen card). "m"
        /// equal to 1 shows the lucky-reward tip and lights the personal mail red dot.
        /// </summary>
        private void OnFlopCardBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }

            if (jsonData.Keys.Contains("z"))
            {
                InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            }
            InventoryManager.Instance.AddItemByJson(jsonData["d"], true);
            _myFreeCount = (int)jsonData["y"][0];
            _myLucky = (int)jsonData["y"][1];
            if ((int)jsonData["m"] == 1)
            {
                TipControl.Instance.Tip_One(GameConst.StringCardLuckyRewardText, true);
                RedTipControl.Instance.SetServerRedDotActive(RedDotType.MailRed, (int)RedMailCountType.Personal);
            }
            RefreshLuckyText();
            // Pool of reward indexes so that no two cards show the same entry; it needs at least
            // as many entries as cards.
            List<int> rewardIndexs = new List<int>(_rewardJsonData.Count);
            for (int i = 0; i < _rewardJsonData.Count; i++)
            {
                rewardIndexs.Add(i);
            }
            // With 6 entries and c = 3, entry 2 goes to the chosen card and leaves the pool. The
            // other cards then draw at random, without repeats, from 0, 1, 3, 4 and 5.
            var _flopIndex = (int)jsonData["c"][0] - 1;
            _cards[_tempIndex].ResetRewardItem(ItemTransformer.TransformItem((int)_rewardJsonData[_flopIndex][0], (int)_rewardJsonData[_flopIndex][1], (int)_rewardJsonData[_flopIndex][2]));
            rewardIndexs.Remove(_flopIndex);
            for (int i = 0; i < _cards.Length; i++)
            {
                if (i != _tempIndex)
                {
                    var index = Random.Range(0, rewardIndexs.Count);
                    var newIndex = rewardIndexs[index];
                    rewardIndexs.RemoveAt(index);
                    _cards[i].ResetRewardItem(ItemTransformer.TransformItem((int)_rewardJsonData[newIndex][0], (int)_rewardJsonData[newIndex][1], (int)_rewardJsonData[newIndex][2]));
                }
            }
            // The chosen card turns first; the others follow 1 s later in FlopOtherCards.
            _cards[_tempIndex].FlopOver();
            DisableFormTouch();
            Invoke("FlopOtherCards", 1f);
        }

        /// <summary>
        /// After the reveal, touch returns after 1 s and the cards flip back on their own after 1.5
        /// s unless FlopBackCard is called earlier.
        /// </summary>
        private void FlopOtherCards()
        {
            for (int i = 0; i < _cards.Length; i++)
            {
                if (i != _tempIndex)
                {
                    _cards[i].FlopOver();
                }
            }
            _isCardFlopOver = true;
            Invoke("EnableFormTouch", 1f);
            Invoke("CheckFlopCard", 1.5f);
        }

        private void CheckFlopCard()
        {
            if (_isCardFlopOver)
            {
                FlopBackCard();
            }
        }

        /// <summary>
        /// While the reveal is active, it cancels every pending Invoke on this component, including
        /// the automatic CheckFlopCard. It then updates the cards to the new free or token state,
        /// turns them back and ends the flop after 1 s. Otherwise it polls again every 0.5 s.
        /// </summary>
        public void FlopBackCard()
        {
            if (_isCardFlopOver)
            {
                CancelInvoke();
                RefreshCards();
                FlopBackCards();
                DisableFormTouch();
                Invoke("FlopCardEnd", 1f);
            }
            else
            {
                Invoke("CheckFlopCard", 0.5f);
            }
        }

        private void FlopBackCards()
        {
            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].FlopBack();
            }
        }

        /// <summary>
        /// Touch is restored only while FormCanvas is enabled, so a form hidden in the meantime
        /// stays untouchable.
        /// </summary>
        private void FlopCardEnd()
        {
            _isCardFlopOver = false;
            if (FormCanvas.enabled)
            {
                EnableFormTouch();
            }
        }
    }
}
