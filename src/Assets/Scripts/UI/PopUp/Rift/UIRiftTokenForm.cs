using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Manager.AudioManager;
using Assets.Scripts.Core.Network;
using Assets.Scripts.Data.DynamicData;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Manager.SpriteChange;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Data.Static;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftTokenForm : BaseForm
    {
    }
}
