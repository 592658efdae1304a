/*
 * Drives one card in the card-flipping activity: it shows either the remaining free draws or the
 * token cost, holds a pooled reward icon, and plays flip animations and a particle effect. Init
 * must run before Reset so the free total is known for the free-draw label. The click handlers
 * Flop and DisFlop pass control back to the shown UIActivityFlopCardForm, which decides what
 * happens to the cards.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Audio;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Customs;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


namespace Assets.Scripts.UI.PopUp.Activity
{
	/// <summary>
	/// 翻牌脚本
	/// </summary>
	public class FlopCard : CacheTransformMonoBehaviour
    {
		[SerializeField]
		AsynchronousImage _tokenIcon;
		[SerializeField]
		Text _tokenAmountText;
		[SerializeField]
		Text _freeText;
		[SerializeField]
		Transform _itemIconParent;
		[SerializeField]
		GameObject _particleGo;



		/// <summary>
		/// Taken from the pool on the first ResetRewardItem and kept until RecycleItemIcon returns
		/// it; null means no icon is held.
		/// </summary>
		DisplayRewardItemIcon _rewardItemIcon = null;
		int _cardInex;
		int _freeTotalCount;//总共免费抽奖次数;

		Animator _animator;
		

		protected override void Awake()
		{
			base.Awake();

            _animator = GetComponent<Animator>();
			// The particle object starts hidden so it only appears once PlayParticle is called.
			_particleGo.SetActive(false);
		}

		public void Init(int cardIndex,int freeTotal)
		{
			_cardInex = cardIndex;
			_freeTotalCount = freeTotal;
		}


		/// <summary>
		/// When freeTimes is above zero the free-draw label replaces the token display; otherwise
		/// the token item is shown, so callers must supply tokenItem in that case.
		/// </summary>
		public	void Reset(int freeTimes,BaseItem tokenItem = null)
		{
			if (freeTimes > 0)
			{
				_freeText.gameObject.SetActive(true);
				_tokenIcon.gameObject.SetActive(false);

				_freeText.text = string.Format(GameConst.StringBracketNumber, freeTimes, _freeTotalCount);
			}
			else
			{
				ResetToken(tokenItem);
			}

		}

		public void ResetToken(BaseItem tokenItem)
		{
			_freeText.gameObject.SetActive(false);
			_tokenIcon.gameObject.SetActive(true);
			_tokenIcon.SetImage(tokenItem.ItemIconId, 0);
			_tokenAmountText.text = tokenItem.GetAmountText();
		}


		public void ResetRewardItem(BaseItem item)
		{
			if (_rewardItemIcon == null)
			{
				// Only the first call takes an icon from the pool under _itemIconParent; later
				// calls re-Init the same icon with the new item.
				_rewardItemIcon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_itemIconParent);
				// Zeroing the local rotation keeps the icon unrotated relative to the card.
				_rewardItemIcon.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
			}

			_rewardItemIcon.Init(item,true);
		}

		public void RecycleItemIcon()
		{
			if (_rewardItemIcon != null)
			{
				MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_rewardItemIcon);
				_rewardItemIcon.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
				// Clearing the field makes the next ResetRewardItem take a fresh icon from the
				// pool rather than reuse the one just returned.
				_rewardItemIcon = null;
			}
		}



		public void FlopOver()
		{
			_animator.Play("FlopOver");
		}

		public void PlayParticle()
		{
			// Switching off then on re-enables the object, so its effect restarts even if it was
			// already active.
			_particleGo.SetActive(false);
			_particleGo.SetActive(true);
		}


		IEnumerator FlopOverCard()
		{
			yield return null;
			float rotate = CacheTransform.localEulerAngles.y;
			float time = Time.deltaTime * 100f;
			while (rotate < 180)
			{
				rotate += time;
				CacheTransform.SetLocalRotateY(rotate);
				yield return null;
			}
			CacheTransform.SetLocalRotateY(180);
		}

		public void FlopBack()
		{
			_animator.Play("FlopBack");
			StartCoroutine(FlopBackCard());
		}

		IEnumerator FlopBackCard()
		{
			yield return null;
			float rotate = CacheTransform.localEulerAngles.y;
			// The step is fixed from the deltaTime of the frame after the start: with deltaTime
			// 0.02 it adds 2 degrees per frame, so from 0 it reaches 360 after 180 frames and is
			// then snapped to 0, the same facing as a full turn.
			float time = Time.deltaTime * 100f;
			while (rotate < 180 + 180)
			{
				rotate += time;
				CacheTransform.SetLocalRotateY(rotate);
				yield return null;
			}
			CacheTransform.SetLocalRotateY(0);
		}

		public void Flop()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
			UIActivityFlopCardForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityFlopCardForm) as UIActivityFlopCardForm;
			// If the form is not currently shown, the lookup or cast yields nothing and the click
			// only plays its sound.
			if (form)
			{
				form.FlopCard(_cardInex);
			}

		}

		public void DisFlop()
		{
			MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
			UIActivityFlopCardForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIActivityFlopCardForm) as UIActivityFlopCardForm;
			if (form)
			{
				form.FlopBackCard();
			}
		}


	}

}
