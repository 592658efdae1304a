/*
 * Shows guild battle attack and defend logs in two panels switched by toggles. Each time the form
 * is shown it fills both lists from the guild data through the base ShowListItems helper, with the
 * serialized text as the template, and shows each list's empty marker when it has no logs. The
 * attack tab is then selected. A change on either toggle sets both panels from the toggles'
 * current isOn values rather than from the passed flag.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class UIGuildBattleLogListForm : BaseForm
    {
        [SerializeField]
        private Toggle _attackToggle;

        [SerializeField]
        private Toggle _defendToggle;

        [SerializeField]
        private GameObject _attackPanel;

        [SerializeField]
        private GameObject _defendPanel;

        [SerializeField]
        private Text _attackLogItem;

        [SerializeField]
        private Text _defendLogItem;

        [SerializeField]
        private GameObject _attackNoLog;

        [SerializeField]
        private GameObject _defendNoLog;

        /// <summary>
        /// Text pools whose first entry is the serialized template, added in Init.
        /// </summary>
        private List<Text> _attackLogItems = new List<Text>();

        private List<Text> _defendLogItems = new List<Text>();

        public override void Init()
        {
            base.Init();
            _attackLogItems.Add(_attackLogItem);
            _defendLogItems.Add(_defendLogItem);
            _attackToggle.onValueChanged.AddListener(OnToggleChange);
            _defendToggle.onValueChanged.AddListener(OnToggleChange);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            var guildData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData;
            ShowLogs(_attackLogItems, _attackLogItem, _attackNoLog, guildData.GetAttackLogs());
            ShowLogs(_defendLogItems, _defendLogItem, _defendNoLog, guildData.GetDefendLogs());
            _attackToggle.isOn = true;
            // Called directly because setting isOn to a value the toggle already has does not
            // raise onValueChanged, so the panels would otherwise keep their old state.
            OnToggleChange(true);
        }

        private void ShowLogs(List<Text> items, Text template, GameObject noLog, List<GuildBattleLog> logs)
        {
            // Text item i gets logs[i].Content; the lambda reads the logs list passed to this
            // call.
            ShowListItems(items, template, logs.Count, (item, i) => item.text = logs[i].Content);
            noLog.SetActive(logs.Count == 0);
        }

        public void OnToggleChange(bool flag)
        {
            _attackPanel.SetActive(_attackToggle.isOn);
            _defendPanel.SetActive(_defendToggle.isOn);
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
    }
}
