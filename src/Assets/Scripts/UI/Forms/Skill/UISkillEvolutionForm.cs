/*
 * Runs the evolution screen for one skill, with three rows of nodes: one row per evolution branch,
 * each node one level of that branch. Clicking a node fills the detail panel through
 * ShowEvolutionSkillInfo. That method reads the branch's JSON arrays from SkillAdaptUpgradeConfig
 * and stores the level, item and coin checks that the learn button later tests. A successful
 * server reply writes the new evolution levels into the role data, redraws and re-selects the
 * learnt node, and updates the player's skill stats.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Core.Data;
using LitJson;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Tools;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.Forms.Skill
{
    public class UISkillEvolutionForm : BaseForm
    {
        [SerializeField]
        private SkillEvolutionIcon[] _skillEvolution1Icons;
        [SerializeField]
        private SkillEvolutionIcon[] _skillEvolution2Icons;
        [SerializeField]
        private SkillEvolutionIcon[] _skillEvolution3Icons;

        [SerializeField]
        private AsynchronousImage _skillIcon;
        [SerializeField]
        private SkillEvolutionIcon _skillEvolutionInfoIcon;
        [SerializeField]
        private Text _skillDesc;

        [SerializeField]
        private PureItemIcon _costItemIcon;
        [SerializeField]
        private Text _costItemNum;
        [SerializeField]
        private PureItemIcon _costCoinIcon;
        [SerializeField]
        private Text _costCoinNum;
        [SerializeField]
        private Text _unlockCondition;

        [SerializeField]
        private GameObject _hasLearnBtn;
        [SerializeField]
        private GameObject _lockBtn;
        [SerializeField]
        private GameObject _learnBtn;

        private RoleData _roleData;
        /// <summary>
        /// Set by ShowEvolutionSkillInfo for the node on display and read by the learn button, so
        /// they describe that node as it was when shown.
        /// </summary>
        private bool _coinEnough = false;
        private bool _levelEnough = false;
        private bool _itemEnough = false;
        private int _skillId;
        private int _skillIndex;
        /// <summary>
        /// Branch (0-based) and level (1-based) of the node on display; the server callback uses
        /// them to find the node to redraw.
        /// </summary>
        private int _evoIndex;
        private int _evoLv;

        public override void Init()
        {
            base.Init();
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // param[0] is the skill id: its hundreds part picks the occupation and its last two
            // digits the slot, e.g. 203 gives occupation value 2 + 1 = 3 and slot index 2.
            _skillId = (int)param[0];
            SkillConfig skillConfig = SkillConfig.Get(_skillId);
            _skillIcon.SetImage(skillConfig.Icon);
            int occupationId = _skillId / 100;

            _skillIndex = _skillId % 100 - 1;
            _roleData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetRoleData((Occupation)occupationId + 1);
            // Node i of a row is level i + 1 of that row's branch.
            for (int i = 0; i < _skillEvolution1Icons.Length; ++i)
            {
                _skillEvolution1Icons[i].Init(_roleData, _skillId, 0, i + 1, this);
            }
            for (int i = 0; i < _skillEvolution2Icons.Length; ++i)
            {
                _skillEvolution2Icons[i].Init(_roleData, _skillId, 1, i + 1, this);
            }
            for (int i = 0; i < _skillEvolution3Icons.Length; ++i)
            {
                _skillEvolution3Icons[i].Init(_roleData, _skillId, 2, i + 1, this);
            }
            // Selects branch 0, level 1 so the detail panel is filled when the form opens.
            _skillEvolution1Icons[0].OnClick();
        }

        public void ShowEvolutionSkillInfo(int evoIndex, int evoLv)
        {
            _evoIndex = evoIndex;
            _evoLv = evoLv;
            // The panel's own icon gets no form, so it only displays.
            _skillEvolutionInfoIcon.Init(_roleData, _skillId, evoIndex, evoLv);

            SkillAdaptUpgradeConfig adaptConfig = SkillAdaptUpgradeConfig.Get(_skillId);
            // Config arrays are indexed [branch][level - 1]; this one holds the skill level
            // required, compared with the role's current level of the skill.
            int skillLvCondition = (int)JsonMapper.ToObject(adaptConfig.Condition)[evoIndex][evoLv - 1];
            _levelEnough = (short)_roleData.SkillsLevel[_skillIndex] >= skillLvCondition;
            _unlockCondition.text = string.Format(GameConst.StringSkillLevelNeed, skillLvCondition);

            int itemNum = (int)JsonMapper.ToObject(adaptConfig.CostItem)[evoIndex][evoLv - 1];
            // The coin cost is parsed from the JSON value's text so it can be read as a ulong.
            ulong coinNum = ulong.Parse(JsonMapper.ToObject(adaptConfig.CostCoin)[evoIndex][evoLv - 1].ToString());
            ConsumableItem costItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(adaptConfig.ItemId);
            TokenItem coin = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem((int)TokenType.COIN);
            _coinEnough = coin.GetAmount() >= coinNum;
            _itemEnough = costItem.CurrentAmount >= itemNum;

            _costItemIcon.Init(costItem);
            _costItemNum.text = NumberFormater.FormatNumber(itemNum) + '/' + string.Format(_itemEnough ? GameConst.StringGreenContent : GameConst.StringRedContent, NumberFormater.FormatNumber(costItem.CurrentAmount));
            _costCoinIcon.Init(coin);
            _costCoinNum.text = NumberFormater.FormatNumber(coinNum) + '/' + string.Format(_coinEnough ? GameConst.StringGreenContent : GameConst.StringRedContent, NumberFormater.FormatNumber(coin.GetAmount()));

            // The three conditions cover every owned level exactly once, so one button is active:
            // with ownEvoLv 1, level 1 shows learnt, level 2 shows learn and level 3 shows locked.
            ObscuredByte ownEvoLv = _roleData.SkillsEvolution[_skillIndex][evoIndex];
            _hasLearnBtn.SetActive(ownEvoLv >= evoLv);
            _lockBtn.SetActive(ownEvoLv < evoLv - 1);
            _learnBtn.SetActive(ownEvoLv == evoLv - 1);
            SkillAdaptConfig skillAdaptConfig = SkillAdaptConfig.Get((int)JsonMapper.ToObject(adaptConfig.Adapt)[evoIndex]);
            // The branch's description template is filled with this level's parameter.
            _skillDesc.text = string.Format(skillAdaptConfig.AdaptDesc, JsonMapper.ToObject(adaptConfig.Param)[evoIndex][evoLv - 1]);
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case ("Close"):
                    this.CloseForm();
                    break;

                // Checks run in the order level, item, coin, and only the first failure shows a
                // tip; touch is then disabled until SkillEvolutionServerBack re-enables it.
                case ("Get_Btn"):
                    if (!_levelEnough)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One("技能等级不足", true);
                        return;
                    }
                    if (!_itemEnough)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedItem, true);
                        return;
                    }
                    if (!_coinEnough)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringNeedCoin, true);
                        return;
                    }
                    DisableFormTouch();
                    // The server takes 1-based slot and branch numbers.
                    ConnectServer.Instance.GetRoleSkillEvolutionUp((int)_roleData.DataBaseId, _skillIndex + 1, _evoIndex + 1, SkillEvolutionServerBack);
                    break;

                default:
                    break;
            }
        }

        private void SkillEvolutionServerBack(int code, JsonData data)
        {
            // Touch is re-enabled before the code check, so the form is usable again after a
            // failed reply too.
            this.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                return;
            }

            if (data.Keys.Contains("z"))
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
            }
            if (data.Keys.Contains("y"))
            {
                // Each element of y is the new level of branch i of this skill.
                for (int i = 0; i < data["y"].Count; ++i)
                {
                    _roleData.EvolveSkill(_skillIndex, i, (int)data["y"][i]);
                }

                // Refresh redraws the learnt node from the updated role data, and OnClick re-runs
                // ShowEvolutionSkillInfo, so costs, checks and buttons move to the new state.
                switch (_evoIndex)
                {
                    case 0:
                        _skillEvolution1Icons[_evoLv - 1].Refresh().OnClick();
                        break;

                    case 1:
                        _skillEvolution2Icons[_evoLv - 1].Refresh().OnClick();
                        break;

                    case 2:
                        _skillEvolution3Icons[_evoLv - 1].Refresh().OnClick();
                        break;
                }
                MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(_roleData.RoleOccupation).MainPlayerStatus.UpdateSkillLevel();
            }
        }
    }
}
