/*
 * Pooled damage label. SetText fills the first Text, and the second only when one is given.
 * OnSpawned schedules the label's return to DamageTextManager after 2 seconds.
 */
using Assets.Scripts.Core.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Damage
{
    public class DamageText : MonoBehaviour
    {
        public Text[] Text;

        /// <summary>
        /// A null text2 leaves Text[1] showing whatever it held before.
        /// </summary>
        public void SetText(string text1, string text2 = null)
        {
            Text[0].text = text1;
            if (text2 != null)
            {
                Text[1].text =text2;
            }
        }

        public void OnSpawned()
        {
            Invoke("Recycle", 2f);
        }

        private void Recycle()
        {
            DamageTextManager.Instance.RecycleDamageText(transform);
        }
    }
}
