/*
 * Tower ranking bar reusing BaseRankBar behaviour without changes.
 */
using Assets.Scripts.UI.Base;

namespace Assets.Scripts.UI.PopUp.Tower
{
    public class TowerRankBar : BaseRankBar
    {
    }
}
