/*
 * Fills one row of the transport log from a server record: a title built from a localized format
 * string, a double flag, and reward icons with amounts for as many slots as the serialized arrays
 * hold. Init unpacks the record's seven positional fields and picks a format and a scale factor
 * from the event and type. It passes the factor to InitRewards and InitMinusRewards, which read
 * the car's reward JSON and scale each base amount by factor/1000. UITransportFinishForm creates
 * these rows and uses the same reward routines.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class TransportLogItem : MonoBehaviour
    {
        [SerializeField]
        private Text _tittle;

        [SerializeField]
        private GameObject _doubleFlag;

        [SerializeField]
        private PureItemIcon[] _rewardsIcons;

        [SerializeField]
        private Text[] _rewardsNums;

        [SerializeField]
        private Text[] _rewardsMinusNums;

        public void Init(JsonData data)
        {
            // Record layout by position: 0 event, 1 car config id, 2 double flag (1 means
            // doubled), 3 enemy name, 4 weight, 5 Unix timestamp, 6 type. The time is parsed from
            // text, so values beyond int range fit in a long.
            int eventName = (int)data[0];
            int carId = (int)data[1];
            bool isDouble = (int)data[2] == 1;
            string enemy = data[3].ToString();
            int weight = (int)data[4];
            long time = long.Parse(data[5].ToString());
            int type = (int)data[6];
            var rTime = GameConst.UnixTimeStampToDateTime(time);
            EscortConfig config = EscortConfig.Get(carId);
            // A positive weight selects the alternate titles below and, for event 0, makes the
            // minus labels visible.
            bool hasMinus = weight > 0;
            if (_doubleFlag != null)
            {
                _doubleFlag.SetActive(isDouble);
            }
            // Event 0 is the own-transport record: kept rewards are scaled by 1000 - weight and
            // the lost part by weight, and both are doubled when flagged. E.g. weight 200,
            // doubled: the kept factor is 1600, so a base of 50 shows 80; the lost factor is 400,
            // so it shows -20.
            if (eventName == 0)
            {
                InitRewards(config, isDouble ? (1000 - weight) * 2 : (1000 - weight));
                _tittle.text = string.Format(InfoConfig.Get(3201).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), GetCarName(config));
                InitMinusRewards(config, (isDouble ? weight * 2 : weight));
            }
            else
            {
                // For other events the type picks the title and whether rewards show: type 0 shows
                // weight-scaled rewards only when the weight is positive; type 1 always passes the
                // weight, and a zero weight hides the rewards inside InitRewards; type 2 hides
                // them.
                switch (type)
                {
                case 0:
                    if (hasMinus)
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3202).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                        InitRewards(config, isDouble ? (weight * 2) : (weight));
                    }
                    else
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3203).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                        InitRewards(config, 0);
                    }
                    break;
                case 1:
                    if (hasMinus)
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3204).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                    }
                    else
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3205).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                    }
                    InitRewards(config, (isDouble ? weight * 2 : weight));

                    break;
                case 2:
                    if (hasMinus)
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3206).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                    }
                    else
                    {
                        _tittle.text = string.Format(InfoConfig.Get(3205).Text, rTime.Month, rTime.Day, string.Format("{0:D2}:{1:D2}", rTime.Hour, rTime.Minute), enemy, GetCarName(config));
                    }
                    InitRewards(config, 0);
                    break;
                }
            }
        }

        private string GetCarName(EscortConfig config)
        {
            // Colors the car name by its quality, taking CarLv as an ItemQuality value.
            return QualityColor.TransToColor(config.CarName, (ItemQuality)config.CarLv);
        }

        /// <summary>
        /// Shows each entry of the car's CarReward JSON array as an icon plus an amount of base *
        /// param / 1000, computed in long and truncated; a param of 0 or below hides every slot.
        /// _rewardsNums must be at least as long as _rewardsIcons.
        /// </summary>
        private void InitRewards(EscortConfig config, int param)
        {
            if (param <= 0)
            {
                for (int i = 0; i < _rewardsIcons.Length; i++)
                {
                    _rewardsIcons[i].gameObject.SetActive(false);
                    _rewardsNums[i].gameObject.SetActive(false);
                }
                return;
            }

            JsonData rewards = JsonMapper.ToObject(config.CarReward);
            for (int i = 0; i < _rewardsIcons.Length; i++)
            {
                if (i < rewards.Count)
                {
                    _rewardsIcons[i].gameObject.SetActive(true);
                    _rewardsNums[i].gameObject.SetActive(true);
                    // Entry fields 0 and 1 go to ItemTransformer.TransformItem with count 1; field
                    // 2 is the base amount scaled below.
                    _rewardsIcons[i].Init(ItemTransformer.TransformItem((int)rewards[i][0], (int)rewards[i][1], 1));
                    _rewardsIcons[i].SetToucheEnable(true);
                    _rewardsNums[i].text = ((long.Parse(rewards[i][2].ToString()) * param) / 1000).ToString();
                }
                else
                {
                    // Slots beyond the number of rewards are hidden, so a reused row shows no
                    // stale icons.
                    _rewardsIcons[i].gameObject.SetActive(false);
                    _rewardsNums[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Writes negative amounts, base * -param / 1000 in int arithmetic, into the minus labels.
        /// A label is visible only when param is positive and a reward exists for it, but its text
        /// is set either way. E.g. base 50 and param 400 give -20.
        /// </summary>
        private void InitMinusRewards(EscortConfig config, int param)
        {
            if (_rewardsMinusNums.Length > 0)
            {
                JsonData rewards = JsonMapper.ToObject(config.CarReward);
                for (int i = 0; i < _rewardsMinusNums.Length; i++)
                {
                    _rewardsMinusNums[i].gameObject.SetActive((param > 0 && i < rewards.Count) ? true : false);
                    if (i < rewards.Count)
                    {
                        _rewardsMinusNums[i].text = ((int)rewards[i][2] * (-param) / 1000).ToString();
                    }
                }
            }
        }
    }
}
