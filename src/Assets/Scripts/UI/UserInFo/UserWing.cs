/*
 * Shows a role's wing panel: name, order level, stars, the 3D wing model, and attack, defence and
 * HP for the current stage beside the next one. Config ids are built as order times 100 plus star.
 * The model loads asynchronously through ResourcesManager, with OnWingLoaded as the callback.
 * CloseUserWing removes the shown model.
 */
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.ModelStage;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UserInFo
{
    public class UserWing : MonoBehaviour
    {
        [Space(10)]
        public GameObject WingModelImage;
        [Space(5)]
        public Transform StarList;
        [Space(5)]
        public Text WingName;
        public Text WingLv;
        [Space(5)]
        public Text NowAttack;
        public Text NowDefend;
        public Text NowLife;
        [Space(5)]
        public Text NextAttack;
        public Text NextDefend;
        public Text NextLife;

        ForgeWingEvolutionConfig wingConfig;
        ForgeWingConfig wingData;
        private int wingOrder;
        private int wingStar;
        int MaxOrder;
        /// <summary>
        /// Stars per order; at a full order, the next stage shown is the next order at 0 stars.
        /// </summary>
        private const int MaxStar = 10;

        public void ShowWing(RoleData roledata)
        {
            transform.gameObject.SetActive(true);
            // The highest order is taken as the number of wing evolution config keys.
            MaxOrder = ForgeWingEvolutionConfig.GetKeys().Length;
            wingOrder = roledata.WingOrder;
            wingStar = roledata.WingStar;

            // Order 0 is shown as order 1, so it displays order 1's name, model and stats.
            if (wingOrder == 0)
                wingOrder = 1;
            wingConfig =ForgeWingEvolutionConfig.Get(wingOrder);

            ResourcesManager.Instance.PreloadWingModel(wingConfig.Model, OnWingLoaded);

            WingName.text = wingConfig.Name;
            WingLv.text = wingOrder + GameConst.StringWingLv;

            // Each star child is hidden, then shown again if its index is below the star count, so
            // 3 stars lights children 0–2.
            for (int i = 0; i < StarList.childCount; i++)
            {
                StarList.GetChild(i).gameObject.SetActive(false);
                if (i < wingStar)
                    StarList.GetChild(i).gameObject.SetActive(true);
            }


            if (wingOrder < 1)
            {
                NowAttack.text = "0";
                NowDefend.text = "0";
                NowLife.text = "0";
            }
            else
            {
                wingData = GetWingData(true,wingStar);
                NowAttack.text = wingData.Atk.ToString();
                NowDefend.text = wingData.Def.ToString();
                NowLife.text = wingData.Hp.ToString();
            }

            wingData = GetWingData(false,wingStar);
            NextAttack.text = wingData.Atk.ToString(); 
            NextDefend.text = wingData.Def.ToString();
            NextLife.text = wingData.Hp.ToString();
        }

        void OnWingLoaded(int wingId)
        {
            // Ignores a load that finishes after wingConfig has moved on to a different model.
            if (wingConfig.Model == wingId)
            {
                ModelMaker.Instance.ShowWing(wingId);
            }
        }
    
        /// <summary>
        /// 获取当前或下阶羽翼的加成数据
        /// </summary>
        /// <param name="now">是否是当前羽翼属性</param>
        /// <param name="star">星数</param> 
        private ForgeWingConfig GetWingData(bool now, int star)
        {
            var id = 0;
            if (now)
            {
                if (wingOrder < 1)
                {
                    id = (wingOrder + 1) * 100 + star; // 新手UI显示
                }
                else
                {
                    id = wingOrder * 100 + star; // n阶o星显示n阶o星
                }
            }
            else
            {
                // Worked ids with MaxOrder 5: order 3 star 10 gives 400, order 5 star 10 gives
                // 510, and order 3 star 4 gives 305.
                if ((star == MaxStar || wingOrder < 1) && wingOrder < MaxOrder)
                {
                    id = (wingOrder + 1) * 100; // 每阶满星显示下一阶0星属性
                }
                else if(star == MaxStar && wingOrder == MaxOrder)
                {
                    id = wingOrder * 100 + star; // 满阶满星显示本阶满星属性
                }
                else
                {
                    id = wingOrder * 100 + star+1; // 本阶下阶星级显示
                }
            }
            return ForgeWingConfig.Get(id);
        }


        public void CloseUserWing()
        {
            ModelMaker.Instance.DestroyWing();
        }

       
    }
}
