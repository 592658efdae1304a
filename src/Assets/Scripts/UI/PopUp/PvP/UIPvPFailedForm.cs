/*
 * Result pop-up shown after a lost PK match, built on the shared end-of-match countdown form. When
 * a completion message is passed in, its reward list under "d"[4] is scanned as [type, value]
 * pairs to build the coin item list and the experience text. Without that message the reward panel
 * stays hidden. Stopping the countdown resumes the level.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Sequence = DG.Tweening.Sequence;
using Assets.Scripts.UI.Customs;

namespace Assets.Scripts.UI.PopUp.PvP
{
	/// <summary>
	/// Pk失败界面
	/// </summary>
	public class UIPvPFailedForm : BasePvPEndCountTimeForm
	{
        [SerializeField, Space(10f)]
        private Text _expText;
        [SerializeField, Space(10f)]
        private RewardListBar _rewardListBar;
        [SerializeField, Space(10f)]
        private GameObject _pvpReward;

        public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);

            _pvpReward.SetActive(false);
            // The panel is hidden first, so a show without parameters never displays rewards from
            // an earlier show.
            if (param != null && param.Length > 0)
            {
                _pvpReward.SetActive(true);
                JsonData completeMessage = param[0] as JsonData;
                List<BaseItem> itemList = new List<BaseItem>(2);
                for (int i = 0; i < completeMessage["d"][4].Count; i++)
                {
                    int type = (int)completeMessage["d"][4][i][0];
                    switch (type)
                    {
                        case 9001:
                            // The coin amount is parsed as ulong from the value's raw JSON text.
                            itemList.Add(SingletonObject<ItemPool>.Instance.GetCoinItem(ulong.Parse(completeMessage["d"][4][i][1].ToJson())));
                            break;
                        case 9003:
                            // The experience text takes the value's JSON text as is, with no
                            // number formatting.
                            _expText.text = completeMessage["d"][4][i][1].ToJson();
                            break;
                    }
                }
                _rewardListBar.Init(itemList);
            }

			MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Failed);
		}

		protected override void StopCountTime()
		{
			base.StopCountTime();
			// Runs after the base countdown has stopped, passing true to ContinueGame.
			MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
		}
	}
}
