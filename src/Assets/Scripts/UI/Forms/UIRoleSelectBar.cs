/*
 * A shared form whose role selection bar is found once in Init and refreshed on every show.
 */
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs.RoleBar;

namespace Assets.Scripts.UI.Forms
{
    /// <summary>
    /// 角色选择条窗体（角色、技能、强化等界面共用）
    /// </summary>
    public class UIRoleSelectBar : BaseForm
    {
        public RoleSelectBar SelectBar { get; private set; }

        public override void Init()
        {
            base.Init();
            // This runs from Awake after the buttons are wired, so SelectBar is set before any
            // show. The true argument also searches inactive children.
            SelectBar = GetComponentInChildren<RoleSelectBar>(true);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            SelectBar.RefreshRoleIcons();
        }
    }
}
