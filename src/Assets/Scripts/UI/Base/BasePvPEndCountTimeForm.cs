/*
 * A countdown form that stays PvPEndTime (15) seconds instead of the base default of 10.
 */
namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// PvP结算窗体：停留PvPEndTime秒后自动结束
    /// </summary>
    public class BasePvPEndCountTimeForm : BaseCountTimeForm
    {
        /// <summary>
        /// PvP结算界面停留时间（秒）
        /// </summary>
        private const int PvPEndTime = 15;

        public override void OnFormShow(params object[] param)
        {
            // Must be set before base.OnFormShow, which copies DefaultTime into the remaining
            // seconds.
            DefaultTime = PvPEndTime;
            base.OnFormShow(param);
        }
    }
}
