/*
 * Singleton holding inspector-assigned UI materials in normal and gray pairs for plain, uncull and
 * stencil UI; each getter returns the normal material when isNormal is true and its gray
 * counterpart otherwise.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class MaterialManager : MonoBehaviourSingleton<MaterialManager>
    {
        public Material UIMaterial;

        public Material GrayMaterial;

        public Material UIUnCullGray;

        public Material UIUnCull;

        [Space(10f)]
        public Material StencilMaterial;

        public Material StencilGrayMaterial;

        public Material GetUIMaterial(bool isNormal)
        {
            return isNormal ? UIMaterial : GrayMaterial;
        }

        public Material GetUIUnCullMaterial(bool isNormal)
        {
            return isNormal ? UIUnCull : UIUnCullGray;
        }

        public Material GetStencilMaterial(bool isNormal)
        {
            return isNormal ? StencilMaterial : StencilGrayMaterial;
        }
    }
}
