/*
 * Plays the ScareAttack animation on its own skeleton and, when it ends, passes itself to a
 * callback supplied by the caller. Awake caches both animation components from the same
 * GameObject, so PlayScareAnimation depends on Awake having run. Each call replaces the stored
 * callback.
 */
using System;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using Spine.Unity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_ScareSymbol : MonoBehaviour
	{
		private HBDAnimation _hbdAnimation;
		private SkeletonAnimation _skeletonAnimation;
		private Action<UI_ScareSymbol> _onScareAnimationCompleted;

		void Awake()
		{
			_hbdAnimation = GetComponent<HBDAnimation>();
			_skeletonAnimation = GetComponent<SkeletonAnimation>();
		}

		public void PlayScareAnimation(Action<UI_ScareSymbol> OnScareAnimationCompleted)
		{
			_onScareAnimationCompleted = OnScareAnimationCompleted;

			_hbdAnimation.PlayAnimation(
				AnimationType.ScareAttack,
				_skeletonAnimation,
				OnAnimationCompleted);
		}

		void OnAnimationCompleted(int animationId)
		{
			if (_onScareAnimationCompleted != null)
			{
				_onScareAnimationCompleted(this);
			}
		}
	}
}
