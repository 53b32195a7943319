// Stands in for the scene file scn_combat (the combat): the facts of its objects that the host's blank build of its
// installers can't tell.
using Com.LuisPedroFonseca.ProCamera2D;
using DiceMaster;
using PathologicalGames;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.Cinematics;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.ScenarioConversation;

namespace Host
{
	public static class CombatScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// CombatUpdater fetches the transition from the camera, CinematicsFinalAttack the cinematics; the camera
			// carries the shake too.
			.Siblings<ProCamera2D>(
				typeof(ProCamera2DTransitionsFX), typeof(ProCamera2DCinematics), typeof(ProCamera2DShake))
			// The shake presets are used at the fixed positions 0 to 3.
			.Entries<ProCamera2DShake>("ShakePresets", SceneFacts.Positions(4))
			// UI_CombatBoardView.Awake fetches its grid from its own object.
			.Siblings<UI_CombatBoardView>(typeof(UI_GridBoard))
			// The conversation's talk heads sit at the fixed positions its lookup names; a talk head or portrait (a
			// UI_MateSkeletonAnimation) fetches its UI skeleton and its animation from its own object.
			.Entries<UI_GameplayConversation>("TalkHeadInstances", SceneFacts.Positions(6))
			.Siblings<UI_TalkHeadSkeletonAnimation>(typeof(SkeletonGraphic), typeof(HBDAnimation))
			// DiceRollingManager.Awake fetches both from its own object. The spawner spawns its dice from the scene's
			// "GUI" pool and fetches a die's controller, which fetches the die's dice, rigidbody and textures.
			.Siblings<DiceRollingManager>(typeof(Thrower), typeof(CustomDiceSpawner))
			.Object("GUIPool", typeof(SpawnPool))
			.Field<CustomDiceSpawner>("dicePrefab",
				typeof(Dice), typeof(UI_DiceController), typeof(DiceTextureManager), typeof(Rigidbody))
			// RevealTextEffect.Awake fetches the text it reveals from its own object.
			.Siblings<RevealTextEffect>(typeof(TextMeshProUGUI))
			// CloudsManager spawns clouds inside its own box collider; a cloud is a skeleton whose renderer it sorts.
			.Siblings<CloudsManager>(typeof(BoxCollider2D))
			.Field<CloudsManager>("CloudPrefab", typeof(SkeletonAnimation), typeof(MeshRenderer))
			// The dice views' animators slide in and out and report when done.
			.Field<UI_DiceManagersView>("RendererAnimator", typeof(UI_PopUpShowHideAnimationView))
			.Field<UI_DiceManagersView>("CommandPointsFullViewAnimator", typeof(UI_PopUpShowHideAnimationView))
			.Field<UI_DiceManagersView>("ShowHideFullCpViewAnimator", typeof(UI_PopUpShowHideAnimationView))
			.Field<UI_DiceManagersView>("DiceModificatorsViewAnimator", typeof(UI_PopUpShowHideAnimationView))
			// The pending pool and the chest pool fetch their animators from their renderers, and the layouts of their
			// slots' parents, as the activation slots do: a row, a grid for the chest's.
			.Field<UI_PendingDicePool>("_renderer", typeof(UI_PopUpShowHideAnimationView))
			.Field<UI_PendingDicePool>("tSlotsParent", typeof(HorizontalLayoutGroup))
			.Field<UI_DiceActivationSlotsManager>("tSlotsParent", typeof(HorizontalLayoutGroup))
			.Field<UI_DicePoolIndependentContainer>("Renderer", typeof(UI_PopUpShowHideAnimationView))
			.Field<UI_DicePoolIndependentContainer>("tSlotsParent", typeof(GridLayoutGroup))
			// A dice slot colours the image on its own object.
			.Siblings<UI_DiceSlot>(typeof(Image))
			// The command points view fetches the renderer of each target it makes from the target prefab.
			.Field<CombatInstaller>("UICommandPointsTarget", typeof(UI_CommandPointsRenderer))
			// The undo button fetches its animator's events from the animator's object.
			.Field<UI_UndoButton>("_animator", typeof(Animator), typeof(AnimationEventsReceiver));
	}
}
