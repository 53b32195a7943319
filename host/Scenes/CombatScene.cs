// Stands in for the scene file scn_combat (the combat): the facts of its objects that the host's blank build of its
// installers can't tell.
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DiceMaster;
using PathologicalGames;
using Spine.Unity;
using TMPro;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger;
using ZalroTia.HereBeDragons.View.Combat.Initiative;
using ZalroTia.HereBeDragons.View.Combat.UI;
using ZalroTia.HereBeDragons.View.EntityView;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.Cinematics;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;

namespace Host
{
	public static class CombatScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// The players' prefabs carry their request handlers (BasePlayer.Initialize takes those on its object).
			.Field<CombatInstaller>("HumanPlayerPrefab", typeof(HumanPlayer),
				typeof(HumanMankindRollingDiceHandler), typeof(HumanMankindSingleAssignDiceHandler),
				typeof(HumanMankindChooseDiceToRerollByCommandPointsHandler), typeof(HumanMankindRollingDiceByCommandPointsHandler),
				typeof(HumanMankindRevalueDiceByCommandPointsHandler), typeof(HumanMankindHealByCommandPointsHandler),
				typeof(HumanMankindExecuteActionByCommandPointsHandler), typeof(HumanMankindSingleAssignSalvoHandler),
				typeof(HumanMankindAssignDamageAnyEffectHandler), typeof(HumanMankindMedicEffectHandler),
				typeof(HumanMankindEndBootyStateHandler), typeof(HumanMankindHealByBootyStateHandler),
				typeof(HumanMankindAddDiceToChestHandler))
			.Field<CombatInstaller>("AIPlayerPrefab", typeof(AIPlayer),
				typeof(AIMonsterKindRollingDiceHandler), typeof(AIMonsterKindSingleAssignDiceHandler),
				typeof(AIMonsterKindSingleAssignSalvoHandler), typeof(AIMonsterKindAssignDamageAnyEffectHandler),
				typeof(AIMonsterKindMedicEffectHandler), typeof(AIMonsterKindRollingDiceRandomImpactHandler))
			// The minion player answers the command points' collection only.
			.Field<CombatInstaller>("CombatMinionHumanPlayerPrefab", typeof(CombatMinionHumanPlayer),
				typeof(HumanMankindCollectCommandPointsHandler))
			// CombatUpdater fetches the transition from the camera, CinematicsFinalAttack the cinematics; the camera
			// carries the shake too.
			.Siblings<ProCamera2D>(
				typeof(ProCamera2DTransitionsFX), typeof(ProCamera2DCinematics), typeof(ProCamera2DShake))
			// The camera frames the whole board (20 by 20 cells of one unit, from the origin rightwards and downwards).
			.Values<ProCamera2D>(camera =>
			{
				camera.transform.position = new Vector3(10f, -10f, camera.transform.position.z);
				camera.GameCamera.orthographicSize = 10f;
			})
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
			// The plunger's cherub: a UI skeleton whose attack (its Spine file's keys) the plunger shoots on, played by the
			// animation beside it.
			.Values<UI_DicePlungerRenderer>(renderer =>
			{
				GameObject cherub = SceneFacts.Child(renderer, "Cherub");
				SkeletonGraphic skeleton = cherub.AddComponent<SkeletonGraphic>();
				skeleton.skeletonDataAsset = SceneFacts.SpineFile("Cherub");
				HBDAnimation animation = cherub.AddComponent<HBDAnimation>();
				animation.Animations = SceneFacts.Animations(AnimationType.Attack);
				SceneFacts.Set(renderer, "_skeletonAnimation", skeleton);
				SceneFacts.Set(renderer, "_hbdAnimation", animation);
			})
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
			// Each pool tells the slot type of its dice.
			.Values<UI_FreeDicePool>(pool => pool.DiceSlotType = DiceSlotType.FreeDicePool)
			.Values<UI_PendingDicePool>(pool => pool.DiceSlotType = DiceSlotType.PendingDicePool)
			.Values<UI_ChestDicePool>(pool => pool.DiceSlotType = DiceSlotType.ChestPool)
			// An action's effect icons are images made from its icon prefab, its effect rows (standard or special) from
			// its rows' prefabs.
			.Field<ActionView>("_effectIconPrefab", typeof(Image))
			.Field<ActionView>("_conditionDescriptionPrefab", typeof(UI_EffectDescription))
			.Field<ActionView>("_specialEffectPrefab", typeof(UI_SpecialEffectDescription))
			// The skill tooltip previews each dice slot's label with a text made from its preview prefab.
			.Field<UI_SkillTooltip>("_diceSlotPreviewPrefab", typeof(TextContainer))
			// An entity's stats panel finds its health and effects row among its own; the extended prefab is the
			// extended panel, its attack and defence dice side by side.
			.Siblings<UI_CombatEntityStats>(typeof(UI_CombatEntityStickedStats))
			.Field<CombatInstaller>("UICombatEntityExtendedStatsPrefab", typeof(UI_CombatEntityExtendedStats))
			.Field<UI_CombatEntityExtendedStats>("ExtendedStatsContainer", typeof(HorizontalLayoutGroup))
			// A die paints its faces' numbers (one digit image a digit) and icons over its background: blank art.
			.Entries<DiceTextureManager>("_numberIcons", SceneFacts.Positions(10))
			.Values<DiceTextureManager>(dice =>
			{
				dice.BackgroundTexture = new Texture2D();
				dice.DefenceIconTexture = new Texture2D();
				dice.HPIconTexture = new Texture2D();
				dice.AttackIconTexture = new Texture2D();
			})
			// An action card spaces its slots through the row on its slots manager's own object.
			.Field<UI_CombatActionView>("DiceActivationSlotsManager", typeof(UI_DiceActivationSlotsManager), typeof(HorizontalLayoutGroup))
			// The extended stats' dice panels, one a prefab for 0 to 3 extended dice, hold that many slots managers.
			.Values<UI_CombatEntityExtendedDiceStats>(stats => SceneFacts.Set(stats, "_diceActivationSlotsManager",
				Enumerable.Range(0, stats.name[DiceStatsPrefabDigit] - '0').Select(i => SlotsManager(stats, i)).ToList()))
			// A burnt die's explosion is a UI skeleton played by the animation beside it.
			.Siblings<UI_DiceBurn>(typeof(SkeletonGraphic), typeof(HBDAnimation))
			// The floating numbers over the entities are made from their prefab; splashes are skeletons played by the
			// animation beside them.
			.Field<UI_CombatManager>("DamagesInfoTextPrefab", typeof(UI_FloatingText))
			.Field<UI_CombatManager>("SplashPrefab", typeof(HBDAnimation), typeof(SkeletonAnimation))
			// A dice slot colours the image on its own object.
			.Siblings<UI_DiceSlot>(typeof(Image))
			// A die's command points slot is hidden till a drag of an ability that fits the die shows it.
			.Values<UI_DiceCommandPointSlot>(slot => SceneFacts.HiddenChild(slot, "Renderer"))
			// The command points view fetches the renderer of each target it makes from the target prefab.
			.Field<CombatInstaller>("UICommandPointsTarget", typeof(UI_CommandPointsRenderer))
			// The undo button fetches its animator's events from the animator's object.
			.Field<UI_UndoButton>("_animator", typeof(Animator), typeof(AnimationEventsReceiver))
			// The undo buttons (the combat's and each target information's) are on the "Undo" layer, where the target
			// detectors look for a button under the mouse; their sizes unknown, they carry no 2D collider to be found.
			.Values<UI_UndoButton>(undo => undo.gameObject.layer = LayerMask.NameToLayer("Undo"))
			.Values<GenericButton>(button =>
			{
				if (button.name == "_undoButton")
				{
					button.gameObject.layer = LayerMask.NameToLayer("Undo");
				}
			})
			// The scene's one animator, the undo button's: its controller (placeholder art) has the show and hide clips,
			// each only telling the receiver its end.
			.Values<Animator>(animator => animator.runtimeAnimatorController = UndoButtonClips())
			// The initiative's pop-up bounces its background with the side's icon, the background's first child.
			.Values<UI_InitiativeInfo>(info =>
			{
				GameObject background = SceneFacts.Child(info, "Background");
				SceneFacts.Set(info, "_backgroundContainer", background);
				SceneFacts.Set(info, "_sideIcon", SceneFacts.Child(background.transform, "Icon").AddComponent<Image>());
			})
			// The target detectors' cursors: blank art. The attack detector's road to its target is a line renderer.
			.Values<UI_BasicTargetDetector>(detector => Cursors(detector))
			.Values<UI_AttackTargetDetector>(detector => Cursors(detector))
			.Field<UI_AttackTargetDetector>("RoadPrefab", typeof(SineRoad), typeof(LineRenderer))
			// Command points are spawned as collectibles (a prop with its collider) that a click on their layer picks up.
			.Entries<CommandPointsPropsSpawner>("PropsPrefabs", SceneFacts.Positions(1),
				typeof(CommandPointsCollectible), typeof(BoxCollider2D), typeof(MeshRenderer))
			.Values<CommandPointsSpawnManager>(manager => SceneFacts.Set(manager, "_mask", (LayerMask)1))
			// Command points that no kill places are spawned in the spawn range, a child of the spawner at the
			// board's middle, which the camera frames.
			.Values<CommandPointsPropsSpawner>(spawner => spawner.transform.position = new Vector3(10f, -10f, 0f))
			// The intro screen is hidden till the intro plays.
			.Values<CombatIntroScreen>(intro => SceneFacts.HiddenChild(intro, "Renderer"))
			// The menu button opens the pause menu, whose quit goes back to the map (the game scene).
			.Object("MenuButton", typeof(UI_OpenMenuPopup))
			.Values<GameMenuPopup>(menu => SceneFacts.Set(menu, "_quitScene", SceneName.Game));

		private static void Cursors(UI_BasicTargetDetector detector)
		{
			detector.CursorTexture = new Texture2D();
			detector.CursorOnTargetTexture = new Texture2D();
		}

		private static RuntimeAnimatorController UndoButtonClips()
		{
			var controller = new RuntimeAnimatorController();
			foreach ((string trigger, string clip) in new[] { ("appear", "button-show"), ("hide", "button-hide") })
			{
				controller.TriggerClips[trigger] = new AnimationClip { name = clip, length = 0.3f,
					events = new[] { new AnimationEvent { time = 0.3f, functionName = "AnimationEnd", stringParameter = clip } } };
			}
			return controller;
		}

		// Where a dice panel prefab's name ("CombatEntityStats2SlotsPrefab") tells its count of extended dice.
		private const int DiceStatsPrefabDigit = 17;

		// A slots manager of a dice panel, as the panel prefab holds it: its background, its slots' row and the
		// separator of OR requirements.
		private static UI_DiceActivationSlotsManager SlotsManager(Component panel, int index)
		{
			var manager = SceneFacts.Child(panel, "SlotsManager" + index).AddComponent<UI_DiceActivationSlotsManager>();
			manager.BackgroundImage = SceneFacts.Child(manager, "Background").AddComponent<Image>();
			manager.tSlotsParent = SceneFacts.Child(manager, "Slots").AddComponent<HorizontalLayoutGroup>().transform;
			manager.OrRequirementsEvaulationSeparator = SceneFacts.Child(manager, "OrSeparator");
			return manager;
		}
	}
}
