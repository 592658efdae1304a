/*
 * Form holding the red packet button; a click asks RedPacketManager to pop the red packet form.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.General;
    using Assets.Scripts.UI.Base;
    using UnityEngine;

    /// <summary>
    /// 有可领取的红包时显示的红包按钮：点击弹出红包（RedPacketManager 在没有可弹出的红包时隐藏它）
    /// </summary>
    public class UIRedPacketButtonForm : BaseForm
    {
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                // Other button names fall through with no action.
                case "RedPacketButton":
                    MonoBehaviourSingleton<RedPacketManager>.Instance.PopRedPacketForm();
                    break;
            }
        }
    }
}
