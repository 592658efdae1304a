/*
 * Shows a player's name on a transport car, colored by the car type read as an item quality, and
 * keeps that player's id in the public PlayerId field.
 */
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class TransportNameBox : MonoBehaviour
    {
        [SerializeField]
        private Text _nameText;
        [HideInInspector]
        public long PlayerId;

        public void Init(TransportCarInfo car)
        {
            PlayerId = car.PlayerId;
            _nameText.text = QualityColor.TransToColor(car.PlayerName, (ItemQuality)car.CarType);
        }
    }
}
