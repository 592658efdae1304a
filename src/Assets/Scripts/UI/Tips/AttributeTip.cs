/*
 * Shows one timed tip with a colored power change, an info text and, if asked, a role class name,
 * then fades its graphics and hides itself. AttributeTipData is a reusable holder that Reset
 * refills, so callers can pool it instead of allocating one per tip. InitTip lays out the texts
 * and ShowTip adds the fade. Awake must run before InitTip, because InitTip uses the transforms
 * and game object that Awake caches.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.Tips
{
    /// <summary>
    /// Plain holder for one attribute tip. A pooled instance is refilled through Reset rather than
    /// created anew.
    /// </summary>
    public class AttributeTipData
    {
        public Occupation RoleOccupation;
        public string Info;
        public long Power;

        public AttributeTipData()
        {
        }

        public void Reset(Occupation roleOccupation, string info, long power)
        {
            RoleOccupation = roleOccupation;
            Info = info;
            Power = power;
        }
    }

    public class AttributeTip : CacheTransformMonoBehaviour
    {
        [SerializeField]
        private Graphic[] _graphics;
        [SerializeField]
        private Transform _imagePower;
        [SerializeField]
        private Text _powerNum;
        [SerializeField]
        private Text _tipText;
        private Transform _tipTransform;
        [SerializeField]
        private Text _nameText;
        private GameObject _nameGameObject;
        private Transform _nameTransform;
        private GameObject _selfGameObject;

        protected override void Awake()
        {
            _nameGameObject = _nameText.gameObject;
            _nameTransform = _nameText.transform;
            _tipTransform = _tipText.transform;
            _selfGameObject = gameObject;
        }

        public void InitTip(AttributeTipData tipData, bool showName)
        {
            // Zero or positive power is shown in green with " + " before it; a negative value is
            // shown in red and brings its own minus sign, so 0 shows as "+ 0" and -5 as "-5".
            _powerNum.text = string.Format(tipData.Power >= 0 ? "<color=#00FF00FF> + {0}  \n</color>" : "<color=#FF0000FF> {0}  \n</color>", tipData.Power);
            _tipText.text = tipData.Info;
            // The row count is the number of '/'-separated segments, so "a/b/c" counts as 3 rows
            // and text without '/' counts as 1.
            int rows = tipData.Info.Split('/').Length;
            // The power image sits below the tip text by fontSize times (rows / 2 + 1), using
            // integer division: 1 row moves it down one font height and 3 rows move it down two.
            float imagePowerY = _tipTransform.localPosition.y - (_tipText.fontSize * ((rows / 2) + 1));
            _imagePower.localPosition = new Vector3(_imagePower.localPosition.x, imagePowerY, _imagePower.localPosition.z);
            if (showName)
            {
                _nameGameObject.SetActive(true);
                // The name is lifted above the tip text by one font height per row.
                _nameTransform.SetLocalY(_tipTransform.localPosition.y + (_tipText.fontSize * rows));
                _nameText.text = RoleClassConfig.Get((int)tipData.RoleOccupation).Name;
            }
            else
            {
                _nameGameObject.SetActive(false);
            }
        }

        public void ShowTip(AttributeTipData tipData, bool showName)
        {
            InitTip(tipData, showName);
            StartCoroutine(TweenAlpha());
        }

        private IEnumerator TweenAlpha()
        {
            // The tip stays fully visible for 1.5 seconds, fades over 0.5 seconds and is then
            // deactivated, about 2 seconds in all.
            yield return GameConst.WaitOneAndHalfSeconds;
            for(int i = 0; i < _graphics.Length; i++)
                _graphics[i].CrossFadeAlpha(0, .5f, false);
            yield return GameConst.WaitHalfSeconds;
            _selfGameObject.SetActive(false);
        }
    }
}
