/*
 * Lists the players returned by the server's PK enemy request and lets the player challenge one of
 * them. Showing the form only sends the request. EnemyDataBack either closes the form on an error
 * code or hands the JSON to Refresh, which shows the form by calling base.OnFormShow once the list
 * is filled. Rows come from a pool that starts with the scene's template bar and grows through
 * GenerateRankBar. The pool is reused across shows, and rows it does not need are hidden.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.PlayerTitle;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Sequence = DG.Tweening.Sequence;

namespace Assets.Scripts.UI.PopUp.PvP
{
	/// <summary>
	/// 复仇列表界面
	/// </summary>
	public class UIPvPEnemyForm : BaseForm
	{
		[SerializeField, Space(10f)]
		private PvPEnemyBar _rankBar;
		/// <summary>
		/// Pool of rows. Init puts the serialized template at index 0, and later rows are only
		/// appended.
		/// </summary>
		private List<PvPEnemyBar> _rankBars;
		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private GridLayoutGroup _gridLayoutGroup;
		[SerializeField]
		private GameObject _noEnemyGameObject;

		public override void Init()
		{
			base.Init();
			_rankBars = new List<PvPEnemyBar>(10) { _rankBar };
			_scrollRect.gameObject.SetActive(false);
		}

		public override void OnFormShow(params object[] param)
		{
			ConnectServer.Instance.GetPKEnemy(EnemyDataBack);
		}

		private void EnemyDataBack(int code, JsonData jsonData)
		{
			if (code == ConnectReturnType.Success)
				Refresh(jsonData);
			else
            {
                Debug.LogError(code);
                CloseForm();
            }
		}

		public override void OnFormHide()
		{
			base.OnFormHide();
			_scrollRect.gameObject.SetActive(false);
		}

		private void Refresh(JsonData jsonData)
		{
			if (jsonData == null)
			{
				CloseForm();
				return;
			}
			if (jsonData.Count > 0)
			{
				_noEnemyGameObject.SetActive(false);
				_scrollRect.gameObject.SetActive(true);
				GenerateRankBar(jsonData.Count);
				// GenerateRankBar has already grown the pool to at least the entry count, so the
				// Min gives the entry count. The content is never shorter than five rows: 3
				// enemies size it for 5 rows, 8 enemies for 8.
				_gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (Mathf.Max(5, Mathf.Min(jsonData.Count, _rankBars.Count)) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y)));
				for (int i = 0; i < _rankBars.Count; i++)
				{
					if (i < jsonData.Count)
					{
						if (!_rankBars[i].gameObject.activeSelf)
							_rankBars[i].gameObject.SetActive(true);
						// Each entry is read by position: field 2 as text, fields 1, 3 and 4 as
						// ints, field 5 parsed as long from its JSON text, and field 0 cast
						// through int to long.
						_rankBars[i].Init(jsonData[i][2].ToString(), (int)jsonData[i][1], (int)jsonData[i][3], long.Parse(jsonData[i][5].ToJson()), (int)jsonData[i][4], (long)(int)jsonData[i][0]);
					}
					else
						_rankBars[i].gameObject.SetActive(false);
				}
				_scrollRect.verticalNormalizedPosition = 1;
				// Scrolling is only on when the entries exceed the five rows the content is sized
				// for.
				_scrollRect.enabled = jsonData.Count > 5;
			}
			else
				_noEnemyGameObject.SetActive(true);
			// This point is reached only after a successful response, so an empty list still shows
			// the form, with the no-enemy placeholder.
			base.OnFormShow();
		}

		private void GenerateRankBar(int count)
		{
			Transform parent = _rankBar.transform.parent;
			for (int i = _rankBars.Count; i < count; i++)
				_rankBars.Add(Instantiate(_rankBar, parent));
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseForm();
					break;
			}
		}

		public void PkPlayer(long playerId)
		{
			if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
			{
				// Touch stays off until the PK request answers. Success clears every pop-up form,
				// and failure turns touch back on.
				DisableFormTouch();
				MonoBehaviourSingleton<PkManager>.Instance.PkPlayer(playerId, ConnectServer.PvPPlayerType.Enemy, a =>
				{
					if (a == ConnectReturnType.Success)
						MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
					else
						EnableFormTouch();
				});
			}
		}
	}
}
