/*
 * Lets the player spin this object about its local Y axis by dragging with the mouse, and keeps it
 * coasting after release. While the button is held, each frame's mouse delta turns the object by
 * that delta's length in degrees. On release, the whole drag from press to release sets the coast
 * direction and the starting speed. That speed then falls by a fixed step each frame.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.ModelStage
{
    public class RotateObject : CacheTransformMonoBehaviour
    {
        /// <summary>
        ///     开始坐标
        /// </summary>
        private Vector3 _startPosition;
        /// <summary>
        ///     前一帧坐标
        /// </summary>
        private Vector3 _previousPosition;
        /// <summary>
        ///     坐标差值
        /// </summary>
        private Vector3 _offset;
        /// <summary>
        ///     最终坐标差值
        /// </summary>
        private Vector3 _finalOffset;
        /// <summary>
        ///     欧拉角度
        /// </summary>
        private Vector3 _eulerAngle;
        /// <summary>
        ///     是否滑动
        /// </summary>
        private bool _isSlide;
        /// <summary>
        ///     角度
        /// </summary>
        private float _angle;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {

                _startPosition = Input.mousePosition;

                _previousPosition = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {

                _offset = Input.mousePosition - _previousPosition;
                _previousPosition = Input.mousePosition;
                // Only the sign of the horizontal motion sets the direction, so dragging right
                // turns about -Y; the angle uses the full delta length, vertical motion included.
                CacheTransform.Rotate(new Vector3(0, -_offset.x, 0).normalized, _offset.magnitude);

            }
            if (Input.GetMouseButtonUp(0))
            {
                _finalOffset = Input.mousePosition - _startPosition;
                _isSlide = true;
                _angle = _finalOffset.magnitude;
            }
            if (_isSlide)
            { 
                CacheTransform.Rotate(new Vector3(0, -_finalOffset.x, 0).normalized, _angle * Time.deltaTime);
                if (_angle > 0)
                {
                    // The speed drops by 5 each frame whatever the frame rate, so a 200-pixel drag
                    // coasts for 40 frames.
                    _angle -= 5;
                }
                else
                {
                    _angle = 0;
                }
            }
        }
    }
}
