using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Manager.AudioManager;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Manager.SpriteChange;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.Data.Static;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftEquipMentForm : BaseFormWithHelp
    {

    }
}
