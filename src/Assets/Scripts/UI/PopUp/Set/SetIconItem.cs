/*
 * Sets up one head icon choice from a JSON pair. Element 0 is the id used to look up the
 * SetHeadConfig icon, and an element 1 equal to 0 shows the lock overlay; Index records the item's
 * list position.
 */
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Set {
    public class SetIconItem : MonoBehaviour {
        public int IconId;
        public AsynchronousImage IconImage;
        public GameObject Lock;
        public int Index;

        public void InitIconItem(JsonData jsonData, int index) {
            Index = index;
            IconId = (int) jsonData[0];
            IconImage.SetImage(SetHeadConfig.Get(IconId).Icon);
            Lock.SetActive((int) jsonData[1] == 0);
        }
    }
}
