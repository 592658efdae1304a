/*
 * Singleton that checks touches every frame and calls OnDoubleClick when the first touch has a tap
 * count of 2; mouse input is not checked.
 */
using System;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.General
{
    public class DoubleClickHandler : MonoBehaviourSingleton<DoubleClickHandler>
    {
        public Action OnDoubleClick;

        private float _cacheTime;

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).tapCount == 2 && OnDoubleClick != null)
                {
                    OnDoubleClick();
                }
            }
        }
    }
}
