/*
 * Declares an empty form type that adds nothing to BaseForm.
 */
using Assets.Scripts.UI.Base;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class UIAddSuccessRateForm : BaseForm
    {
    }
}
