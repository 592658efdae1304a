/*
 * Registers a main-screen button with ButtonFlexControl on Awake and lets it leave that control
 * once through RemoveFlex.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine;

namespace Assets.Scripts.UI.Forms.Main
{
    /// <summary>
    /// 主界面上可收起的按钮，由ButtonFlexControl统一展开/收起
    /// </summary>
    public class FlexButton : MonoBehaviour
    {
        /// <summary>
        /// 按钮对应的功能
        /// </summary>
        public UnlockCheckType UnlockType;

        /// <summary>
        /// 按钮上的红点类型
        /// </summary>
        public RedDotType RedDotType = RedDotType.None;

        private bool _isInFlex;

        private void Awake()
        {
            // Awake runs only when the object is first active, so an inactive button is not
            // registered until then. _isInFlex makes any RemoveFlex call after the first do
            // nothing.
            _isInFlex = true;
            MonoBehaviourSingleton<ButtonFlexControl>.Instance.AddFlexButton(this);
        }

        /// <summary>
        /// 不再参与展开/收起（按钮永久隐藏时）
        /// </summary>
        public void RemoveFlex()
        {
            if (_isInFlex)
            {
                _isInFlex = false;
                MonoBehaviourSingleton<ButtonFlexControl>.Instance.RemoveFlexButton(this);
            }
        }
    }
}
