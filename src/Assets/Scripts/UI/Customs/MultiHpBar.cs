/*
 * Draws a health bar made of stacked colored layers. Health is turned into progress measured in
 * layers: the integer part picks the layer color and the fraction fills the front image. ReduceHp
 * lowers health and starts a tween that Update eases each frame. RefreshColor maps the layer index
 * onto the color array, with the back image showing the next lower layer's color. Hiding the bar
 * clears both colors.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    public class MultiHpBar : MonoBehaviour
    {
        private HpType _hpType;
        [SerializeField]
        private Image _backImage;
        [SerializeField]
        private Image _frontImage;
        [SerializeField]
        private Color[] _colors;
        private int _hpLayerCount;
        private long _currentHp;
        private long _maxHp;

        private bool _activeHpImage;
        private int _colorIndex;
        /// <summary>
        /// The color is refreshed only when the index actually changes. Non-Finity bars clamp the
        /// index at 0, while Finity bars may go negative and wrap through the colors.
        /// </summary>
        private int ColorIndex
        {
            get
            {
                return _colorIndex;
            }
            set
            {
                if (_colorIndex != value)
                {
                    if (_hpType == HpType.Finity)
                    {
                        _colorIndex = value;
                    }
                    else
                    {
                        _colorIndex = value < 0 ? 0 : value;
                    }
                    RefreshColor();
                }
            }
        }

        private float _targetProgress;
        private float _currentProgress;

        private bool _startTween;
        private float _tweenSpeed;

        public void Init(HpType type, int hpLayerCount, long currentHp, long maxHp, bool activeImage)
        {
            _hpType = type;
            _maxHp = maxHp;
            _startTween = false;

            // Finity bars use the given layer count. Other types use one layer per color and start
            // on the top color, fully filled.
            if (_hpType == HpType.Finity)
            {
                _hpLayerCount = hpLayerCount;
            }
            else
            {
                _hpLayerCount = _colors.Length;
                ColorIndex = _colors.Length - 1;
                _frontImage.fillAmount = 1;
            }

            Refresh(currentHp);
            _currentProgress = _targetProgress;
            // The flag is first set to the opposite value so that ActiveHpImage always sees a
            // change and either applies or clears the colors.
            _activeHpImage = !activeImage;
            ActiveHpImage(activeImage);
        }

        public void Refresh(long currentHp)
        {
            _currentHp = currentHp;
            // Progress is measured in layers and computed in double before the cast. For example,
            // 3 layers at 500 of 1000 HP gives 1.5: color index 1 with the front image half
            // filled.
            _targetProgress = (float)((double)_hpLayerCount * _currentHp / _maxHp);
        }

        public void ReduceHp(long hp)
        {
            if (_activeHpImage)
            {
                _startTween = true;
                _currentHp -= hp;
                Refresh(_currentHp);
                // The step is negative when health drops. It is the remaining distance times the
                // frame time at the moment of the hit, and it is fixed until the next ReduceHp.
                _tweenSpeed = (_targetProgress - _currentProgress)*Time.deltaTime;
            }
        }

        private void Update()
        {
            if (_startTween)
            {
                // Each frame adds the step and then lerps toward the target.
                _currentProgress += _tweenSpeed;
                _currentProgress = Mathf.Lerp(_currentProgress, _targetProgress, Time.deltaTime*10);
                ColorIndex = Mathf.FloorToInt(_currentProgress);
                // Once progress overshoots below the target, the tween stops and snaps exactly to
                // the target.
                if (_targetProgress > _currentProgress)
                {
                    _startTween = false;
                    _currentProgress = _targetProgress;
                    ColorIndex = Mathf.FloorToInt(_currentProgress);
                }
                // The fill is the fractional part of progress within the current layer.
                _frontImage.fillAmount = _currentProgress - ColorIndex;
            }
        }

        private void RefreshColor()
        {
            if (_activeHpImage)
            {
                // Adding the absolute index times the color count keeps the modulo non-negative;
                // e.g. index -1 with 4 colors gives (-1+4)%4 = 3. The back color is the previous
                // entry, wrapping from index 0 to the last color.
                var colorIndex = (_colorIndex + Mathf.Abs(_colorIndex)*_colors.Length)%_colors.Length;
                _frontImage.color = _colors[colorIndex];
                _backImage.color = _colors[(colorIndex - 1 + _colors.Length) % _colors.Length];
            }
        }

        /// <summary>
        /// Acts only on a change. While hidden, RefreshColor and ReduceHp do nothing, so showing
        /// the bar again restores colors from the current index.
        /// </summary>
        public void ActiveHpImage(bool active)
        {
            if (_activeHpImage != active)
            {
                _activeHpImage = active;
                if (_activeHpImage)
                {
                    RefreshColor();
                }
                else
                {
                    _frontImage.color = _backImage.color = Color.clear;
                }
            }
        }
    }
}
