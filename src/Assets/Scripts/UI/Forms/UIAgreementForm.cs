/*
 * Shows or hides the form by switching its canvas, raycaster and GameObject together from one
 * flag.
 */
using Assets.Scripts.UI.Forms;
using UnityEngine;
using UnityEngine.UI;

public class UIAgreementForm : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private GraphicRaycaster _raycaster;
    
    public void ShowForm(bool value)
    {
        _canvas.enabled=value;
        _raycaster.enabled = value;
        gameObject.SetActive(value);
    }
}
