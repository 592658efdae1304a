/*
 * Shows one guild's name, score, level and win or lose flag on a guild-battle panel. InitNull
 * shows an empty slot, and UpdateGuildIcon sets the icon separately from the text.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildBattleTeamIcon : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _guildIcon;
        [SerializeField]
        private Text _guildName;
        [SerializeField]
        private Text _guildScroe;
        [SerializeField]
        private GameObject _winFlag;
        [SerializeField]
        private GameObject _failFlag;
        [SerializeField]
        private Text _guildLv;

        /// <summary>
        /// The flags and the level text are optional references and are skipped when they are not
        /// assigned. The defaults are level 0 and a win.
        /// </summary>
        public void Init(string guildname, int score,int lv =0, bool win = true)
        {
            _guildName.text = guildname;
            _guildScroe.text = score.ToString();

            if (_winFlag && _failFlag)
            {
                _winFlag.SetActive(win);
                _failFlag.SetActive(!win);
            }

            if (_guildLv)
            {
                _guildLv.text = lv.ToString();
            }
        }

        /// <summary>
        /// Only the text fields show placeholders. The flags and the icon keep their previous
        /// state.
        /// </summary>
        public void InitNull()
        {
            _guildName.text = GameConst.StringGuildBattleNoNameGuild;
            _guildScroe.text = "?";
            if (_guildLv)
            {
                _guildLv.text = "?";
            }
        }

        public void UpdateGuildIcon(int iconId)
        {
            // The icon id is looked up in GuildIconConfig to get the image name, which the image
            // then loads.
            _guildIcon.SetImage(GuildIconConfig.Get(iconId).Icon);
        }
    }
}
