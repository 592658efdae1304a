/*
 * Shows a single red packet using the view that matches its type and closes when asked. The packet
 * data comes in as the first show parameter. Only the matching system, guild or world view is
 * activated, and it is initialised with the data and this form.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.UI.Base;
    using System;
    using UnityEngine;

    public class UIRedPacketTypeForm : BaseForm
    {
        [SerializeField]
        private RedPacketBaseItem _systemRedPacket;
        [SerializeField]
        private RedPacketNormalItem _guildRedPacket;
        [SerializeField]
        private RedPacketNormalItem _worldRedPacket;
        private RedPacketBaseItem _tempRedPacket;
        private const float exsitTime = 5f;
        private RedPacketData data;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            this.data = (RedPacketData) param[0];
            this._systemRedPacket.gameObject.SetActive(this.data.Type == RedPacketType.System);
            this._guildRedPacket.gameObject.SetActive(this.data.Type == RedPacketType.Guild);
            this._worldRedPacket.gameObject.SetActive(this.data.Type == RedPacketType.Word);
            if (this.data.Type == RedPacketType.System)
            {
                this._tempRedPacket = this._systemRedPacket;
            }
            else if (this.data.Type == RedPacketType.Guild)
            {
                this._tempRedPacket = this._guildRedPacket;
            }
            else
            {
                // Any type other than System or Guild falls through to the world view.
                this._tempRedPacket = this._worldRedPacket;
            }
            this._tempRedPacket.Init(this.data, this);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Cancels any pending delayed CloseSelf call started through Invoke, so it cannot
            // close the form after it has been hidden.
            base.CancelInvoke("CloseSelf");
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

        /// <summary>
        /// Public so an item view holding this form can close it.
        /// </summary>
        public void CloseSelf()
        {
            base.CloseForm();
        }
    }
}
