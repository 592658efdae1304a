/*
 * One milestone box on the sign panel. It reads its day threshold from SignInActiveConfig entry
 * 100 plus its id and shows it as text. It then picks open or closed materials and a particle
 * effect from the finished and claimed flags passed in by SignPanel.
 */
using Assets.Scripts.Core.Settings;
using UnityEngine;
using Assets.Scripts.General;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Sign
{
    public class SignBoxItem : MonoBehaviour
    {
        public GameObject Partical;
        public MeshRenderer BoxMesh;
        public Text BoxPregress;
        private int _boxId;

        private SignInActiveConfig _signActiveConfig;
        [SerializeField] private Material[] _signOpenMaterials;
        [SerializeField] private Material[] _signCloseMaterials;

        public void InitBoxItem(int id, bool finish, bool isGet)
        {
            _boxId = id;
            _signActiveConfig = SignInActiveConfig.Get(100 + _boxId);
            BoxPregress.text = _signActiveConfig.SignDay + GameConst.StringTimeDayTime;
            RefreshBoxItem(finish, isGet);
        }

        public void RefreshBoxItem(bool finish, bool isGet)
        {
            // The particle shows only for a box that is reached but not yet claimed.
            Partical.SetActive(finish && !isGet);
            if (isGet)
            {
                // Materials are indexed by id minus one, so box 3 uses entry 2 of either array.
                BoxMesh.material = GetSignMaterial(true, _boxId - 1);
            }
            else
            {
                BoxMesh.material = GetSignMaterial(false, _boxId - 1);
            }
        }

        private Material GetSignMaterial(bool open, int id)
        {
            if (open)
                return _signOpenMaterials[id];
            return _signCloseMaterials[id];
        }
    }
}
