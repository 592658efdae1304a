/*
 * Enemy bars add nothing to BaseTitleBar's name, appellation and HP display.
 */
namespace Assets.Scripts.UI.TitleBar
{
    public class EnemyTitleBar : BaseTitleBar
    {
    }
}
