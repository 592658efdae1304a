/*
 * Displays one selectable transport option from an EscortConfig: icon, quality-colored name,
 * duration, cost or free marker, and rewards at their unscaled base amounts. Init must run first
 * because it stores the config and the owning UITransportTypeForm. A click plays the click sound
 * and reports this item to that form, which can toggle the highlight through ShowSelectEffect.
 * Recycle returns the reward icons.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Items;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class TransportTypeItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Image _transportImage;

        [SerializeField]
        private Image _transportQuality;

        [SerializeField]
        private Text _transportName;

        [SerializeField]
        private Text _transportTime;

        [SerializeField]
        private Text _transportCost;

        [SerializeField]
        private UI.Customs.PureItemIcon[] _rewardsIcons;

        [SerializeField]
        private Text[] _rewardsNums;

        [SerializeField]
        private GameObject _selectEffect;

        [SerializeField]
        private GameObject _costGameObject;

        [SerializeField]
        private GameObject _freeGameObject;

        /// <summary>
        /// Set by Init; it is public, so code holding the item, such as the parent form after a
        /// click, can read the chosen option.
        /// </summary>
        [HideInInspector]
        public EscortConfig Config;

        private UITransportTypeForm parent;

        public void Init(EscortConfig config, UITransportTypeForm parentForm)
        {
            Config = config;
            parent = parentForm;
            _transportImage.sprite = General.MonoBehaviourSingleton<Core.Manager.SpriteManager>.Instance.GetSprite(config.Icon);
            _transportName.text = Core.Settings.QualityColor.TransToColor(config.CarName, (ItemQuality)config.CarLv);
            // The duration text is the CostTime number followed by the text of GameConstInFo entry
            // 3212.
            _transportTime.text = config.CostTime + General.GameConstInFo.GetInFo(3212);
            // A positive CostItem shows the cost block with that number; zero or less shows the
            // free block instead.
            if (config.CostItem > 0)
            {
                _costGameObject.SetActive(true);
                _freeGameObject.SetActive(false);
                _transportCost.text = config.CostItem.ToString();
            }
            else
            {
                _costGameObject.SetActive(false);
                _freeGameObject.SetActive(true);
            }

            
            JsonData rewards = JsonMapper.ToObject(config.CarReward);
            // Each Init turns the highlight off; the parent turns it on through ShowSelectEffect.
            _selectEffect.SetActive(false);
            for (int i = 0; i < _rewardsIcons.Length; i++)
            {
                if (i < rewards.Count)
                {
                    _rewardsIcons[i].gameObject.SetActive(true);
                    _rewardsNums[i].gameObject.SetActive(true);
                    _rewardsIcons[i].Init(ItemTransformer.TransformItem((int)rewards[i][0], (int)rewards[i][1], 1));
                    _rewardsIcons[i].SetToucheEnable(true);
                    // Amounts are the raw third field of each reward entry, with none of the
                    // scaling used in the log rows.
                    _rewardsNums[i].text = rewards[i][2].ToString();
                }
                else
                {
                    _rewardsIcons[i].gameObject.SetActive(false);
                    _rewardsNums[i].gameObject.SetActive(false);
                }
            }
        }

        public void Recycle()
        {
            for (int i = 0; i < _rewardsIcons.Length; i++)
            {
                // Passes false to RecycleItemIcon for every icon slot, whether used or hidden.
                _rewardsIcons[i].RecycleItemIcon(false);
            }
        }

        public void ShowSelectEffect(bool show)
        {
            _selectEffect.SetActive(show);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SoundManager.Instance.PlaySound(SoundList.Click);
            // Relies on Init having set parent.
            parent.TransportTypeItemOnClick(this);
        }
    }
}
