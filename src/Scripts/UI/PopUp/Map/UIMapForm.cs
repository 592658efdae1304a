using Assets.Scripts.UI.Base;

namespace Assets.Scripts.UI.PopUp.Map
{
    /// <summary>
    /// 世界地图：选关进入关卡时由关卡信息界面关闭
    /// </summary>
    public class UIMapForm : BaseForm
    {
        public void CloseMap()
        {
            CloseForm();
        }
    }
}
