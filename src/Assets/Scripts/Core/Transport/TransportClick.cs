/*
 * Turns a left-button press followed by a release into a raycast from _camera at the release
 * point. An object hit with the "Transport" tag gets OnClick, so it must carry a TransportCar
 * component.
 */
using Assets.Scripts.General;
using UnityEngine;

public class TransportClick : CacheTransformMonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    private bool _isClick;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _isClick = true;
        }
        if (_isClick && Input.GetMouseButtonUp(0))
        {
            Ray mRay = _camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(mRay, out hit) && hit.transform.CompareTag("Transport"))
            {
                hit.transform.GetComponent<TransportCar>().OnClick();
            }
            _isClick = false;
        }
    }
}
