/*
 * Controls the overlay on a mystery shop entry: the formatted contents list, a level-limit marker
 * with its level number, and a sold-out marker.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge {
    public class MysteryItemCover : MonoBehaviour {
        [SerializeField]
        private Text MysteryDescribeText;
        [SerializeField]
        private Transform LimitTrans;
        [SerializeField]
        private Transform SoldOutTrans;
        [SerializeField]
        private Text MysteryLimitText;
        [SerializeField]
        private Text MysteryDetailText;

        public void SetMysteryDes(string str) {
            MysteryDescribeText.gameObject.SetActive(false);
            MysteryDetailText.gameObject.SetActive(true);
            string contents = string.Empty;
            // Brackets are stripped and the rest is split on commas into triples. The first two
            // values build an item used only for its colored name, and the third is the count
            // shown. Input "[1,2,3,4,5,6]" yields two lines, a trailing partial triple is dropped,
            // and a non-numeric value makes int.Parse throw.
            string[] ss = str.Replace("[", string.Empty).Replace("]", string.Empty).Split(new[] { ',' });
            for (int i = 0; i < ss.Length / 3; i++) {
                BaseItem item = ItemTransformer.TransformItem(int.Parse(ss[i * 3]), int.Parse(ss[i * 3 + 1]), 1);

                contents += string.Format(GameConst.StringMysteryContents,
                    QualityColor.TransToColor(item.ItemName, item.Quality), int.Parse(ss[i * 3 + 2])) + "\n";
            }
            MysteryDetailText.text = contents;
        }

        public void SetLimitVisible(bool visible, int limitLevel) {
            LimitTrans.gameObject.SetActive(visible);
            // The level text is written even when the marker is hidden.
            MysteryLimitText.text = limitLevel.ToString();
        }

        public void SetSoldOutVisible(bool visible) {
            SoldOutTrans.gameObject.SetActive(visible);
        }
    }
}
