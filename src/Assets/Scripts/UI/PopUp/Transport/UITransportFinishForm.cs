/*
 * Shows the result of a finished transport: the top section holds the car's kept and lost rewards,
 * and a list below shows each rob event. ShowTransportInfo splits the server array: event 0
 * records fill the top section, and every other record goes to _robLogs. ShowRobLogs then renders
 * those records with a pool of TransportLogItem rows cloned from the template. The reward math
 * matches TransportLogItem: base amounts scaled by factor/1000.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using LitJson;
using Assets.Scripts.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Customs;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UITransportFinishForm : BaseForm
    {
        [SerializeField]
        private Text _transportTittle;

        [SerializeField]
        private PureItemIcon[] _rewardIcons;

        [SerializeField]
        private Text[] _rewardNums;

        [SerializeField]
        private Text[] _rewardMinus;

        [SerializeField]
        private TransportLogItem _logItem;

        [SerializeField]
        private GameObject _noLogs;

        [SerializeField]
        private Transform _parentTransform;

        /// <summary>
        /// Row pool: the template placed in the scene is its first element, and clones are appended
        /// and never removed, so rows are reused across shows.
        /// </summary>
        private List<TransportLogItem> _logItems = new List<TransportLogItem>();
        /// <summary>
        /// Records other than event 0 from the last ShowTransportInfo call; the list is cleared at
        /// the start of that call.
        /// </summary>
        private List<JsonData> _robLogs = new List<JsonData>();

        public override void Init()
        {
            base.Init();
            // Registering the template as the first pooled row lets ShowRobLogs use it before
            // cloning any.
            _logItems.Add(_logItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            if (param != null && param.Length > 0)
            {
                ShowTransportInfo((JsonData)param[0]);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
            case "Close":
                CloseForm();
                break;
            }
        }

        private void ShowTransportInfo(JsonData serverData)
        {
            _robLogs.Clear();
            for (int i = 0; i < serverData.Count; i++)
            {
                JsonData data = serverData[i];
                int eventName = (int)data[0];
                // Each event 0 record rewrites the top section, so when there are several the last
                // one is what shows. E.g. weight 300, not doubled: the kept factor is 700, so a
                // base of 100 shows 70, and the lost part shows -30.
                if (eventName == 0)
                {
                    int carId = (int)data[1];
                    bool isDouble = (int)data[2] == 1;
                    int weight = (int)data[4];
                    EscortConfig config = EscortConfig.Get(carId);
                    InitRewards(config, isDouble ? (1000 - weight) * 2 : (1000 - weight));
                    InitMinusRewards(config, (isDouble ? weight * 2 : weight));
                    _transportTittle.text = string.Format(GameConst.StringTransportHasFinished, config.CarName);
                }
                else
                {
                    _robLogs.Add(data);
                }
            }

            ShowRobLogs();
        }

        private void ShowRobLogs()
        {
            // The empty-state marker shows only when there are no rob logs.
            _noLogs.SetActive(_robLogs.Count > 0 ? false : true);

            // Clones the template under _parentTransform until there is one row per log, then
            // hides surplus rows and fills the rest in order.
            for (int i = _logItems.Count; i < _robLogs.Count; i++)
            {
                _logItems.Add(Instantiate(_logItem, _parentTransform));
            }

            for (int i = _robLogs.Count; i < _logItems.Count; i++)
            {
                _logItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _robLogs.Count; i++)
            {
                _logItems[i].gameObject.SetActive(true);
                _logItems[i].Init(_robLogs[i]);
            }
        }

        /// <summary>
        /// Uses the same scaling as TransportLogItem.InitRewards, base * param / 1000, and a param
        /// of 0 or below hides all slots; _rewardNums must be at least as long as _rewardIcons.
        /// </summary>
        private void InitRewards(EscortConfig config, int param)
        {
            if (param <= 0)
            {
                for (int i = 0; i < _rewardIcons.Length; i++)
                {
                    _rewardIcons[i].gameObject.SetActive(false);
                    _rewardNums[i].gameObject.SetActive(false);
                }
                return;
            }

            JsonData rewards = JsonMapper.ToObject(config.CarReward);
            for (int i = 0; i < _rewardIcons.Length; i++)
            {
                if (i < rewards.Count)
                {
                    _rewardIcons[i].gameObject.SetActive(true);
                    _rewardNums[i].gameObject.SetActive(true);
                    _rewardIcons[i].Init(ItemTransformer.TransformItem((int)rewards[i][0], (int)rewards[i][1], 1));
                    _rewardIcons[i].SetToucheEnable(true);
                    _rewardNums[i].text = ((long.Parse(rewards[i][2].ToString()) * param) / 1000).ToString();
                }
                else
                {
                    _rewardIcons[i].gameObject.SetActive(false);
                    _rewardNums[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows lost amounts as base * -param / 1000 in int arithmetic; a label shows only for a
        /// positive param and an existing reward.
        /// </summary>
        private void InitMinusRewards(EscortConfig config, int param)
        {
            if (_rewardMinus.Length > 0)
            {
                JsonData rewards = JsonMapper.ToObject(config.CarReward);
                for (int i = 0; i < _rewardMinus.Length; i++)
                {
                    _rewardMinus[i].gameObject.SetActive((param > 0 && i < rewards.Count) ? true : false);
                    if (i < rewards.Count)
                    {
                        _rewardMinus[i].text = ((int)rewards[i][2] * (-param) / 1000).ToString();
                    }
                }
            }

        }
    }
}
