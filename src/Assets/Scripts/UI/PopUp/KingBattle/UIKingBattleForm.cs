/*
 * Hosts four tab panels and feeds them one KingBattleData parsed from the info request. Showing
 * the form takes the tab from the first parameter (default 0) and requests data. The callback
 * builds _data, updates the reward red dot and shows that tab. Switching a toggle on calls
 * ShowTab, which activates one panel and hands it what it needs. Buttons are routed by name, and
 * any unmatched name goes to the shop panel.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    /// <summary>
    /// 王者争霸赛界面：页签0争霸赛、1公会福利、2霸主之力、3争霸商店（打开参数为页签）
    /// </summary>
    public class UIKingBattleForm : BaseForm
    {
        [SerializeField]
        private KingBattlePanel _battlePanel;

        [SerializeField]
        private KingGuildPanel _guildPanel;

        [SerializeField]
        private KingPowerPanelOld _powerPanel;

        [SerializeField]
        private KingShopPanel _shopPanel;

        /// <summary>
        /// 页签，顺序同上
        /// </summary>
        [SerializeField]
        private Toggle[] _tabToggles;

        /// <summary>
        /// 公会福利页签上的红点
        /// </summary>
        [SerializeField]
        private GameObject _rewardRedDot;

        private KingBattleData _data;

        /// <summary>
        /// Index into _tabToggles and the panel order, so it must be below _tabToggles.Length.
        /// </summary>
        private int _currentTab;

        public override void Init()
        {
            base.Init();
            _battlePanel.Init();
            _guildPanel.Init();
            _powerPanel.Init();
            _shopPanel.Init();
            for (int i = 0; i < _tabToggles.Length; i++)
            {
                // Copied into a local because a for-loop variable is shared; without the copy,
                // every listener would see i's final value.
                int tab = i;
                _tabToggles[i].onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        ShowTab(tab);
                    }
                });
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Must be a boxed int in range, because the callback uses it to index _tabToggles.
            _currentTab = param != null && param.Length > 0 ? (int)param[0] : 0;
            ReqServerData();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _battlePanel.HideRenderTexture();
            Recycle();
            _shopPanel.Recycle();
        }

        /// <summary>
        /// 请求争霸赛数据，返回后刷新当前页签
        /// </summary>
        public void ReqServerData()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetKingBattleInfo(KingBattleInfoBack);
        }

        private void KingBattleInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingBattleErrorTips(code);
                CloseForm();
                return;
            }
            _data = new KingBattleData(jsonData);
            UpdateRewardRedDot();
            // Setting isOn to a value it already has raises no change event, so ShowTab is called
            // directly. Otherwise turning the toggle on fires the listener, which calls ShowTab.
            if (_tabToggles[_currentTab].isOn)
            {
                ShowTab(_currentTab);
            }
            else
            {
                _tabToggles[_currentTab].isOn = true;
            }
        }

        private void ShowTab(int tab)
        {
            _currentTab = tab;
            _battlePanel.gameObject.SetActive(tab == 0);
            _guildPanel.gameObject.SetActive(tab == 1);
            _powerPanel.gameObject.SetActive(tab == 2);
            _shopPanel.gameObject.SetActive(tab == 3);
            // Before the first answer arrives, only panel visibility changes.
            if (_data == null)
            {
                return;
            }
            switch (tab)
            {
                // The battle and guild panels get the data and this form, the power panel only the
                // data, and the shop panel only this form.
                case 0:
                    _battlePanel.Show(_data, this);
                    break;
                case 1:
                    _guildPanel.Show(_data, this);
                    break;
                case 2:
                    _powerPanel.Show(_data);
                    break;
                case 3:
                    _shopPanel.Show(this);
                    break;
            }
        }

        /// <summary>
        /// 回收依赖争霸赛数据的面板（重新请求数据前调用）
        /// </summary>
        public void Recycle()
        {
            // The shop panel is left out here; OnFormHide recycles it separately.
            _battlePanel.Recycle();
            _guildPanel.Recycle();
            _powerPanel.Recycle();
        }

        /// <summary>
        /// 本公会占领后有未领取的福利时显示红点
        /// </summary>
        public void UpdateRewardRedDot()
        {
            // The dot shows only when all four hold: an occupier exists, State is End, the
            // occupier's GuildId equals the player's GuilDId, and rewards are not yet received.
            _rewardRedDot.SetActive(_data.PlayerId > 0 && _data.State == KingBattleState.End &&
                                    _data.GuildId == MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuilDId &&
                                    !_data.HasRecieveRewards);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Challenge":
                    _battlePanel.Chanllenge();
                    break;
                case "Worship":
                    _battlePanel.Worship();
                    break;
                case "Recieve":
                    _guildPanel.Recieve();
                    break;
                default:
                    _shopPanel.OnClick(button);
                    break;
            }
        }
    }
}
