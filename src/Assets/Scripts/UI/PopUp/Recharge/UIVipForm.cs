/*
 * Shows the player's VIP status and lets them browse each level's picture, slogans, effect and
 * gift rewards. OnFormShow picks the starting level, disables touch and asks the server for pay
 * info. GetVipInFo then fills the progress bar from the paid amount and shows the chosen level.
 * Left and Right step through levels clamped to 1..vipDictionary.Count. Pay opens the pay form and
 * VipDetail opens UIVipDetailForm at the browsed level. Dynamic objects follow show, hide, cover
 * and discover.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Audio;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.UI.Customs;
using LitJson;


namespace Assets.Scripts.UI.PopUp.Recharge
{
    //VIP原始界面
    public class UIVipForm : BaseForm
    {
        [Space(10)]
        public Text[] VipLevel;
        public Text VipLevelUpInfo;
        public Text NextVipLevelText;
        public Image VipProgress;

        [Space(5)]
        public Image VipImage;
        public Text[] VipInFoList;

        //切换VIP按钮
        public GameObject ButtonLeft;
        public GameObject ButtonRight;
        [Space(5)]
        [SerializeField]
        private RewardListBar _rewardListBar;
        /// <summary>
        /// This is the level being browsed. The player's real level is read from playerData.
        /// </summary>
        private ObscuredInt PlayerVipLevel;
        private VipConfig vipConfig;
        /// <summary>
        /// Reloaded from VipConfig at each show. Lookups assume keys run 1 through Count.
        /// </summary>
        private Dictionary<int,VipConfig> vipDictionary = new Dictionary<int, VipConfig>();
        private int[] RewardGift;
        public GameObject[] VIPEffect;
        private PlayerServerData playerData;
        [SerializeField]
        private GameObject[] _dynamicGameObjects;
        private void ActiveDynamicObjects(bool active)
        {
            for (int i = 0; i < _dynamicGameObjects.Length; i++)
            {
                _dynamicGameObjects[i].SetActive(active);
            }
        }

        public override void OnFormShow (params object [] param)
        {
            base.OnFormShow (param);
            ActiveDynamicObjects(true);
            playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            vipDictionary = VipConfig.GetDictionary ();
            if (param != null && param.Length > 0) {
                PlayerVipLevel = (int)param[0];
            } else {
                // With no parameter it starts one level above the player's, capped at the top. A
                // VIP 3 player with 10 levels sees level 4, and a VIP 10 player sees level 10.
                PlayerVipLevel = Mathf.Min (playerData.PlayerVip + 1, vipDictionary.Count);
            }
            // Touch stays disabled until the pay-info reply arrives in GetVipInFo.
            DisableFormTouch();
            ConnectServer.Instance.GetPayInFo(PayInfoType.Normal,GetVipInFo);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
            _rewardListBar.RecycleItems();
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            ActiveDynamicObjects(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ActiveDynamicObjects(true);
        }

        private void GetVipInFo(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            if(code ==0)
            {
                // The first reply element is read as the amount the player has paid. CheckVipShow
                // compares it with the next level's Pay.
                int PayMoney = (int)jsonStr[0];
                CheckVipShow(playerData.PlayerVip,PayMoney);
                // A player at VIP 0 with no parameter starts at level 1 anyway; this also catches
                // a passed level of 0 or less.
                if (PlayerVipLevel <= 0) {
                    PlayerVipLevel = 1;
                }
                ShowVipInFo(PlayerVipLevel);
            }else{
                CloseForm();
                Debug.Log("GetVipInFo Error "+code);
            }
        }

        public void CheckVipShow(int NowVipLevel,int _PayMoney)
        {
            string levelStr= NowVipLevel.ToString();
            for (int i = 0; i < VipLevel.Length; i++) {
                VipLevel [i].text = levelStr;
            }

            // At or above the top level, the form shows the max text, hides the next-level label
            // and fills the bar.
            if(NowVipLevel >= vipDictionary.Count){
                VipLevelUpInfo.text = GameConst.StringVipMax;
                NextVipLevelText.gameObject.SetActive(false);
                VipProgress.fillAmount =1;
            }else{
                int nextVip = NowVipLevel+1;
                vipConfig = vipDictionary[nextVip];
                // If the next level needs 500 and 200 is paid, it shows 300 still to pay and a
                // fill of 0.4.
                int needPay = vipConfig.Pay - _PayMoney;
                VipLevelUpInfo.text = string.Format(GameConst.StringVipLevelUpText,needPay);
                NextVipLevelText.gameObject.SetActive(true);
                NextVipLevelText.text = nextVip.ToString();
                VipProgress.fillAmount = (float)_PayMoney/(float)vipConfig.Pay;
            }
        }

        public override void OnClick (GameObject button)
        {
            base.OnClick(button);
            switch(button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Pay":
                    // Closes this form first, then opens UIPayForm only if UIManager does not
                    // already show it.
                    CloseForm();
                    BaseForm actForm = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm (UIFormId.UIPayForm);
                    if (actForm == null) {
                        ShowForm (UIFormId.UIPayForm);
                    }
                    break;
                case "Left":
                    PlayerVipLevel--;
                    if (PlayerVipLevel <= 0) {
                        PlayerVipLevel = 1;
                    }
                    ShowVipInFo (PlayerVipLevel);
                    break;
                case "Right":
                    PlayerVipLevel++;
                    if (PlayerVipLevel >= vipDictionary.Count) {
                        PlayerVipLevel = vipDictionary.Count;
                    }
                    ShowVipInFo (PlayerVipLevel);
                    break;
                case "VipDetail":
                    ShowForm (UIFormId.UIVipDetailForm,(int)PlayerVipLevel);
                    break;
            }
        }
        /// <summary>
        /// Levels of 0 or less fall back to 1, so each index below is at least 0.
        /// </summary>
        private void ShowVipInFo(int vipID)
        {
            if (vipID <= 0) {
                vipID = 1;
            }
            int length = 0;
            length = VIPEffect.Length;
            for (int i = 0; i < length; i++) {
                VIPEffect [i].gameObject.SetActive (false);
            }
            // Turns on only the effect for this level. VIPEffect needs at least as many entries as
            // the highest level reached.
            VIPEffect [vipID - 1].SetActive (true);
            // Starts at 1, so VipLevel[0] keeps the player's real level set by CheckVipShow while
            // the others show the browsed level.
            for (int i = 1; i < VipLevel.Length; i++) {
                VipLevel [i].text = vipID.ToString ();
            }
            VipImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite (vipDictionary [vipID].Picture);
            string[] slogun = vipDictionary [vipID].Slogan.Split ('&');
            // Slogans are split on '&'. The texts update only if there are at least as many parts
            // as VipInFoList entries; otherwise the previous texts stay.
            if (slogun.Length >= VipInFoList.Length) {
                for (int i = 0; i < VipInFoList.Length; i++) {
                    VipInFoList [i].text = slogun [i];
                }
            }
            CheckSwtchButton (vipID);
            ShowRewardItem (vipID);
        }
        private void CheckSwtchButton(int viplevel)
        {
            ButtonLeft.SetActive(true);
            ButtonRight.SetActive(true);
            if (viplevel <= 1) {
                ButtonLeft.SetActive (false);
            } else if (viplevel >= vipDictionary.Count){
                ButtonRight.SetActive (false);
            }
        }

        private void ShowRewardItem(int vipLevel){
            // The level's Gift array is converted to items and loaded into the reward list, which
            // OnFormHide recycles.
            RewardGift = new int[vipDictionary[vipLevel].Gift.Length];
            RewardGift = vipDictionary[vipLevel].Gift;

            _rewardListBar.Init(RewardGift.TransformItems());
        }
       
    }
}
