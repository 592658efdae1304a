/*
 * Shows month card tips one card at a time from a queue built at show time out of per-card day and
 * count arrays. Closing a tip, or RefreshCardTip after a short effect, removes the head card and
 * shows the next one. Once the queue is empty, the form closes and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.Recharge;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp
{
	public class UIMonthCardTipForm : BaseForm
	{
		public Transform[] CardTrans;

		private MonthCardType _showMonthCardType;

		/// <summary>
		/// Queue of {card index, days value, times value} entries. Index 0 is the card currently
		/// shown.
		/// </summary>
		private List<int[]> _showCardTypes=new List<int[]>();

		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
			for (int i = 0; i < CardTrans.Length; i++)
			{
				CardTrans[i].gameObject.SetActive(false);
			}
			if (param == null || param.Length <= 0)
			{
				return;
			}
			int[] days=(int[])param[0];
			int[] times = (int[]) param[1];
			// Walking from the last index down queues higher indexes first. For example, days {0,
			// 5, -1} gives entries for card 2 and then card 1, while card 0 is skipped because its
			// value is 0.
			for (int i = days.Length - 1; i >= 0; i--)
			{
				if (days[i] != 0)
				{
					int[] monthCard = {i,days[i],times[i]};
					_showCardTypes.Add(monthCard);
				}
			}
			ShowLastMonthCard();
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseTipForm();
					break;
			}
		}

		private void ShowLastMonthCard()
		{
			if (_showCardTypes.Count > 0)
			{
				MonthCardTime monthCardTime =CardTrans[_showCardTypes[0][0]].GetComponent<MonthCardTime>();
                monthCardTime.gameObject.SetActive(true);
				monthCardTime.Init(_showCardTypes[0][1], _showCardTypes[0][2]);
				_showMonthCardType = monthCardTime.MonthCard;
			}
		}

		public void CloseTipForm()
		{
			CloseLastMonthCard();
			ShowLastMonthCard();
		}

		private void CloseLastMonthCard()
		{
			if (_showCardTypes.Count > 0)
			{
				CardTrans[_showCardTypes[0][0]].gameObject.SetActive(false);
				_showCardTypes.RemoveAt(0);
			}
			if (_showCardTypes.Count == 0)
			{
				CloseForm();
			}
		}
		public override void OnFormHide()
		{
			base.OnFormHide();
		}

		protected override void CloseForm()
		{
			base.CloseForm();
			// The form is destroyed rather than kept, so each show starts from a fresh instance.
			MonoBehaviourSingleton<UIManager>.Instance.DestoryForm(FormId);
		}

		public void RefreshCardTip(JsonData json)
		{
			if (_showCardTypes.Count > 0)
			{
				// The effect is chosen by the card type recorded when the head card was shown.
				ShowCardEffect(GameConst.GetMonthCardEffect(_showMonthCardType));
			}
			// After the effect starts, waits 2.5 seconds before moving to the next card.
			StartCoroutine(WaitCloseTipForm());
		}

		private IEnumerator WaitCloseTipForm()
		{
			yield return new WaitForSeconds(2.5f);
			CloseTipForm();
		}

		private void ShowCardEffect(string path)
		{
			GameObject gift = (GameObject) Instantiate(MonoBehaviourSingleton<ResourcesManager>.Instance.Load<GameObject>("Effects/" + path, false),
				transform);
			gift.transform.localPosition = GameConst.Vector3Zero;
			gift.transform.localScale = GameConst.Vector3One;
		}
	}
}
