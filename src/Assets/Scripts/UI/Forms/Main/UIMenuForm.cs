namespace Assets.Scripts.UI.Forms.Main
{
    using Assets.Scripts.General;
    using Assets.Scripts.UI.Base;
    using System;
    using UnityEngine;

    /// <summary>
    /// 角色菜单（也是主界面"PowerUp"打开的战力提升界面）：每个按钮以 GoToPage 的名字命名，经 UIGotoManager 跳转到对应系统
    /// </summary>
    public class UIMenuForm : BaseForm
    {
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            GoToPage page;
            // Close is matched before the enum parse. Any other name that is not a GoToPage member
            // is ignored.
            if (button.name == "Close")
            {
                CloseForm();
            }
            else if (Enum.TryParse(button.name, out page))
            {
                // The button's name must exactly match a GoToPage member for this navigation to
                // run.
                SingletonObject<UIGotoManager>.Instance.ShowForm(page);
            }
        }
    }
}
