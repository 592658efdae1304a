/*
 * Shows one ranking category's first-place guild on the ranking overview, where index picks the
 * category. Null data shows the empty panel and leaves the rest unchanged. Otherwise the icon,
 * name, leader and a category-labelled score are filled in, and only the particle effect at the
 * category's position is enabled. A click opens the full ranking form for that category, whether
 * or not data is present.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildRankTopItem : MonoBehaviour
    {
        [SerializeField] AsynchronousImage _icon;
        [SerializeField] Text _guildName;
        [SerializeField] Text _guildChairManName;
        [SerializeField] Text _score;
        [SerializeField] Image _rankTypeImage;
        [SerializeField] GameObject[] _rankParticles;

        [SerializeField] GameObject _emptyPanel;
        [SerializeField] GameObject _havePanel;

        /// <summary>
        /// Category index saved from Init. OnClick passes it to UIGuildRankForm.
        /// </summary>
        private int type = 0;

        public void Init(int index, JsonData data)
        {
            type = index;
            _emptyPanel.SetActive(data == null);
            _havePanel.SetActive(data != null);
            if (data != null)
            {
                // The data array is [unused by this class, score, name, icon id, leader name].
                _icon.SetImage(GuildIconConfig.Get((int)data[3]).Icon);
                _guildName.text = data[2].ToString();
                _guildChairManName.text = data[4].ToString();
                // Categories 0–3 are set the same way. Any other index leaves the score text as it
                // was.
                switch (type)
                {
                    case 0:
                        _score.text = GameConst.GetGuildRankTittle(type) + data[1];
                        break;
                    case 1:
                        _score.text = GameConst.GetGuildRankTittle(type) + data[1];
                        break;
                    case 2:
                        _score.text = GameConst.GetGuildRankTittle(type) + data[1];
                        break;
                    case 3:
                        _score.text = GameConst.GetGuildRankTittle(type) + data[1];
                        break;
                }

                _rankTypeImage.sprite = SpriteManager.Instance.GetGuildRankTopSprite(type);
                for (int i = 0; i < _rankParticles.Length; i++)
                {
                    // Exactly one particle is active when type is a valid index; when it is out of
                    // range, all of them are off.
                    _rankParticles[i].SetActive(i == type);
                }
            }

        }

        public void OnClick()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIGuildRankForm,type);
        }
    }
}
