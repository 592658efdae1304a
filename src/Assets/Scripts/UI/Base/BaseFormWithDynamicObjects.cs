/*
 * Keeps the serialized extra objects active only while the form is shown and on top. It switches
 * them off on hide or cover and back on when the form is shown or uncovered, and each hook calls
 * the base version first.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 带动态物体（特效、模型等）的窗体：被遮挡或隐藏时关闭动态物体，显示时再打开
    /// </summary>
    public class BaseFormWithDynamicObjects : BaseForm
    {
        [SerializeField]
        private GameObject[] _dynamicObjects;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ActiveDynamicObjects(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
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

        private void ActiveDynamicObjects(bool active)
        {
            // Every array entry must be assigned; the loop has no null checks.
            for (int i = 0; i < _dynamicObjects.Length; i++)
            {
                _dynamicObjects[i].SetActive(active);
            }
        }
    }
}
