/*
 * Shows the effect matching an item quality on an equipment icon, and moves every renderer,
 * including inactive ones, to the UI's sorting layer.
 */
using Assets.Scripts.Core.Items;
using UnityEngine;

namespace Assets.Scripts.Core.Effects
{
    /// <summary>
    /// 高品质装备图标上的品质特效
    /// </summary>
    public class EquipQualityEffect : MonoBehaviour
    {
        /// <summary>
        /// 各品质的特效，从神器品质开始依次排列
        /// </summary>
        [SerializeField]
        private GameObject[] _qualityEffects;

        /// <summary>
        /// 显示对应品质的特效
        /// </summary>
        public void ResetQuality(ItemQuality quality)
        {
            // The index counts from Artifact. Artifact turns on entry 0, and a quality whose value
            // is one higher turns on entry 1. Qualities below Artifact, or past the array's end,
            // leave all effects off.
            int index = (int)quality - (int)ItemQuality.Artifact;
            for (int i = 0; i < _qualityEffects.Length; i++)
            {
                _qualityEffects[i].SetActive(i == index);
            }
        }

        /// <summary>
        /// 特效渲染到界面所在的层
        /// </summary>
        public void SetLayer(int sortingLayerId)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingLayerID = sortingLayerId;
            }
        }
    }
}
