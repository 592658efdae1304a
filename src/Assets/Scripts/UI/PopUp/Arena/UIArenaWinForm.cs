/*
 * Shows the arena result popup from a JSON payload passed as the first show argument. Coin and
 * honor amounts are read from nested "d" entries, and honor is credited as token item 9011. The
 * new rank from "y" is stored and worded as a win or a loss, and the win sound replaces the
 * background music. When the countdown stops, popups are cleared and the game resumes.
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
    public class UIArenaWinForm : BasePvPEndCountTimeForm
    {
        [Space(10)]
        [SerializeField] private Text _rankText;
        [SerializeField] private Text _honorText;
        [SerializeField] private Text _coinText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            JsonData dictionary = param[0] as JsonData;
            _coinText.text = dictionary["d"][4][0][1].ToJson();
            ulong honor = ulong.Parse(dictionary["d"][4][1][1].ToJson());
            _honorText.text = honor.ToString();
            InventoryManager.Instance.AddTokenItem(9011, honor);
            PkManager.Instance.ArenaRank = (int) dictionary["y"][1];
            // A new rank below y[0] picks the win text and any other value picks the failed text;
            // both texts are formatted with the new rank.
            _rankText.text = string.Format(PkManager.Instance.ArenaRank < (int) dictionary["y"][0] ? GameConst.StringArenaWin : GameConst.StringArenaFailed, PkManager.Instance.ArenaRank);

            SoundManager.Instance.StopBackGroundMusic();
            SoundManager.Instance.PlaySound(Audio.SoundList.Win);
        }

        protected override void StopCountTime()
        {
            base.StopCountTime();
            UIManager.Instance.ClearPopUpForm();
            LevelManager.Instance.ContinueGame(false);
        }
    }
}
