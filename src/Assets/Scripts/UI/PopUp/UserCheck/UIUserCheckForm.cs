/*
 * Shows another player's profile from the JSON reply passed on show: name, level, combat power and
 * one set of pages per role. OnFormShow loads the data, builds a shared pet container and one
 * hidden BasePlayer per role, then calls ShowRole. ShowRole puts the chosen role into the select
 * bar and opens the current page for it. Tab buttons change _page and role buttons change the
 * role, both going through ShowRole. OnFormHide undoes the show: pages are closed, players and
 * pets recycled, the list cleared and the model destroyed.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.UserInFo;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.UserCheck
{
    /// <summary>
    /// 查看其他玩家：名字、等级、战力，各职业的装备(角色)、技能、法宝、灵翼页
    /// </summary>
    public class UIUserCheckForm : BaseForm
    {
        [SerializeField]
        private UserSelectBar _selectBar;

        [SerializeField]
        private GameObject[] _roleButtons;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _combatPowerText;

        [SerializeField]
        private UserRole _userRole;

        [SerializeField]
        private UserSkill _userSkill;

        [SerializeField]
        private UserTrump _userTrump;

        [SerializeField]
        private UserWing _userWing;

        private readonly EnemyPlayerData _playerData = new EnemyPlayerData();

        /// <summary>
        /// Rebuilt on each show and cleared on hide; its index matches the role buttons.
        /// </summary>
        private readonly List<BasePlayer> _players = new List<BasePlayer>(3);

        private PetContainer _petContainer;

        private string _page = "RoleTab";

        /// <summary>
        /// Kept across shows, so the trump page's one-time Init runs only once per form lifetime.
        /// </summary>
        private bool _trumpInit;

        /// <summary>
        /// param[0]：查看玩家接口(/user/data)返回的玩家数据
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            JsonData jsonData = (JsonData)param[0];
            // The 'i' field, when present, is parsed as the player id; otherwise 0 is passed.
            _playerData.Load(jsonData.Keys.Contains("i") ? long.Parse(jsonData["i"].ToString()) : 0, jsonData);
            _nameText.text = _playerData.GetLevelString() + " " + _playerData.PlayerName;
            _combatPowerText.text = _playerData.ServerCombatPower.ToString();
            // One pet container is shared by every role player built below.
            _petContainer = new PetContainer();
            _petContainer.Init(_playerData);
            for (int i = 0; i < _playerData.RolesData.Count; i++)
            {
                BasePlayer player = PlayerFactory.CreatePlayer(_playerData.RolesData[i].RoleOccupation);
                player.Init(_playerData, _playerData.RolesData[i], FightingCamp.Neutral, _petContainer);
                player.gameObject.SetActive(false);
                _players.Add(player);
            }
            for (int i = 0; i < _roleButtons.Length; i++)
            {
                // Only as many role buttons show as there are roles.
                _roleButtons[i].SetActive(i < _players.Count);
            }
            // Each show starts on the role page with the first role.
            _page = "RoleTab";
            ShowRole(0);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Pages are hidden first, while the current player is still set, because the role page
            // is only closed when a player is selected.
            HidePages();
            for (int i = 0; i < _players.Count; i++)
            {
                _players[i].Recycle();
            }
            // Clearing keeps the next show from adding to the old players.
            _players.Clear();
            _selectBar.CurrentPlayer = null;
            _petContainer.Recycle();
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "RoleTab":
                case "SkillTab":
                case "TrumpTab":
                case "WingTab":
                    _page = button.name;
                    // Keeps the current role; if none is set, IndexOf gives -1 and ShowRole does
                    // nothing.
                    ShowRole(_players.IndexOf(_selectBar.CurrentPlayer));
                    break;
                case "Role1":
                case "Role2":
                case "Role3":
                    // The fifth character picks the role: 'Role2' gives '2' - '1' = 1.
                    ShowRole(button.name[4] - '1');
                    break;
            }
        }

        private void HidePages()
        {
            // The role page is closed through CloseUI only when it is open and a player is
            // selected.
            if (_userRole.gameObject.activeSelf && _selectBar.CurrentPlayer != null)
            {
                _userRole.CloseUI();
            }
            _userRole.gameObject.SetActive(false);
            _userSkill.gameObject.SetActive(false);
            _userTrump.gameObject.SetActive(false);
            _userWing.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示第index个职业的当前页
        /// </summary>
        private void ShowRole(int index)
        {
            // Out-of-range indices, including -1, leave the form unchanged.
            if (index < 0 || index >= _players.Count)
            {
                return;
            }
            HidePages();
            // The select bar carries the shown player to the role and skill pages.
            _selectBar.CurrentPlayer = _players[index];
            RoleData roleData = _players[index].RoleData;
            switch (_page)
            {
                case "RoleTab":
                    _userRole.ShowRoleUI(_selectBar);
                    break;
                case "SkillTab":
                    _userSkill.ShowSkill(_selectBar);
                    break;
                case "TrumpTab":
                    if (!_trumpInit)
                    {
                        _userTrump.Init();
                        _trumpInit = true;
                    }
                    _userTrump.InitSummary(roleData);
                    break;
                case "WingTab":
                    _userWing.ShowWing(roleData);
                    break;
            }
        }
    }
}
