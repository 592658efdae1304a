/*
 * Shows one red packet's details from a JsonData passed as the first show parameter. The "d", "u"
 * and "r" parts are parsed in that order, because the packet part sets the type, claimed amounts
 * and totals that the owner and record parts use. The lucky claimer is marked only when every
 * share is claimed and the amounts are not all equal. The player's own received amount replaces
 * the default text when a record's id matches ServerData.gameUseID.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.General;
    using Assets.Scripts.UI.Base;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIRedPacketInfoForm : BaseForm
    {
        [SerializeField]
        private Text _tittle;
        [SerializeField]
        private RedPacketPlayerInfo _player;
        [SerializeField]
        private Text _sendWords;
        [SerializeField]
        private Text _myRecieve;
        [SerializeField]
        private Text _totalMoney;
        [SerializeField]
        private Text _recieveNum;
        [SerializeField]
        private Transform _recordParent;
        [SerializeField]
        private RedPacketInfoRecord _recordItem;
        [SerializeField]
        private GameObject _panelSystem;
        [SerializeField]
        private Text _systemWord;
        private RedPacketType type;
        private int totalMoney;
        private int totalNum;
        /// <summary>
        /// Row pool seeded with the scene template in Init; rows are added as needed and never
        /// removed.
        /// </summary>
        private List<RedPacketInfoRecord> recordItems = new List<RedPacketInfoRecord>();
        /// <summary>
        /// Claimed amounts by claim order; record row j shows moneys[j].
        /// </summary>
        private List<int> moneys = new List<int>();

        public override void Init()
        {
            base.Init();
            this.recordItems.Add(this._recordItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            JsonData data = (JsonData) param[0];
            // Default text, overwritten in AsisynacRecordData only if the player appears among the
            // claimers.
            this._myRecieve.text = GameConst.StringLootAll;
            this.AsisynacPacketData(data["d"]);
            this.AsisynacOwnerData(data["u"]);
            this.AsisynacRecordData(data["r"]);
        }

        private void AsisynacPacketData(JsonData packetData)
        {
            long num = long.Parse(packetData[0].ToString());
            // A zero in field 0 marks a system packet; otherwise field 1 holds the type.
            this.type = (num == 0L) ? RedPacketType.System : ((RedPacketType) ((int) packetData[1]));
            this._tittle.text = GameConst.GetRedPacketTypeText(this.type);
            string name = string.Empty;
            try
            {
                // Field 4 is normally a message config id. If parsing or the lookup throws, the
                // raw text is shown instead.
                name = RedBagMsgConfig.Get(int.Parse(packetData[4].ToString())).Name;
            }
            catch
            {
                name = packetData[4].ToString();
            }
            this._sendWords.text = name;
            this._systemWord.text = name;
            this.moneys.Clear();
            for (int i = 0; i < packetData[2].Count; i++)
            {
                this.moneys.Add((int) packetData[2][i]);
            }
            Text text1 = this._totalMoney;
            this.totalMoney = (int) packetData[7];
            text1.text = this.totalMoney.ToString();
            // Shows claimed/total shares, for example "3/5"; totalNum is set here as a side
            // effect.
            this._recieveNum.text = this.moneys.Count + "/" + (this.totalNum = (int) packetData[6]);
        }

        /// <summary>
        /// True only if the total divides evenly and every claimed amount equals the quotient; for
        /// example, 100 over 4 needs each amount to be 25.
        /// </summary>
        private bool IsEqualAvg()
        {
            if ((this.totalMoney % this.totalNum) > 0L)
            {
                return false;
            }
            int num = this.totalMoney / this.totalNum;
            for (int i = 0; i < this.moneys.Count; i++)
            {
                if (this.moneys[i] != num)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns -1 until all shares are claimed or when the split is even. Otherwise it returns
        /// the first index of the largest amount, because the strict &gt; keeps the earliest on
        /// ties: [30, 50, 50, 20] gives 1.
        /// </summary>
        private int GetLuckyIndex()
        {
            if (this.totalNum <= this.moneys.Count)
            {
                if (this.IsEqualAvg())
                {
                    return -1;
                }
                int index = 0;
                int num2 = this.moneys[index];
                for (int i = 1; i < this.moneys.Count; i++)
                {
                    if (this.moneys[i] > num2)
                    {
                        index = i;
                        num2 = this.moneys[index];
                    }
                }
                return index;
            }
            return -1;
        }

        private void AsisynacOwnerData(JsonData ownerData)
        {
            // Owner fields are read by position: name, avatar id, VIP, level, guild name. System
            // packets skip this and show the system panel instead.
            if (this.type != RedPacketType.System)
            {
                RedPacketPlayerData data = new RedPacketPlayerData();
                data.Name = ownerData[0].ToString();
                data.AvatarId = (int) ownerData[1];
                data.PlayerVip = (int) ownerData[2];
                data.PlayerLevel = (int) ownerData[3];
                data.GuildName = ownerData[4].ToString();
                this._player.Init(data);
            }
            this._panelSystem.SetActive(this.type == RedPacketType.System);
            this._player.gameObject.SetActive(this.type != RedPacketType.System);
        }

        private void AsisynacRecordData(JsonData recordData)
        {
            int luckyIndex = this.GetLuckyIndex();
            for (int i = this.recordItems.Count; i < recordData.Count; i++)
            {
                this.recordItems.Add(UnityEngine.Object.Instantiate<RedPacketInfoRecord>(this._recordItem, this._recordParent));
            }
            for (int k = recordData.Count; k < this.recordItems.Count; k++)
            {
                this.recordItems[k].gameObject.SetActive(false);
            }
            for (int j = 0; j < recordData.Count; j++)
            {
                int avatarID = int.Parse(recordData[j][1].ToString());
                string name = recordData[j][0].ToString();
                // Amounts are matched to records by position; a record without a matching amount
                // shows 0.
                int money = (this.moneys.Count > j) ? this.moneys[j] : 0;
                int vip = (int) recordData[j][2];
                // Field 4 is the claimer's id, compared with the local player's id.
                long num7 = long.Parse(recordData[j][4].ToString());
                if (num7 == ServerData.gameUseID)
                {
                    this._myRecieve.text = money.ToString();
                }
                this.recordItems[j].Init(avatarID, name, vip, money, j == luckyIndex);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            string name = button.name;
            if ((name != null) && (name == "Close"))
            {
                base.CloseForm();
            }
        }
    }
}
