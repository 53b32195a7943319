// The combat job: a combat that CombatDataFactory builds from a shipped scenario, played by CombatFsm, its
// states and StandardCombatRules, both sides answered the way the AI handlers answer (AIDecision and the rules, dice
// rolled by the FSM's random), steps through its phases in order until one side is gone.
using System;
using System.Collections.Generic;
using System.Linq;
using Evsalor.Fsm.Request;
using UnityEngine;
using Xunit;
using Zenject;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Helper;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects;
using ZalroTia.HereBeDragons.Logic.Combat.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Main.Combat;

/// <summary>
/// Builds a combat from a shipped scenario, then runs a CombatFsm by hand until it has no state
/// left, with every side answered by one handler. Each time the FSM leaves MainCombatState, the
/// test records the combat phase and the next state's type. The recorded list must cycle through
/// Turn and end with EndCombatState, leaving one side beaten and a winner. NewCombatFsm puts the
/// child container on the FSM before initializing or starting it, because CreatePlayers draws both
/// handler and player from that container.
/// </summary>
public class CombatFsmTests
{
	/// <summary>
	/// Caps the stepping loop, so a combat that never reaches a null state stops the loop and fails
	/// Assert.Null instead of hanging the run.
	/// </summary>
	private const int MaxSteps = 200000;

	// A turn's phases, each with the state MainCombatState changes to for it.
	private static readonly (CombatPhaseType, Type)[] Turn =
	{
		(CombatPhaseType.BeginTurn, typeof(BeginTurnCombatState)), (CombatPhaseType.ApplySkillEffects, typeof(MainApplySkillEffectsState)),
		(CombatPhaseType.RollingDice, typeof(RollingDiceCombatState)), (CombatPhaseType.AssignDice, typeof(AssignDiceCombatState)),
		(CombatPhaseType.Upkeep, typeof(UpkeepCombatState)), (CombatPhaseType.Salvo, typeof(MainSalvoCombatState)),
		(CombatPhaseType.ExecuteAction, typeof(MainExecuteActionCombatState)), (CombatPhaseType.EndTurn, typeof(EndTurnCombatState))
	};

	[Theory]
	[InlineData("ID_BeforeCampaign1", "ID_FirstBlood")]
	[InlineData("ID_BeforeCampaign1", "ID_MermaidReef")]
	[InlineData("ID_Campaign2", "ID_HydraLair")]
	public void Combat_StepsThroughItsPhasesInOrder_UntilOneSideIsGone(string campaignId, string scenarioId)
	{
		using (var game = new GameTestHost())
		{
			game.Start();
			CampaignManager campaignManager = game.Host.Resolve<CampaignManager>();
			campaignManager.CampaignBegin(campaignId);
			campaignManager.ScenarioBegin(scenarioId);
			SelfPlayedCombatFsm fsm = NewCombatFsm(game.Host.Container);
			var phases = new List<(CombatPhaseType, Type)>();
			// Only switches out of MainCombatState are kept. A null next state and a switch into
			// InitialSetupCombatState are skipped, and the phase kept is the one CombatData holds
			// at the switch.
			fsm.DidSwitchStateEvent += (previous, next) =>
			{
				if (previous is MainCombatState && next != null && !(next is InitialSetupCombatState))
				{
					phases.Add((fsm.CombatData.CombatPhase, next.GetType()));
				}
			};

			fsm.StartFsm();
			// Each Step runs one FsmLoop pass, and the loop ends once CurrentState becomes null,
			// which the asserts below take as the combat's end.
			for (int step = 0; step < MaxSteps && fsm.CurrentState != null; step++)
			{
				fsm.Step();
			}

			Assert.Null(fsm.CurrentState);
			Assert.Equal((CombatPhaseType.End, typeof(EndCombatState)), phases.Last());
			// Every entry but the last must match Turn cycled by index: entry i is Turn[i % 8], so
			// entry 9 is Turn[1], the second turn's ApplySkillEffects. A skipped or reordered
			// phase shifts every later entry and fails.
			Assert.Equal(Enumerable.Range(0, phases.Count - 1).Select(i => Turn[i % Turn.Length]), phases.Take(phases.Count - 1));
			// Environment kinds are left out, and exactly one remaining side must have no entities
			// left.
			Assert.Equal(1, fsm.CombatData.KindDatas.Count(k => !(k is EnvironmentKindData) && k.CombatEntities.Count == 0));
			Assert.NotEqual(KindID.None, fsm.CombatRules.KindIdWinner(fsm.CombatData));
		}
	}

	// The combat scene's CombatFsm as CombatInstaller binds it, on the combat data and rules that CombatController
	// gives it.
	private static SelfPlayedCombatFsm NewCombatFsm(DiContainer projectContainer)
	{
		// The child container still resolves the project container's bindings, such as the
		// CampaignManager that AIAnswers injects.
		var container = new DiContainer(projectContainer);
		var configuration = new CombatConfiguration();
		// Both factories get the same CombatConfiguration instance.
		container.BindInterfacesAndSelfTo<CombatDataFactory>().AsSingle().WithArguments(configuration);
		container.Bind<CombatRulesFactory>().AsSingle().WithArguments(configuration);
		container.Bind<HBDDiceDataFactory>().AsSingle();
		container.Bind<CombatLogicHelper>().AsSingle();
		container.Bind<HumanPlayerFactory>().AsSingle().WithArguments(EngineLoop.NewPrefab("HumanPlayer").AddComponent<HumanPlayer>());
		container.Bind<AIPlayerFactory>().AsSingle().WithArguments(EngineLoop.NewPrefab("AIPlayer").AddComponent<AIPlayer>());
		var fsm = container.InstantiateComponent<SelfPlayedCombatFsm>(new GameObject("CombatFsm"));
		// The FSM is bound as CombatFsm only after it exists, so components instantiated from this
		// container later get this same instance.
		container.BindInstance<CombatFsm>(fsm);
		container.Bind<AIDecision>().AsSingle();
		fsm.Container = container;
		fsm.Initialize(((CombatDataFactory)container.Resolve(typeof(CombatDataFactory))).Create(),
			((CombatRulesFactory)container.Resolve(typeof(CombatRulesFactory))).Create());
		return fsm;
	}

	// Every side gets a player whose one handler answers as the AI handlers do, without their views.
	private class SelfPlayedCombatFsm : CombatFsm
	{
		public DiContainer Container;

		public void Step()
		{
			FsmLoop();
		}

		protected override List<HBDPlayer> CreatePlayers(GameObject playersFolder)
		{
			// One player per KindData, with its object named by the KindID cast from the kind's
			// index, so index 0 gives (KindID)0.
			return CombatData.KindDatas.Select((kind, i) =>
			{
				GameObject playerObject = new GameObject(((KindID)i).ToString());
				// AIAnswers is already on the object when HBDPlayer is created and initialized
				// from the kind.
				Container.InstantiateComponent<AIAnswers>(playerObject);
				HBDPlayer player = Container.InstantiateComponent<HBDPlayer>(playerObject);
				player.InitializeByKindData(kind);
				return player;
			}).ToList();
		}
	}

	/// <summary>
	/// Accepts every request, fills in the answer right away, then sends the response; a request
	/// type with no case throws.
	/// </summary>
	private class AIAnswers : CombatHandler
	{
		[Inject]
		private AIDecision _aiDecision;

		[Inject]
		private CampaignManager _campaignManager;

		public override bool CanHandleRequest(BaseRequest request)
		{
			return true;
		}

		public override void ProcessRequest()
		{
			switch (Request)
			{
				case RollingDiceRandomImpactRequest impact:
					impact.DiceResults.Add(_fsmDispatcher.Random.Next(1, 7));
					break;
				case RollingDiceRequest roll:
					// The scenario's special dice values fill the first dice in order, and the
					// rest come from the FSM's random. With values [3, 5] and three dice to roll,
					// the results are 3, 5 and then a random die.
					List<int> special = _campaignManager.GetSpecialDiceConfigValues(GetCombatData(), GetCombatRules());
					for (int i = 0; i < roll.CountDiceToRoll; i++)
					{
						roll.DiceResults.Add(special != null && i < special.Count ? special[i] : _fsmDispatcher.Random.Next(1, 7));
					}
					break;
				case ChooseOperationInAssignDiceRequest choose:
					choose.OperationInAssignDiceType = _aiDecision.ChooseOperationInAssignDiceType();
					break;
				case SingleAssignDiceRequest assign:
					// If the rules name a kind for the offering, its dice are chosen; if they give
					// KindID.None, the current kind's are.
					KindID kindId = GetCombatRules().KindIdForAssignDiceForOffering(GetCombatData().CurrentKindID, GetCombatData());
					DiceCoordinate source = null, destination = null;
					// ChooseDiceToAssign fills source and destination through ref, and both are
					// copied onto the request.
					_aiDecision.ChooseDiceToAssign(GetCombatData().KindDataForID(kindId == KindID.None ? GetCombatData().CurrentKindID : kindId), ref source, ref destination);
					assign.Source = source;
					assign.Destination = destination;
					break;
				case SingleAssignSalvoRequest salvo:
					_aiDecision.ChooseSalvoTarget(salvo.InteractionCoordinate);
					break;
				case AssignDamageAnyEffectRequest damage:
					_aiDecision.ChooseAttackTargetForSkill(damage.ActionCoordinate, damage.InteractionCoordinate, damage.Range, damage.Scope);
					break;
				case MedicEffectRequest medic:
					_aiDecision.ChooseMedicTarget(medic.Coordinate, medic.Range, medic.Scope);
					break;
				case ChooseBootyPrizeRequest _:
					// Every booty prize list in the scenario takes its prize at index 0.
					_campaignManager.GetCurrentScenarioData().BootyPrizeList.ForEach(prizes => prizes.ChoosenBootyPrizeIndex = 0);
					break;
				default:
					throw new InvalidOperationException("No answer for " + Request.GetType().Name);
			}
			// Reached after every handled case; the default case throws before it, so no response
			// is sent for an unknown request.
			_fsmDispatcher.SendRequestResponse();
		}
	}
}
