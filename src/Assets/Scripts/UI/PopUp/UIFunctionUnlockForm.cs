/*
 * Popup announcing an unlocked function from a SysOpenLvConfig passed at show time. It shows the
 * config's description and an icon picked by index from _functionSprites. Close plays an
 * UnlockEffect that moves the icon toward the matching menu button or a fixed point, and the form
 * closes when that effect reports completion. Confirm instead closes at once and opens the form
 * tied to the config's Id. Icon position and scale are reset on every show because the effect
 * moves them.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Intensity;
using Assets.Scripts.UI.RedDotTip;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp
{
	public class UIFunctionUnlockForm : BaseForm
	{
		[SerializeField][Space(10)]private Image _contentImage;
		[SerializeField]private Text _contenText;
        [SerializeField]private Sprite[] _functionSprites;

        [SerializeField] private GameObject BgPanel;

		private SysOpenLvConfig _sysOpenLvConfig;

		/// <summary>
		/// Fallback destination for the icon, in this form's local space, used when the target
		/// button is not flexed out.
		/// </summary>
		private Vector3 _targetPos=new Vector3(300, 480, 0);
		private UnlockEffect _effect;
        /// <summary>
        /// Icon's layout position, captured in Init so each show can undo the effect's movement.
        /// </summary>
        private Vector3 _originPos;
		private Camera _uiCamera;
		public override void Init()
		{
			base.Init();
            _originPos = _contentImage.transform.localPosition;
			_effect = _contentImage.GetComponent<UnlockEffect>();
			// The completion handler closes the form, so the animated Close path ends without
			// calling CloseForm itself.
			_effect.OnCompelete += CloseForm;
			// UI canvas camera, used to map the menu button's world position into this form's
			// rectangle.
			_uiCamera=MonoBehaviourSingleton<UIManager>.Instance.GetComponent<Canvas>().worldCamera;
		}

		public override void OnFormShow(params object[] param)
		{
			// param[0] must be a SysOpenLvConfig. If it is not, base.OnFormShow is never called
			// and nothing is set up.
			_sysOpenLvConfig = param[0] as SysOpenLvConfig;
		    if (_sysOpenLvConfig != null)
		    {
		        base.OnFormShow(param);
                _contenText.text = _sysOpenLvConfig.Desc;
                // An Icon index outside the sprite array hides the image by making it transparent
                // rather than failing.
                if (_sysOpenLvConfig.Icon < _functionSprites.Length)
                {
                    _contentImage.color = Color.white;
                    _contentImage.sprite = _functionSprites[_sysOpenLvConfig.Icon];
                }
		        else
		        {
                    _contentImage.color = Color.clear;
		        }
		        _contentImage.transform.localPosition = _originPos;
                _contentImage.transform.localScale = GameConst.Vector3One;
		        if (BgPanel != null)
		        {
		            BgPanel.SetActive(true);
		        }
            }
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
			        // The move animation runs only when all three hold: the config's CtrlType is
			        // above 0, the effect exists, and UnlockChecker has a registered image for
			        // that type. Any other case closes immediately.
			        if (_sysOpenLvConfig.CtrlType > 0
			            && _effect
			            && UnlockChecker.UnLockImagesPos.ContainsKey((UnlockCheckType) _sysOpenLvConfig.CtrlType))
			        {
			            if (BgPanel != null)
			            {
			                // The background is hidden so only the icon is seen moving.
			                BgPanel.SetActive(false);
			            }
			            // When the button for this type is flexed out, its world position is
			            // mapped to screen space through the UI camera, then into this form's
			            // local space, and that point becomes the move target.
			            if (MonoBehaviourSingleton<ButtonFlexControl>.Instance.BtnIsFlexOut((UnlockCheckType)_sysOpenLvConfig.CtrlType))
			            {
			                Vector2 moveEndPos;
			                Vector3 menuButtonScreenPos = _uiCamera.WorldToScreenPoint(UnlockChecker.UnLockImagesPos[(UnlockCheckType) _sysOpenLvConfig.CtrlType].transform.position);
			                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform,
			                    menuButtonScreenPos, _uiCamera, out moveEndPos)){
			                    _effect.StartMove(moveEndPos);
			                }
			                else
			                {
			                    // If the screen point cannot be mapped into the form's rectangle,
			                    // the form closes without animation.
			                    CloseForm();
			                }
			            }
			            else
			            {
			                _effect.StartMove(_targetPos);
			            }
			        }
			        else
			        {
                        CloseForm();   
			        }
					break;
				case "Confirm":
				    CloseForm();// 先关闭开启提示界面，再弹出界面，避免遮挡
			        if (_sysOpenLvConfig != null)
			        {
			            // Dispatch uses the config's Id cast to UnlockCheckType, while the Close
			            // path uses CtrlType. An Id with no case here only closes the popup.
			            switch ((UnlockCheckType) _sysOpenLvConfig.Id)
			            {
			                // Both intensity unlocks open the same form, passing the tab to
			                // select.
			                case UnlockCheckType.IntensityStar:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIIntensityForm,
			                        IntensityTabs.Star);
			                    break;
			                case UnlockCheckType.IntensityStone:
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIIntensityForm,
			                        IntensityTabs.Stone);
			                    break;
			                case UnlockCheckType.Wing:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIWingForm);
			                    break;
			                case UnlockCheckType.Skill:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UISkillForm);
			                    break;
			                case UnlockCheckType.Rift:
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftEnterForm);
			                    break;
			                case UnlockCheckType.RandomPK:
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPvPForm);
			                    break;
			                case UnlockCheckType.Arena:
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIArenaForm);
			                    break;
			                case UnlockCheckType.Title:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPlayerTitleForm);
			                    break;
			                case UnlockCheckType.ServerArena:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIServerArenaForm);
			                    break;
			                case UnlockCheckType.InfinityTower:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITowerForm);
			                    break;
			                case UnlockCheckType.Treasure:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITrumpForm);
			                    break;
			                case UnlockCheckType.Pet:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPetForm);
			                    break;
			                case UnlockCheckType.Guild:
			                    // Guild goes through UIGotoManager with a GoToPage target instead
			                    // of a UIFormId.
			                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildMap);
			                    break;
			                case UnlockCheckType.Rank:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRankHeadForm);
			                    break;
			                case UnlockCheckType.Transport:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UITransportForm);
			                    break;
			                case UnlockCheckType.Reborn:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIReBornForm);
			                    break;
			                case UnlockCheckType.RedPacket:
			                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketForm);
			                    break;
			            }
			        }
			        break;
			}
		}
	}
}
