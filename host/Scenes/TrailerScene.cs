// Stands in for the scene file scn_trailer (the trailer): the facts of its objects that the host's blank build of its
// installers can't tell.
using System.Linq;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Entity;
using ZalroTia.HereBeDragons.View.Trailer;

namespace Host
{
	public static class TrailerScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// The flagship starts in the Americas: entering its trigger, it moors and then sails its route.
			.Siblings<ColumbusShip>(typeof(BoxCollider2D))
			.Object("AmericasTrigger", typeof(AmericasTrigger), typeof(BoxCollider2D))
			// Its morale effects play the skeleton beside them.
			.Siblings<MoraleAnimation>(typeof(SkeletonAnimation))
			// The battles' combat entities fetch their skeleton and animation from their own objects. Each shoots on its
			// attack's key (its Spine file's); a ship fires its four cannons on four attack tracks and mixes its idle, aim
			// and move animations, so it has one of each. Shots and hits come from the scene's "GUI" pool.
			.Siblings<UI_CombatEntity>(typeof(SkeletonAnimation), typeof(HBDAnimation))
			.Values<SkeletonAnimation>(skeleton =>
			{
				if (skeleton.GetComponent<UI_CombatEntity>() != null)
				{
					skeleton.skeletonDataAsset = SceneFacts.SpineFile("TrailerCombatEntity");
				}
			})
			.Values<HBDAnimation>(animation => animation.Animations = Animations(animation))
			.Object("GUIPool", typeof(SpawnPool))
			.Field<UI_CombatEntity>("HitEffectPrefab", typeof(HitEffect), typeof(HBDAnimation))
			// The cherub flies over the battles to where it blows in the trailer's title: the trigger at its flight's end.
			.Field<BattleCameraTarget>("Cherub", typeof(SkeletonAnimation), typeof(BoxCollider2D))
			.Object("CherubTrigger", typeof(CherubTrigger), typeof(BoxCollider2D))
			.Values<CherubTrigger>(trigger => trigger.transform.position = new Vector3(26.68f, 11f, 0f));

		private static AnimationDescriptionData[] Animations(HBDAnimation animation)
		{
			if (animation.GetComponent<UI_Ship>() != null)
			{
				return SceneFacts.Animations(AnimationType.Idle, AnimationType.AimBegin, AnimationType.AimEnd, AnimationType.MoveBegin)
					.Concat(Enumerable.Range(0, 4).Select(track => new AnimationDescriptionData { Type = AnimationType.Attack, Name = "Attack", TrackID = track }))
					.ToArray();
			}
			if (animation.GetComponent<UI_CombatEntity>() != null)
			{
				return SceneFacts.Animations(AnimationType.Attack);
			}
			return new AnimationDescriptionData[0];
		}
	}
}
