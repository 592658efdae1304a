/*
 * Loading form that adds only a public method other code can call to close it.
 */
using Assets.Scripts.UI.Base;

namespace Assets.Scripts.UI.PopUp
{
	public class UILoadingForm : BaseForm
	{
		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
		}
		public void CloseLoadingForm()
		{
			CloseForm();
		}
	}
}
