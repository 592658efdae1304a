/*
 * Backs a quantity picker built on an input field. Init stores the bounds and a step. Buttons jump
 * the value to a bound or move it by the step, and typed text is parsed and clamped. Every change
 * writes the value back into the field and raises OnNumberChange.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    [Serializable]
    public class NumberBar : MonoBehaviour
    {
        private int _currentAmount;
        private int _maxAmount;
        private int _minAmount;
        private int _addAmount;

        [SerializeField]
        private InputField _inputField;

        public event Action OnNumberChange;

        /// <summary>
        /// Max is raised to at least 1 before clamping; e.g. Init(5, 0) stores max 1 and current 1
        /// with the default min.
        /// </summary>
        public void Init(int num, int max, int min = 1, int add = 1)
        {
            max = Math.Max(1, max);
            _currentAmount = Mathf.Clamp(num, min, max);
            _maxAmount = max;
            _minAmount = min;
            _addAmount = add;

            Refresh();
        }

        public int GetAmount()
        {
            return this._currentAmount;
        }

        public void Min()
        {
            if (_currentAmount > _minAmount)
            {
                _currentAmount = _minAmount;
                Refresh();
            }
        }

        public void Max()
        {
            if (_currentAmount < _maxAmount)
            {
                _currentAmount = _maxAmount;
                Refresh();
            }
        }

        /// <summary>
        /// Steps down but never below min; e.g. current 3, min 1 and step 5 gives 1. LongMinus
        /// behaves the same way.
        /// </summary>
        public void Minus()
        {
            if (_currentAmount > _minAmount)
            {
                _currentAmount = Mathf.Max(_minAmount, _currentAmount - _addAmount);
                Refresh();
            }
        }

        public void LongMinus()
        {
            if (_currentAmount > _minAmount)
            {
                _currentAmount = Mathf.Max(_minAmount, _currentAmount - _addAmount);
                Refresh();
            }
        }

        /// <summary>
        /// Steps up but never above max. LongPlus behaves the same way.
        /// </summary>
        public void Plus()
        {
            if (_currentAmount < _maxAmount)
            {
                _currentAmount = Mathf.Min(_maxAmount, _currentAmount + _addAmount);
                Refresh();
            }
        }

        public void LongPlus()
        {
            if (_currentAmount < _maxAmount)
            {
                _currentAmount = Mathf.Min(_maxAmount, _currentAmount + _addAmount);
                Refresh();
            }
        }

        /// <summary>
        /// The text is written before the event is raised, so listeners reading the field see the
        /// new value. Init also raises the event.
        /// </summary>
        private void Refresh()
        {
            _inputField.text = _currentAmount.ToString();
            if (OnNumberChange != null)
            {
                OnNumberChange();
            }
        }

        /// <summary>
        /// Empty or non-numeric text is ignored and the last value stays. Negative input is made
        /// positive before clamping, so -7 with bounds 1 to 5 becomes 5.
        /// </summary>
        public void OnInputEnd()
        {
            if (string.IsNullOrEmpty(_inputField.text))
            {
                return;
            }
            int parsedAmount;
            if (!int.TryParse(_inputField.text, out parsedAmount))
            {
                return;
            }
            _currentAmount = parsedAmount;
            _currentAmount = Mathf.Clamp(Mathf.Abs(_currentAmount), _minAmount, _maxAmount);
            Refresh();
        }

        /// <summary>
        /// Every edit is validated the same way as the end of editing, so the field text is
        /// rewritten after each change that parses.
        /// </summary>
        public void OnInputValueChange()
        {
            OnInputEnd();
        }
    }
}
