/*
 * Fills one row of a guild ranking list. Init reads another guild's data from a positional array,
 * while InitMyGuild takes the name, icon and leader from the local GuildData and only the rank and
 * score from the array. Both pass the values to SetInfo, which sets the icon, the texts and the
 * rank-dependent sprites.
 */
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildRankItem : MonoBehaviour
    {
        [SerializeField] AsynchronousImage _guildIcon;
        [SerializeField] Text _guildName;
        [SerializeField] Text _guildChairmanName;
        [SerializeField] Text _title;
        [SerializeField] Text _score;
        [SerializeField] Image _rankImage;
        [SerializeField] Text _rank;
        [SerializeField] Image _blockImage;
        private GuildData guildData
        {
            get { return DataManager.Instance.PlayerData.GuildData; }
        }

        public void Init(int type, JsonData data)
        {
            // Other guilds' arrays are [rank, unused by this class, score, name, icon id, leader
            // name].
            SetInfo((int)data[4], data[3].ToString(),data[5].ToString(), type, data[2].ToString(), (int)data[0]);
        }

        public void InitMyGuild(int type, JsonData data)
        {
            // The local guild's array is only [rank, score]. Everything else comes from the shared
            // GuildData.
            SetInfo(guildData.GuildIcon, guildData.GuildName, guildData.GuildLeader, type, data[1].ToString(), (int)data[0]);
        }

        private void SetInfo(int icon, string guildName, string leaderName, int type, string score, int rank)
        {
            _guildIcon.SetImage(GuildIconConfig.Get(icon).Icon);
            _guildName.text = guildName;
            _guildChairmanName.text = leaderName;
            _title.text = GameConst.GetGuildRankTittle(type) + ":";
            _score.text = score;
            // The medal image is shown only for ranks 1–3. Its sprite is still assigned for every
            // rank.
            _rankImage.gameObject.SetActive(rank < 4);
            _rankImage.sprite = SpriteManager.Instance.GetArenaBgSprite(rank);
            _rank.text = rank.ToString();
            // The background sprite is chosen by rank for every row, including rows where the
            // medal is hidden.
            _blockImage.sprite = SpriteManager.Instance.GetRankBgSprite(rank);
        }
    }
}
