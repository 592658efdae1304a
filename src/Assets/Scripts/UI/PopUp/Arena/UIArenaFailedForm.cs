/*
 * Result screen shown after a lost arena fight, built on the count-down end form. OnFormShow reads
 * the reward array at d[4] in the server reply. It shows the first entry's value as coins and the
 * second entry's value as honor, and it credits that second value to token 9011. It then states
 * the player's current arena rank and swaps the background music for the failure sound. When the
 * count-down stops, the level resumes.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class UIArenaFailedForm : BasePvPEndCountTimeForm
    {
        [Space(10)]
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private Text _honorText;

        [SerializeField]
        private Text _coinText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            var jsonData = param[0] as JsonData;
            _coinText.text = jsonData["d"][4][0][1].ToJson();
            // ToJson gives the number's text, so ulong.Parse turns it into the amount that is both
            // displayed and added to the inventory.
            var itemValue = ulong.Parse(jsonData["d"][4][1][1].ToJson());
            _honorText.text = itemValue.ToString();
            MonoBehaviourSingleton<InventoryManager>.Instance.AddTokenItem(9011, itemValue);
            _rankText.text = string.Format(GameConst.StringArenaFailed, MonoBehaviourSingleton<PkManager>.Instance.ArenaRank);
            MonoBehaviourSingleton<SoundManager>.Instance.StopBackGroundMusic();
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Failed);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            MonoBehaviourSingleton<LevelManager>.Instance.ContinueGame(true);
        }
    }
}
