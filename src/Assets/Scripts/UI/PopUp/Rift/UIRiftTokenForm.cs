/*
 * Declares the token rift form type; RiftStage forwards non-equipment sweep and confirm clicks
 * here.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftTokenForm : BaseForm
    {
    }
}
