using Assets.Scripts.General;
using Assets.Scripts.General.Const;
using Assets.Scripts.Tweener;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs.EnhanceScrollView
{
    public class EnhanceScrollView : MonoBehaviour
    {
    }
}
