/*
 * Fills one row of the boss damage ranking with the rank number, the player name and preformatted
 * damage text.
 */
using Assets.Scripts.Core.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class DamageRankBar : MonoBehaviour
    {
        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private Image _rankBgImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _damageText;

        public void Init(int rank, string playerName, string damage)
        {
            _rankText.text = rank.ToString();
            // Ranks 1 to 3 get their background sprite from SpriteManager and a white tint. From
            // rank 4 on, the row keeps whatever sprite is set but is tinted fully transparent.
            if (rank < 4)
            {
                _rankBgImage.sprite = SpriteManager.Instance.GetArenaBgSprite(rank);
                _rankBgImage.color = Color.white;
            }
            else
            {
                _rankBgImage.color = Color.clear;
            }
            _nameText.text = playerName;
            _damageText.text = damage;
        }
    }
}
