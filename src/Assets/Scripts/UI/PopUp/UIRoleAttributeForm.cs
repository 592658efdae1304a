/*
 * Shows a preformatted attribute string from param[0]. It stops the ModelMaker model from rotating
 * while open and lets it rotate again on hide.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp
{
    public class UIRoleAttributeForm : BaseForm
    {
        /// <summary>
        /// 属性列表
        /// </summary>
        public Text AttributeText;

        /// <summary>
        /// 显示角色属性
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
           
            // param[0] must not be null, because ToString is called on it directly.
            Refresh(param[0].ToString());

            MonoBehaviourSingleton<ModelMaker>.Instance.RotateModel(false);

        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                //返回
                case "Close":
                    CloseForm();
                    break;

                //确定
                case "Confirm":
                    CloseForm();
		            break;

            }
        }

        /// <summary>
        /// 刷新属性文字;
        /// </summary>
        /// <param name="statusString"></param>
        public void Refresh(string statusString)
        {       
            // Rotation is also turned off here, so a direct call to Refresh from outside keeps the
            // model still.
            MonoBehaviourSingleton<ModelMaker>.Instance.RotateModel(false);

            AttributeText.text = statusString;
        }

        public override void OnFormHide()
        {
            // Rotation is turned back on before the base hide runs, undoing the call made in
            // OnFormShow and Refresh.
            MonoBehaviourSingleton<ModelMaker>.Instance.RotateModel(true);
            base.OnFormHide();
        }

    }
 
 
}
