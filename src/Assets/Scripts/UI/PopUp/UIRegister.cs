/*
 * A pop-up for binding a guest account. When shown, it asks the server for the bind reward and
 * fills the reward list once the reply succeeds. It switches between its reward, registration and
 * success panels by hiding every child after the first and then turning one panel on. Button
 * clicks, matched by object name, drive the flow: "Register" opens the form, "Confirm" checks the
 * inputs and submits them through UseJsonData.BindGuest, and "End" closes the form and has any
 * open settings form update its bind button.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.PopUp.Set;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
	public class UIRegister : UI.Base.BaseForm 
	{
		/// <summary>
		/// Cached in OnFormShow and read by RefreshUI, so it must be set before any panel switch
		/// runs.
		/// </summary>
		Transform registerTrans;			

		[Space(10f)]
		public Transform Panel_Reward;
		public Transform Panel_Register;
		public Transform Panel_PromptSuccess;

		[Space(5f)]
		public InputField NameInput;
		public InputField EnterPassInput;
		public InputField ConfirmPassInput;
		public InputField TelPhoneNumberInput;

		[Space(5f)]
		public RewardListBar RewardList;
		
		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
			// Assigned before ShowForm, because ShowForm calls RefreshUI, which reads
			// registerTrans.
			registerTrans = transform;
			ConnectServer.Instance.GetBindReward(GetBackReward);

			ShowForm();
		}

		public override void OnFormHide()
		{
			base.OnFormHide();
			RewardList.RecycleItems(true);
		}

		/// <summary>
		/// Server callback where code 0 means success. Any other code is only logged, and the
		/// reward list stays as it was.
		/// </summary>
		void GetBackReward(int Code, LitJson.JsonData jsonStr)
		{
			if (Code != 0)
			{
				Debug.Log("Error : " + Code);
				return;
			}
			var items = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFormJsonMail(jsonStr, 0);
			RewardList.Init(items);
		}

		public override void OnClick(GameObject obj)
		{
			base.OnClick(obj);
			switch (obj.name)
			{
				case "Close":
				case "Cancel":
					CloseForm();
					break;

				case "Register":
					RefreshUI();
					Panel_Register.gameObject.SetActive(true);
					break;
					
				case "Confirm":
					// Checks run in this order and the first failure shows a tip and stops. Two
					// empty passwords are equal, so they pass this check and are caught by the
					// empty check below.
					if (!EnterPassInput.text.Equals(ConfirmPassInput.text))
					{
						MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(ErrorCode.TIP_ERRORCONFIRMPASS, false);
						break;
					}

					if (string.IsNullOrEmpty(EnterPassInput.text) || string.IsNullOrEmpty(ConfirmPassInput.text))
					{
						MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(ErrorCode.TIP_PASSFORMATERROR, false);
						break;
					}

					if (string.IsNullOrEmpty(NameInput.text))
					{
						MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(ErrorCode.TIP_FORMATERROR, false);
						break;
					}

					if (!Tools.Util.IsMobilePhone(TelPhoneNumberInput.text))
					{
						MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(ErrorCode.TIP_PHONE_ERR, false);
						break;
					}					

					// Reached only when all four checks pass. The reply is not handled in this
					// class.
					UseJsonData.Instance.BindGuest(NameInput.text, EnterPassInput.text, TelPhoneNumberInput.text, ServerData.gameUseID);
					
					break;

				case "End":
					CloseForm();
					// The settings form is looked up again to call it, and only if it currently
					// exists.
					if (MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UISetForm) != null)
						MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UISetForm).GetComponent<UISetForm>().UpdateShowBindButton();
					break;
			}
		}

		void RefreshUI()
		{
			// Starts at index 1, so child 0 keeps its state while every later child is hidden. The
			// caller then turns on one panel.
			for (int i = 1; i < registerTrans.childCount; i++)
			{
				registerTrans.GetChild(i).gameObject.SetActive(false);
			}
		}

		public void ClearInput()
		{
			// The phone input is not cleared, so an earlier phone number stays in place.
			NameInput.text = EnterPassInput.text = ConfirmPassInput.text = null;
		}

        void ShowForm()
        {
            RefreshUI();
            ClearInput();
			Panel_Reward.gameObject.SetActive(true);
		}

		public void ShowSuccess()
        {
			RefreshUI();
			Panel_PromptSuccess.gameObject.SetActive(true);
		}		
	}
}
