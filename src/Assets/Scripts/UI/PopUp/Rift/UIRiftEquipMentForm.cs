/*
 * Declares the equipment rift form type; RiftStage forwards its sweep and confirm clicks here.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftEquipMentForm : BaseFormWithHelp
    {

    }
}
