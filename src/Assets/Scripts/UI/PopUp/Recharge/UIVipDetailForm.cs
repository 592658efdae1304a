/*
 * Shows the privilege text of one VIP level and lets the player step through the levels with Left
 * and Right. OnFormShow sets the level, counts the configured levels into MaxVipLevel, and calls
 * UpdateVipInFo and CheckSwtchButton. UpdateVipInFo rebuilds one shared StringBuilder from two
 * lists in VipConfig: value pairs formatted into slogans, then a list of privilege ids grouped
 * into lines. Each level change is clamped to 1..MaxVipLevel before the text and buttons are
 * refreshed.
 */
using System.Collections.Generic;
using System.Text;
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


namespace Assets.Scripts.UI.PopUp.Recharge
{
    //VIP特权信息内容
    public class UIVipDetailForm : BaseForm
    {
        [Space(10)]
        public Text VipLevelText;
        public Text VipInFo;
        public RectTransform VipInFoRect;
        //滑动条
        public ScrollRect ScrollComponent;
        //切换VIP按钮
        [Space(5)]
        public GameObject ButtonLeft;
        public GameObject ButtonRight;

        private VipConfig vipConfig;
        private VipPrivilegeConfig vipDetailConfig;
        /// <summary>
        /// Level 7 is shown when OnFormShow gets no parameter. A passed value must be a boxed int.
        /// </summary>
        private ObscuredInt PlayerVipLevel=7;
        private StringBuilder stringBuilder = new StringBuilder();
        /// <summary>
        /// Taken as the count of VipConfig keys, so the code treats levels as running 1..count.
        /// </summary>
        private int MaxVipLevel;

        public override void OnFormShow (params object [] param)
        {
            base.OnFormShow (param);
            if (param != null && param.Length > 0) {
                PlayerVipLevel = (int)param [0];
            }
            ScrollComponent.enabled = true;
            // A normalized position of 1 scrolls the view to the top. UpdateVipInFo does this
            // again after each rebuild.
            ScrollComponent.verticalNormalizedPosition = 1;
            MaxVipLevel = VipConfig.GetKeys().Length;
            UpdateVipInFo (PlayerVipLevel);
            CheckSwtchButton (PlayerVipLevel);
        }
        /// <summary>
        /// Disables the ScrollRect on close. OnFormShow enables it again.
        /// </summary>
        protected override void CloseForm ()
        {
            base.CloseForm ();
            ScrollComponent.enabled = false;
        }

        public override void OnClick (GameObject button)
        {
            switch(button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                // Clamps to level 1 and to MaxVipLevel. The buttons are refreshed before the text,
                // with the clamped level.
                case "Left":
                    PlayerVipLevel--;
                    if (PlayerVipLevel <= 0) {
                        PlayerVipLevel = 1;
                    }
                    CheckSwtchButton (PlayerVipLevel);
                    UpdateVipInFo (PlayerVipLevel);
                    break;
                case "Right":
                    PlayerVipLevel++;
                    if (PlayerVipLevel >= MaxVipLevel) {
                        PlayerVipLevel = MaxVipLevel;
                    }
                    CheckSwtchButton (PlayerVipLevel);
                    UpdateVipInFo (PlayerVipLevel);
                    break;
            }
        }
        /// <summary>
        /// Shows both arrows, then hides Left at level 1 or below, or else Right at the top level.
        /// If MaxVipLevel is 1, level 1 hides only Left.
        /// </summary>
        private void CheckSwtchButton(int viplevel)
        {
            ButtonLeft.SetActive(true);
            ButtonRight.SetActive(true);
            if (viplevel <= 1) {
                ButtonLeft.SetActive (false);
            } else if (viplevel >= MaxVipLevel){
                ButtonRight.SetActive (false);
            }
        }

        private void UpdateVipInFo (int vipLevel)
        {
            VipLevelText.text = vipLevel.ToString();
            // Clears the reused builder so the text from the previous level does not carry over.
            stringBuilder.Remove (0, stringBuilder.Length);
            vipConfig = VipConfig.Get (vipLevel);
            int[] vipDetail = new int[vipConfig.DetailPrivilege.Length];
            vipDetail = vipConfig.DetailPrivilege;
            string content = string.Empty;
            // DetailPrivilege holds pairs of privilege id and value. For example, [5, 10, 7, 3]
            // gives Slogan(5) formatted with 10, then Slogan(7) formatted with 3. An odd last
            // element is skipped because of Length/2.
            for (int i = 0, max = vipDetail.Length/2; i < max; i++) {
                vipDetailConfig = VipPrivilegeConfig.Get (vipDetail [i * 2]);
                content = string.Format (vipDetailConfig.Slogan, vipDetail [i * 2 + 1]);
                stringBuilder.Append (content).Append ("\n");
            }

            stringBuilder.Append("\n");
            int[] _vipDetail = new int[vipConfig.Detail2.Length];
            _vipDetail = vipConfig.Detail2;
            // Detail2 holds privilege ids. Ids 200 and 300, ids below 200, and id 400 each get
            // their own line; 400's slogan is formatted with vipLevel - 1. Other ids are joined
            // with "、" until the next id is a multiple of 100 or the list ends.
            for (int j = 0; j < _vipDetail.Length ; j++) {
                vipDetailConfig = VipPrivilegeConfig.Get(_vipDetail[j]);
                if (_vipDetail [j] == 200) {
                    content = vipDetailConfig.Slogan;
                    stringBuilder.Append (content).Append ("\n");
                } else if (_vipDetail [j] == 300) {
                    content = vipDetailConfig.Slogan;
                    stringBuilder.Append (content).Append ("\n");
                } else if (_vipDetail [j] < 200) {
                    content = vipDetailConfig.Slogan;
                    stringBuilder.Append (content).Append ("\n");
                }else if(_vipDetail[j] == 400){
                    content = string.Format (vipDetailConfig.Slogan, (vipLevel - 1));
                    stringBuilder.Append (content).Append ("\n");
                } else {
                    content = vipDetailConfig.Slogan;
                    // Example: [200, 201, 202, 300] gives "S200\nS201、S202\n\nS300\n". After 202,
                    // this line ends the group and the check below adds the blank line.
                    if((j+1 <_vipDetail.Length && _vipDetail[j+1] %100 ==0) || j+1 >= _vipDetail.Length){
                        stringBuilder.Append (content).Append("\n");
                    }else{
                        stringBuilder.Append (content).Append("、");
                    }
                }
                // A blank line is added before any next id that is a multiple of 100, or is 101.
                if (j + 1 < _vipDetail.Length) {
                    if(_vipDetail[j+1] %100 ==0 || _vipDetail[j+1] == 101){
                        stringBuilder.Append(("\n"));
                    }
                }

            }

            VipInFo.text = stringBuilder.ToString ();
            ScrollComponent.verticalNormalizedPosition = 1;
        }

    }
}
