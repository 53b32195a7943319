// Stands in for the project context's prefab (ProjectContext, with ApplicationInstaller): the facts of its objects
// that the host's blank build can't tell.
using Evsalor.View;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Game;

namespace Host
{
	public static class ProjectScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// UI_ScenarioLoader.Start fetches both from its own object.
			.Siblings<UI_ScenarioLoader>(typeof(ScreenFader), typeof(GraphicRaycaster))
			// The loading screen's captain portrait (a talk head) fetches its UI skeleton and its animation from its own
			// object.
			.Siblings<UI_TalkHeadSkeletonAnimation>(typeof(SkeletonGraphic), typeof(HBDAnimation))
			// Sounds and music are looked up by their enum's value, the colours and sprites at the fixed positions
			// their lookups name (up to the highest one).
			.Entries<HBDResourceManager>("SoundNames", SceneFacts.NamesOf<SoundAssetID>())
			.Entries<HBDResourceManager>("MusicClips", SceneFacts.NamesOf<MusicAssetID>())
			.Values<HBDResourceManager>(manager => manager.MeaningfullColors = new Color[15])
			.Entries<HBDResourceManager>("UISprites", SceneFacts.Positions(19))
			.Entries<HBDResourceManager>("SkillActionIcons", SceneFacts.Positions(18))
			.Entries<HBDResourceManager>("CommandPointsIcons", SceneFacts.Positions(5))
			.Entries<HBDResourceManager>("_phaseIcons", SceneFacts.Positions(5))
			.Entries<HBDResourceManager>("_conditionSprites", SceneFacts.Positions(2))
			.Entries<HBDResourceManager>("FloatingTextSprites", SceneFacts.Positions(8))
			.Entries<HBDResourceManager>("CombatSourcePointers", SceneFacts.Positions(2))
			.Entries<HBDResourceManager>("MonsterGuideSprites", SceneFacts.Positions(7))
			// The combat entities' prefabs too: each a combat entity that fetches its collider, renderer, animation and
			// skeleton from its own object.
			.Entries<HBDResourceManager>("CombatEntityPrefabs", SceneFacts.Positions(40), typeof(UI_CombatEntity),
				typeof(SkeletonAnimation), typeof(MeshRenderer), typeof(BoxCollider2D), typeof(HBDAnimation))
			// An entity's hit and death effects: skeletons with their animations on their own objects; a death plays a hit.
			.Field<UI_CombatEntity>("HitEffectPrefab", typeof(HitEffect), typeof(SkeletonAnimation), typeof(HBDAnimation))
			.Field<UI_CombatEntity>("DeadEffectPrefab", typeof(DeadEffect), typeof(SkeletonAnimation), typeof(HBDAnimation))
			.Field<DeadEffect>("HitEffectPrefab", typeof(HitEffect), typeof(SkeletonAnimation), typeof(HBDAnimation))
			// An entity's attack shoots on its Spine file's key; its wound ends before the hit goes on. Its shots are
			// skeletons played by the animation beside them, a scare a symbol that plays its own before it ends.
			.Values<SkeletonAnimation>(skeleton =>
			{
				if (skeleton.GetComponent<UI_CombatEntity>() != null)
				{
					skeleton.skeletonDataAsset = SceneFacts.SpineFile("CombatEntity");
				}
			})
			.Values<HBDAnimation>(animation =>
			{
				if (animation.GetComponent<UI_CombatEntity>() != null)
				{
					animation.Animations = SceneFacts.Animations(AnimationType.Attack, AnimationType.Wound);
				}
				else if (animation.GetComponent<UI_ScareSymbol>() != null)
				{
					animation.Animations = SceneFacts.Animations(AnimationType.ScareAttack);
				}
			})
			// The entities are on the "Entity" layer, where the target detectors look for their colliders. The mankind's
			// ships (the prefabs of ManKindShip, Raft and Boat) sail in and out through their appearance clip; the hydra (24)
			// has a stunned variant, blank art like itself.
			.Values<UI_CombatEntity>(entity =>
			{
				entity.gameObject.layer = LayerMask.NameToLayer("Entity");
				if (entity.name == "0" || entity.name == "21" || entity.name == "30")
				{
					entity.gameObject.AddComponent<CombatMoveAppearanceClip>();
				}
				else if (entity.name == "24")
				{
					entity.StunnedEffect = entity;
				}
			})
			.Field<UI_CombatEntity>("AttackSymbolPrefab", typeof(SkeletonAnimation), typeof(HBDAnimation))
			.Field<UI_CombatEntity>("ScareSymbolPrefab", typeof(UI_ScareSymbol), typeof(SkeletonAnimation), typeof(HBDAnimation));
	}
}
