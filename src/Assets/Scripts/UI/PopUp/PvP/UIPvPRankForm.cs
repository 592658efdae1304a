/*
 * Arena leaderboard pop-up that lists up to 50 players plus the local player's own row, each with
 * a PK button. Showing the form displays it at once and requests the ranking. RankBack closes the
 * form on an error code or passes the JSON to Refresh. The "l" array fills a pool of PvPRoleBar
 * rows grown by GenerateRankBar. The "m" entry fills the own-rank bar and the rank used by the
 * Reward button.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Sequence = DG.Tweening.Sequence;

namespace Assets.Scripts.UI.PopUp.PvP
{
	/// <summary>
	/// 竞技场排行榜界面
	/// </summary>
	public class UIPvPRankForm : BaseForm
	{
		[SerializeField, Space(10f)]
		private PvPRoleBar _rankBar;
		private List<PvPRoleBar> _rankBars;
		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private GridLayoutGroup _gridLayoutGroup;
		[SerializeField, Space(10f)]
		private PvPRoleBar _myRankBar;
		/// <summary>
		/// Own rank from the last response, passed to the reward form. It is 0 until data arrives.
		/// </summary>
		private int _rank;
		[SerializeField]
		private GameObject _noRankGameObject;

		public override void Init()
		{
			base.Init();
			_rankBars = new List<PvPRoleBar>(10) { _rankBar };
		}

		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow();
			ConnectServer.Instance.GetRankList(CommonRankType.RankPlayerKill, CateGory.PK, RankBack);
		}

		public override void OnFormHide()
		{
			base.OnFormHide();
			_scrollRect.gameObject.SetActive(false);
		}

		private void RankBack(int code, JsonData jsonData)
		{
			if (code == ConnectReturnType.Success)
				Refresh(jsonData);
			else
			{
                Debug.LogError(code);
                CloseForm();
            }
		}

		private void Refresh(JsonData jsonData)
		{
			// A null response, a missing "l" key or an empty list all show the placeholder and
			// hide both the list and the own-rank bar.
			if (jsonData == null || !jsonData.Keys.Contains("l") || jsonData["l"].Count < 1)
			{
				_noRankGameObject.SetActive(true);
				_scrollRect.gameObject.SetActive(false);
				_myRankBar.gameObject.SetActive(false);
			}
			else
			{
				_noRankGameObject.SetActive(false);
				_myRankBar.gameObject.SetActive(true);
				_scrollRect.gameObject.SetActive(true);
				JsonData rankList = jsonData["l"];
				// At most 50 entries are shown, even if more arrive.
				int count = Mathf.Min(50, rankList.Count);
				GenerateRankBar(count);
				_gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (Mathf.Max(5, count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y)));
				for (int i = 0; i < _rankBars.Count; i++)
				{
					if (i < rankList.Count)
					{
						if (!_rankBars[i].gameObject.activeSelf)
							_rankBars[i].gameObject.SetActive(true);
						// Rank is the position plus one. Rows with more than 8 fields pass field 8
						// as the text argument, and other rows pass field 7. The final flag is
						// true only when such a row has field 7 equal to 0 and field 1 differs
						// from ServerData.gameUseID.
						_rankBars[i].Init(rankList[i][3].ToString(), (int)rankList[i][2], (int)rankList[i][4], long.Parse(rankList[i][0].ToJson()), (int)rankList[i][5], (int)rankList[i][1], i + 1, rankList[i].Count > 8 ? rankList[i][8].ToString() : rankList[i][7].ToString(), rankList[i].Count > 8 && (int)rankList[i][7] == 0 && !(ServerData.gameUseID == (int)rankList[i][1]));
					}
					else
						_rankBars[i].gameObject.SetActive(false);
				}
				_scrollRect.verticalNormalizedPosition = 1;
				if (rankList.Count > 4)
					_scrollRect.enabled = true;
				else
					Invoke("DisableScrollRect", 0.1f);
				_rank = (int)jsonData["m"][0];
				_myRankBar.Init(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerName, (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel, (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip, long.Parse(jsonData["m"][1].ToJson()), MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerAvatarFrame, 1, _rank, jsonData["m"][3].ToString());
			}
		}

		private void DisableScrollRect()
		{
			_scrollRect.enabled = false;
		}

		private void GenerateRankBar(int count)
		{
			Transform parent = _rankBar.transform.parent;
			// The pool never has fewer than five rows, which matches the minimum content height.
			if (count < 5)
				count = 5;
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
				case "Reward":
					ShowForm(UIFormId.UIRankRewardForm, CommonRankType.RankPlayerKill, _rank);
					break;
			}
		}

		public void PkPlayer(long playerId)
		{
			if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
			{
				DisableFormTouch();
				MonoBehaviourSingleton<PkManager>.Instance.PkPlayer(playerId, ConnectServer.PvPPlayerType.Ranking, a =>
				{
					if (a == ConnectReturnType.Success)
					{
						MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
					}
					else
						EnableFormTouch();
				});
			}
		}
	}
}
