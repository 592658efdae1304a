/*
 * Shows guild skills in two tabs, one for skills the guild level has opened and one for all
 * configured skills, together with the guild's money and reputation. The skill config lists are
 * built once from GuildSkillConfig. After that, every show requests the guild's skill data from
 * the server. The callback stores that reply, fills both item pools, marks the form initialised,
 * then syncs the panels, totals and red dots. Toggle changes only switch panels, unless _skillInit
 * was cleared through SkillInit; in that case they fetch the data again.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tools;

namespace Assets.Scripts.UI.PopUp.Guild {
    public class UiGuildSkillForm : BaseForm
    {
        [Header("工会技能")]
        [SerializeField] private GuildSkillItem _guildSkillLearnItem;
        [SerializeField] private Transform _guildSkillLearnParent;
        [SerializeField] private GuildSkillItem _guildSkillStudyItem;
        [SerializeField] private Transform _guildSkillStudyParent;
        [SerializeField] private GameObject _guildSkillLearnPanel;
        [SerializeField] private GameObject _guildSkillStudyPanel;
        [SerializeField] private Toggle _guildSkillLearnToggle;
        [SerializeField] private Toggle _guildSkillStudyToggle;
        [SerializeField] private Text _guildSkillReputation;
        [SerializeField] private Text _guildSkillMoney;
        [SerializeField] private GameObject _guildLearnSkillOther;
        [SerializeField] private GameObject _guildStudySkillOther;
        [SerializeField] private GameObject _skillLearnRedDot;
        [SerializeField] private GameObject _skillStudyRedDot;

        /// <summary>
        /// Server reply. Element 0 maps skill ids, as strings, to the value passed on as
        /// reputation; element 1 maps them to the value passed on as contribution.
        /// </summary>
        private JsonData _serverSkills;
        /// <summary>
        /// Set after a successful reply; while it is false, any toggle change requests the skill
        /// data again.
        /// </summary>
        private bool _skillInit;
        private readonly List<GuildSkillConfig> _skillLearns = new List<GuildSkillConfig>();
        private readonly List<GuildSkillConfig> _skillStudys = new List<GuildSkillConfig>();
        /// <summary>
        /// Each pool starts with its template and must line up with its parent's children, because
        /// InstantiateSkillItem appends clones in child order.
        /// </summary>
        private readonly List<GuildSkillItem> _skillLearnItems = new List<GuildSkillItem>();
        private readonly List<GuildSkillItem> _skillStudyItems = new List<GuildSkillItem>();
        /// <summary>
        /// Read from DataManager on each access, so level, money and reputation are current.
        /// </summary>
        private GuildData guildData
        {
            get
            {
                return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData;
            }
        }
        public bool SkillInit { set { _skillInit = value; } }
        /// <summary>
        /// The setters call SetActive only when the state actually changes.
        /// </summary>
        public bool SkillLearnRedDot
        {
            get { return _skillLearnRedDot.activeSelf; }
            set
            {
                if (_skillLearnRedDot.activeSelf != value)
                {
                    _skillLearnRedDot.SetActive(value);
                }
            }
        }
        public bool SkillStudyRedDot
        {
            get { return _skillStudyRedDot.activeSelf; }
            set
            {
                if (_skillStudyRedDot.activeSelf != value)
                {
                    _skillStudyRedDot.SetActive(value);
                }
            }
        }
        public override void Init()
        {
            base.Init();
            _skillLearnItems.Add(_guildSkillLearnItem);
            _skillStudyItems.Add(_guildSkillStudyItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowGuildSkills();
        }
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                default:
                    break;
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
        }

        void ShowGuildSkills()
        {
            // The lists are built only while both are empty, so they reflect the guild level seen
            // at the first show for the life of this form object. Every config goes into the study
            // list. Only skills whose OpenLevel the guild has reached go into the learn list; a
            // level 3 guild gets those with OpenLevel up to 3.
            if(_skillStudys.Count == 0 && _skillLearns.Count == 0)
            {
                foreach (GuildSkillConfig skill in GuildSkillConfig.GetValues())
                {
                    if (!_skillStudys.Contains(skill))
                    {
                        _skillStudys.Add(skill);
                    }

                    if (guildData.GuildLv < skill.OpenLevel)
                    {
                        continue;
                    }

                    if (!_skillLearns.Contains(skill))
                    {
                        _skillLearns.Add(skill);
                    }
                }
            }
            // The learn tab is selected again on each show.
            _guildSkillLearnToggle.isOn = true;

            DisableFormTouch();
            // Requested on every show, whatever _skillInit holds.
            ConnectServer.Instance.GetGuildSkill(GuildSkillsServerBack);
        }

        void RefreshGuildSkillLearn()
        {
            InstantiateSkillItem(_guildSkillLearnParent, _guildSkillLearnItem, _skillLearns.Count, _skillLearnItems);
            for (int i = 0; i < _skillLearns.Count; i++)
            {
                GuildSkillItem item = _skillLearnItems[i];
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    int contribution = 1;
                    int reputation = 0;
                    // When the reply lacks the id, the defaults are contribution 1 and reputation
                    // 0. For id 12 and the reply [{"12":3},{"12":5}], the item gets contribution 5
                    // and reputation 3.
                    if (_serverSkills.Count > 0 && _serverSkills[0] != null && _serverSkills[0].Keys.Contains(_skillLearns[i].Id.ToString()))
                    {
                        reputation = (int)_serverSkills[0][_skillLearns[i].Id.ToString()];
                    }
                    if (_serverSkills.Count > 1 && _serverSkills[1] != null && _serverSkills[1].Keys.Contains(_skillLearns[i].Id.ToString()))
                    {
                        contribution = (int)_serverSkills[1][_skillLearns[i].Id.ToString()];
                    }

                    item.InitLearnSkill(guildData.GuildLv, contribution, reputation, _skillLearns[i]);
                }
            }
        }

        void RefreshGuildSkillStudy()
        {
            InstantiateSkillItem(_guildSkillStudyParent, _guildSkillStudyItem, _skillStudys.Count, _skillStudyItems);
            for (int i = 0; i < _skillStudys.Count; i++)
            {
                GuildSkillItem item = _skillStudyItems[i];
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    int contribution = 1;
                    // Only element 1 is read here, giving the contribution, which defaults to 1.
                    if (_serverSkills.Count > 1 && _serverSkills[1].Keys.Contains(_skillStudys[i].Id.ToString()))
                    {
                        contribution = (int)_serverSkills[1][_skillStudys[i].Id.ToString()];
                    }

                    item.InitStudySkill(guildData.GuildLv, contribution, _skillStudys[i]);
                }
            }
        }

        /// <summary>
        /// Clones the template for each index from the current child count up to count, then hides
        /// children at count and above. With 1 child and count 4, three clones are added; a later
        /// count of 2 hides children 2 and 3. The callers reactivate the rows they show.
        /// </summary>
        void InstantiateSkillItem(Transform parent, GuildSkillItem item, int count, List<GuildSkillItem> items)
        {
            for (int i = parent.childCount; i < count; i++)
            {
                items.Add(Instantiate(item, parent));
            }
            for (int i = count; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void OnSkillToggleChange(bool flag)
        {
            // The flag argument is ignored; each panel follows its own toggle's isOn.
            _guildSkillLearnPanel.SetActive(_guildSkillLearnToggle.isOn);
            _guildLearnSkillOther.SetActive(_guildSkillLearnToggle.isOn);
            _guildSkillStudyPanel.SetActive(_guildSkillStudyToggle.isOn);
            _guildStudySkillOther.SetActive(_guildSkillStudyToggle.isOn);
            if (!_skillInit)
            {
                DisableFormTouch();
                ConnectServer.Instance.GetGuildSkill(GuildSkillsServerBack);
            }
        }

        void GuildSkillsServerBack(int code, JsonData data)
        {
            EnableFormTouch();

            if (code != 0)
            {
                ErrorCode.GuildOperateErrorTips(code);
                CloseForm();
                return;
            }

            _serverSkills = data;
            // Form-level dots are cleared here, then rebuilt from the items by RefreshGuildMoney
            // and RefreshReputation below.
            SkillLearnRedDot = false;
            SkillStudyRedDot = false;
            RefreshGuildSkillLearn();
            RefreshGuildSkillStudy();

            // Must be set before OnSkillToggleChange; otherwise that call would send the request
            // again, and every reply would trigger another.
            _skillInit = true;
            OnSkillToggleChange(true);
            RefreshGuildMoney();
            RefreshReputation();
        }

        public void RefreshSkillRedDot(int funcFlag)
        {
            // funcFlag 0 targets the learn tab and any other value the study tab. The form's dot
            // is cleared, then each item updates its own through UpdateRedDot. The item pools are
            // indexed up to the config count, so a server reply must have filled them first.
            int count = funcFlag == 0 ? _skillLearns.Count : _skillStudys.Count;
            if (funcFlag == 0)
            {
                SkillLearnRedDot = false;
            }
            else
            {
                SkillStudyRedDot = false;
            }
            List<GuildSkillItem> items = funcFlag == 0 ? _skillLearnItems : _skillStudyItems;
            for (int i = 0; i < count; i++)
            {
                items[i].UpdateRedDot();
            }
        }

        public void RefreshGuildMoney()
        {
            int currentMoney = guildData.GuildMoney;
            _guildSkillMoney.text = NumberFormater.FormatNumber(currentMoney);
            // Study-tab dots are updated only for admins (IsAddmin) and only when there is at
            // least one configured skill.
            if (guildData.IsAddmin && _skillStudys.Count > 0)
            {
                RefreshSkillRedDot(1);
            }
        }

        public void RefreshReputation()
        {
            ulong reputation = guildData.GuildReputation;
            _guildSkillReputation.text = NumberFormater.FormatNumber(reputation);
            // Learn-tab dots are updated only when the guild has at least one opened skill.
            if (_skillLearns.Count > 0)
            {
                RefreshSkillRedDot(0);
            }
        }
    }
}
