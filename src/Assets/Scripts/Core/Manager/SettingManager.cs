/*
 * Draws a yellow wire sphere in the editor while this object is selected, with radius YardScale
 * times TestYard: 1 unit with the defaults of 0.1 and 10.
 */
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    public class SettingManager : MonoBehaviourSingleton<SettingManager>
    {
        /// <summary>
        /// Gizmos测试范围
        /// </summary>
        public float TestYard = 10;

        /// <summary>
        /// 范围 Scale
        /// </summary>
        public float YardScale = 0.1f;

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(this.transform.position, YardScale * TestYard);
        }
    }
}
