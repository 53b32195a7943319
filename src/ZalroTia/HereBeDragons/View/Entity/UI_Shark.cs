/*
 * After the base setup, sets the blend from the wound and attack animations back to idle to zero
 * seconds, so the skeleton snaps straight to idle. It uses the first description found for each
 * type, so FindAnimationDesc must return at least one entry per type.
 */
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Combat;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Entity
{
	public class UI_Shark : UI_CombatEntity
	{

		public override void Initialize(HBDAudioManager hbdAudioManager)
		{
			base.Initialize(hbdAudioManager);

			string wound = string.Empty;
			string attack = string.Empty;
			string idle = string.Empty;

			var animDesc = _hbdAnimation.FindAnimationDesc(AnimationType.Wound);
			wound = animDesc[0].Name;
			animDesc = _hbdAnimation.FindAnimationDesc(AnimationType.Attack);
			attack = animDesc[0].Name;
			animDesc = _hbdAnimation.FindAnimationDesc(AnimationType.Idle);
			idle = animDesc[0].Name;

			_skeletonAnimation.AnimationState.Data.SetMix(wound, idle, 0.0f);
			_skeletonAnimation.AnimationState.Data.SetMix(attack, idle, 0.0f);
		}
	}
}
