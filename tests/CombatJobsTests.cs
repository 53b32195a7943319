// The combat's jobs as a player meets them: from a combat scenario handed over by the board, the host runs
// the combat scene; the player rolls, drags dice, clicks and aims through the views, the AI side plays by itself.
using System;
using System.Collections.Generic;
using System.Linq;
using Evsalor.Fsm.Request;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.CommandPoints;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger;
using ZalroTia.HereBeDragons.View.Combat.UI;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;

public class CombatJobsTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void Setup_TheScenarioSidesStandAtTheirBoardPlaces_WithTheirPlayers_Captain_Mates_AndTheBootyWonBefore()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		Assert.True(player.RunUntil(() => player.HumanRequest is RollingDiceRequest));

		CombatData data = player.Fsm.CombatData;
		UI_CombatBoardView board = player.Find<UI_CombatBoardView>();
		UI_GridBoard grid = board.GetComponent<UI_GridBoard>();
		// The scenario's sides: the mankind's ships, two mermaids, the maelstrom; each at its board place.
		Assert.Equal(new[] { "ID_Caravel,6,9", "ID_Longboat,6,15", "ID_Mermaid,14,6", "ID_Mermaid,14,10", "ID_Maelstrom,11,14" },
			data.KindDatas.SelectMany(kind => kind.CombatEntities).Select(entity =>
				{
					Vector3 position = board.CombatEntityView(entity.ID).transform.position;
					int column = Enumerable.Range(0, 20).First(c => Enumerable.Range(0, 20).Any(r => grid.FromLogicToView(c, r, false) == position));
					int row = Enumerable.Range(0, 20).First(r => grid.FromLogicToView(column, r, false) == position);
					return entity.RawId + "," + column + "," + row;
				}));
		// The human plays the mankind with its handlers, the AI the monsters and the environment.
		Assert.Equal(new[] { "HumanPlayer", "AIPlayer", "AIPlayer" }, player.Fsm.Players.Select(p => p.GetType().Name));
		Assert.NotNull(player.Fsm.Players[0].GetComponent<ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind.HumanMankindSingleAssignDiceHandler>());
		// The captain of the scenario leads a mate for each of the mankind's actions.
		MankindData mankind = (MankindData)data.KindDatas[0];
		Assert.Same(_game.Host.Resolve<CampaignManager>().GetCurrentScenarioData().CaptainData, mankind.CaptainData);
		Assert.Same(mankind.CaptainData, CombatPlayer.Field<global::Data.Player.CaptainData>(player.Find<UI_CharacterPanel>(), "_captainData"));
		Assert.Equal(5, mankind.MateDatas.Count);
		// The first blood's booty (its first prize: attack +1) arms the caravel: attack 3 + 1 shown once the dice are out.
		player.Roll();
		Assert.True(player.RunUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest));
		Assert.Equal("4", AttackShown(player, mankind.CombatEntities[0].ID));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Theory]
	[InlineData("ID_BeforeCampaign1", "ID_FirstBlood", false)]
	[InlineData("ID_Campaign2", "ID_LastStand", true)]
	public void Rolling_TheCherubThrowsWhenThePlungerIsLetGo_OrByItselfOnceUnlocked_OnTheFacesTheScenarioFixes(string campaignId, string scenarioId, bool isAuto)
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start(campaignId, scenarioId);
		UI_DicePlungerButton plunger = player.Find<UI_DicePlunger>().Renderer.Button;
		Assert.True(player.WaitUntil(() => player.HumanRequest is RollingDiceRequest));

		// Unlocked (the second campaign's last stand), the cherub throws at once; else it waits for the player's hand.
		player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest, 600);
		Assert.Equal(isAuto, player.HumanRequest is ChooseOperationInAssignDiceRequest);
		if (!isAuto)
		{
			player.Roll();
		}

		Assert.True(player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest));
		// The pool shows the dice rolled: the first blood's dice config makes its first turn's two dice a 3 and a 5.
		List<int> faces = player.FreeDice().Select(die => die.DiceValue).OrderBy(value => value).ToList();
		Assert.Equal(player.Fsm.CombatData.FreeDicePoolData.Select(die => die.Value).OrderBy(value => value), faces);
		if (!isAuto)
		{
			Assert.Equal(new[] { 3, 5 }, faces);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void Assigning_DiceGoWhereTheirValueFits_OnActionsAndStats_TheUndoTakesOneBack_TheEndClosesThePhase()
	{
		CombatPlayer player = new CombatPlayer(_game);
		Assert.True(player.StartAndRoll("ID_BeforeCampaign1", "ID_FirstBlood"));
		CombatEntityData caravel = player.Fsm.CombatData.KindDatas[0].CombatEntities[0];
		UI_DiceController three = player.FreeDice().Single(die => die.DiceValue == 3);
		UI_DiceController five = player.FreeDice().Single(die => die.DiceValue == 5);
		UI_DiceSlot broadside = player.ActionSlot(caravel, 0, 0);
		UI_DiceSlot surgeon = player.ActionSlot(caravel, 1, 0);

		// The ship's surgeon takes a 1, a 2 or a 6: the 3 goes back to the pool.
		player.DragAndDrop(three, surgeon);
		Assert.Equal(2, player.Fsm.CombatData.FreeDicePoolData.Count(die => die != null));
		Assert.Null(surgeon.GetDiceController());

		// The broadside takes any die; a ship takes one die a turn.
		player.DragAndDrop(three, broadside);
		Assert.Equal(3, caravel.Actions[0].Activities[0].Activator.DiceAssigned[0].Value);
		Assert.Equal(3, broadside.GetDiceController().DiceValue);
		Assert.Equal(new[] { 5 }, player.FreeDice().Select(die => die.DiceValue));

		// The undo takes it back to the pool.
		GameTestHost.Click(player.Find<UI_UndoButton>());
		Assert.True(player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest && player.FreeDice().Count == 2));
		caravel = player.Fsm.CombatData.KindDatas[0].CombatEntities[0];
		Assert.Null(caravel.Actions[0].Activities[0].Activator.DiceAssigned[0]);

		// The caravel's attack takes a 5 or more.
		player.DragAndDrop(player.FreeDice().Single(die => die.DiceValue == 5), player.AttackSlot(caravel, 0));
		Assert.Equal(5, caravel.ExtendedAttacks[0].DiceAssigned[0].Value);
		Assert.Equal(5, player.AttackSlot(caravel, 0).GetDiceController().DiceValue);

		// Ending the assignment moves the turn on.
		player.EndAssign();
		Assert.True(player.WaitUntil(() => player.Fsm.CombatData.CombatPhase != CombatPhaseType.AssignDice));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void Salvo_ThePlayerAimsAtTheShark_AndFires_ItsAttackAgainstTheDefenceHurtsTheShark_AsTheNumberOverItShows()
	{
		CombatPlayer player = new CombatPlayer(_game);
		Assert.True(player.StartAndRoll("ID_BeforeCampaign1", "ID_FirstBlood"));
		CombatEntityData caravel = player.Fsm.CombatData.KindDatas[0].CombatEntities[0];
		CombatEntityData shark = player.Fsm.CombatData.KindDatas[1].CombatEntities[0];
		player.DragAndDrop(player.FreeDice().Single(die => die.DiceValue == 5), player.AttackSlot(caravel, 0));
		player.EndAssign();
		Assert.True(player.WaitUntil(() => player.HumanRequest is SingleAssignSalvoRequest));
		int sharkHealth = shark.Health.CurrentHealth;
		int damage = caravel.Attack() - shark.Defence();
		UI_AttackTargetDetector aim = player.Find<UI_AttackTargetDetector>();

		// The mouse over the caravel itself finds no target there: its click fires nothing.
		player.ClickTarget(aim, caravel.ID);
		Assert.Equal((aim.CursorTexture, 0), (Cursor.CurrentTexture, player.Fsm.CombatData.Salvos.Count));

		// Over the shark the cursor shows a target; the caravel fires at it at the click.
		player.PointAt(shark.ID);
		Assert.Same(aim.CursorOnTargetTexture, Cursor.CurrentTexture);
		Input.PressMouseButton(0);
		Assert.True(player.WaitUntil(() => player.FindAll<UI_FloatingText>().Any(text => text.isActiveAndEnabled && text.Label.text == "-" + damage)));

		Assert.Equal((4, 0), (caravel.Attack(), shark.Defence()));
		Assert.True(player.WaitUntil(() => shark.Health.CurrentHealth == sharkHealth - damage));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Theory]
	[InlineData("ID_BeforeCampaign1", "ID_FirstBlood", "ID_BeforeCampaign1", "ID_MermaidReef")]
	[InlineData("ID_BeforeCampaign1", "ID_MermaidReef", "ID_Campaign2", "ID_HydraLair")]
	public void End_AWin_IsSaved_AndTheVoyageGoesOnToTheNextScenarioOrCampaign(string campaignId, string scenarioId, string nextCampaignId, string nextScenarioId)
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start(campaignId, scenarioId);

		Assert.True(player.PlayUntil(() => _game.Host.SceneName == "scn_game"));

		Assert.Empty(EngineLoop.Exceptions);
		using (GameTestHost next = _game.NextStart())
		{
			next.Start("scn_game");
			CampaignManager campaigns = next.Host.Resolve<CampaignManager>();
			Assert.Equal((nextCampaignId, nextScenarioId), (campaigns.GetCurrentCampaignData().Id, campaigns.GetCurrentScenarioData().Id));
		}
	}

	[Fact]
	public void End_ALoss_ShowsTheDefeat_AndItsButtonRestartsTheSameCombat()
	{
		CombatPlayer player = new CombatPlayer(_game) { IsPassive = true };
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		Assert.True(player.WaitUntil(() => player.HumanRequest is RollingDiceRequest));
		// A fleet worn down to its last hull point, and a player who lets the dice be.
		foreach (CombatEntityData ship in player.Fsm.CombatData.KindDatas[0].CombatEntities)
		{
			ship.Health.CurrentHealth = 1;
		}
		UI_EndCombatView end = player.Find<UI_EndCombatView>();
		CombatFsm lostCombat = player.Fsm;

		Assert.True(player.PlayUntil(() => CombatPlayer.IsShown(end, "_renderer")));
		Assert.Equal(("Defeat", "Restart"), (CombatPlayer.Field<TMPro.TextMeshProUGUI>(end, "_message").text, CombatPlayer.Field<TMPro.TextMeshProUGUI>(end, "_exitViewText").text));
		_game.Host.RunFrames(1);
		GameTestHost.Click(CombatPlayer.Field<GenericButton>(end, "_exitViewButton"));
		_game.Host.RunFrames(1);

		Assert.Equal("scn_combat", _game.Host.SceneName);
		Assert.NotSame(lostCombat, player.Fsm);
		Assert.Equal("ID_MermaidReef", _game.Host.Resolve<CampaignManager>().GetCurrentScenarioData().Id);
		Assert.True(player.WaitUntil(() => player.Fsm.CombatData.CombatPhase == CombatPhaseType.RollingDice));
		Assert.Equal(new[] { 12, 7 }, player.Fsm.CombatData.KindDatas[0].CombatEntities.Select(ship => ship.Health.CurrentHealth));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void Cycle_TurnsGoThroughTheirPhases_EachAnnouncedByItsBanner_UntilTheMonstersAreGone()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		CombatData data = player.Fsm.CombatData;
		var informer = player.Find<ZalroTia.HereBeDragons.View.Combat.SectionInfo.UI_PhaseInformer>();
		var banners = new List<(int, CombatPhaseType, string)>();
		informer.OnPhaseAnimationCompleted += () => banners.Add((data.CurrentTurn, data.CombatPhase, CombatPlayer.Field<TMPro.TextMeshProUGUI>(informer,
			data.KindDataForID(data.CurrentKindID) is MankindData ? "_mankindPhaseText" : "_monsterKindPhaseText").text));
		var states = new List<string>();
		player.Fsm.DidSwitchStateEvent += (previous, next) => states.Add(next?.GetType().Name);

		Assert.True(player.PlayUntil(() => player.Fsm.CurrentState == null));

		// Each turn begins with the environment's every-turn effects and the potential command points, then the skill
		// effects (poison, seduction, pin-downs running out) are applied, and it ends after the actions.
		Assert.Equal(new[] { "BeginTurnCombatState", "BeforeEveryTurnImpactEnvironmentEffectState", "GeneratePotentialCommandPointsByBeginTurnState",
			"MainApplySkillEffectsState", "ApplyPoisonSkillEffectState", "ApplySeduceEffectState", "RemovePinnedDownSkillEffectState", "EndTurnCombatState", "EndCombatState" },
			new[] { "BeginTurnCombatState", "BeforeEveryTurnImpactEnvironmentEffectState", "GeneratePotentialCommandPointsByBeginTurnState",
			"MainApplySkillEffectsState", "ApplyPoisonSkillEffectState", "ApplySeduceEffectState", "RemovePinnedDownSkillEffectState", "EndTurnCombatState", "EndCombatState" }.Where(states.Contains));
		// The banners of the first turn: the player's roll, dice, salvo and actions, and the monsters' between.
		Assert.Equal(new[] { (CombatPhaseType.RollingDice, "Your roll"), (CombatPhaseType.AssignDice, "Assign your dice"), (CombatPhaseType.AssignDice, "Monsters assign dice"),
			(CombatPhaseType.Salvo, "Your salvo"), (CombatPhaseType.Salvo, "Salvo"), (CombatPhaseType.ExecuteAction, "Your actions") },
			banners.Where(banner => banner.Item1 == 0).Select(banner => (banner.Item2, banner.Item3)).Distinct()
				.Where(banner => banner.Item1 != CombatPhaseType.Upkeep && banner.Item2 != "Monster actions"));
		Assert.Contains(banners, banner => banner.Item1 > 0 && banner.Item2 == CombatPhaseType.ApplySkillEffects);
		// The monsters are gone.
		Assert.Empty(data.KindDatas[1].CombatEntities);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Theory]
	[InlineData(CommandPointsAbilityType.Reroll)]
	[InlineData(CommandPointsAbilityType.IncreaseDiceValue)]
	[InlineData(CommandPointsAbilityType.Heal)]
	[InlineData(CommandPointsAbilityType.ExecuteAction)]
	public void CommandPoints_AreCollectedByAClick_AndEachAbilityCostsItsPoints(CommandPointsAbilityType ability)
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		MankindData mankind = (MankindData)player.Fsm.CombatData.KindDatas[0];
		UI_CommandPointsView view = player.Find<UI_CommandPointsView>();

		// A kill leaves a command point on the sea: a click picks it up.
		Assert.True(player.PlayUntil(() => player.FindAll<ZalroTia.HereBeDragons.View.Map.CommandPointsCollectible>().Count > 0));
		int points = mankind.CommandPoints.CurrentCommandPoints;
		player.ClickOn(player.FindAll<ZalroTia.HereBeDragons.View.Map.CommandPointsCollectible>()[0].transform.position);
		Assert.True(player.WaitUntil(() => view.CommandPointsValue.text == (points + 1).ToString()));

		// Next turn, while assigning, the ability is dragged onto a die, a ship or an action.
		Assert.True(player.PlayUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest && player.Fsm.CombatData.CurrentTurn == 1));
		points = mankind.CommandPoints.CurrentCommandPoints;
		int cost = mankind.CommandPointsAbilityForType(ability).ActivateCost;
		UI_DiceController die = player.FreeDice()[0];
		int dieIndex = player.Find<UI_FreeDicePool>().GetDiceIndexForDiceController(die);
		CombatEntityData caravel = mankind.CombatEntities[0];
		caravel.Health.CurrentHealth = caravel.Health.MaximalHealth - 3;
		var slots = CombatPlayer.Field<Dictionary<int, UI_DiceCommandPointSlot>>(view, "_slotfreeDicePoolIdToCommandPointslots");
		UI_CommandPointsSlot target = ability == CommandPointsAbilityType.Heal
			? CombatPlayer.Field<Dictionary<string, UI_CombatEntityCommandPointsSlot>>(player.Find<UI_MankindCombatManager>(), "_combatEntityIdToEntityCommandPointsSlotView")[caravel.ID]
			: ability == CommandPointsAbilityType.ExecuteAction
				? (UI_CommandPointsSlot)CombatPlayer.Field<Dictionary<string, UI_ActionCommandPointSlot>>(view, "_combatActionIdExecuteActionCommandPoitsSlot").Values.First()
				: slots[player.Find<UI_FreeDicePool>().GetSlotIndexForDiceController(die)];
		int value = die.DiceValue;
		player.UseCommandPoints(ability, target);
		if (ability == CommandPointsAbilityType.Reroll)
		{
			player.Roll();
		}

		Assert.True(player.WaitUntil(() => mankind.CommandPoints.CurrentCommandPoints == points - cost && player.HumanRequest is ChooseOperationInAssignDiceRequest));
		Assert.Equal((points - cost).ToString(), view.CommandPointsValue.text);
		switch (ability)
		{
			case CommandPointsAbilityType.IncreaseDiceValue:
				Assert.Equal(value + 1, player.Fsm.CombatData.FreeDicePoolData[dieIndex].Value);
				break;
			case CommandPointsAbilityType.Heal:
				Assert.Equal(caravel.Health.MaximalHealth - 1, caravel.Health.CurrentHealth);
				break;
		}
		// After a reroll or a raise, a die dropped where it doesn't fit goes back to the free pool and is dragged
		// again, where it fits, and placed there once.
		if (ability == CommandPointsAbilityType.Reroll || ability == CommandPointsAbilityType.IncreaseDiceValue)
		{
			die = player.FreeDice()[0];
			player.BeginDrag(die);
			player.DragAndDrop(die, player.FindAll<UI_DiceActivationSlot>().First(slot => !slot.IsWelcome && slot.gameObject.activeInHierarchy && player.IsUnderPointer(slot)));
			Assert.Same(die, player.FreeDice()[0]);
			int assigns = player.Fsm.CombatData.FreeDicePoolAssignsCount;
			player.BeginDrag(die);
			UI_DiceSlot fit = player.WelcomeSlots().First(player.IsUnderPointer);
			player.DragAndDrop(die, fit);
			Assert.Same(die, fit.GetDiceController());
			Assert.Equal(assigns - 1, player.Fsm.CombatData.FreeDicePoolAssignsCount);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CommandPoints_ADecreaseDragShowsTheSlotsOfTheDiceAboveOne_AndLowersTheDieDroppedOn()
	{
		CombatPlayer player = new CombatPlayer(_game);
		Assert.True(player.StartAndRoll("ID_BeforeCampaign1", "ID_MermaidReef"));
		UI_FreeDicePool pool = player.Find<UI_FreeDicePool>();
		var slots = CombatPlayer.Field<Dictionary<int, UI_DiceCommandPointSlot>>(player.Find<UI_CommandPointsView>(), "_slotfreeDicePoolIdToCommandPointslots");
		List<UI_DiceController> dice = player.FreeDice();
		Assert.Contains(dice, die => die.DiceValue == 1);
		Assert.All(dice, die => Assert.False(slots[pool.GetSlotIndexForDiceController(die)].Renderer.activeInHierarchy));

		// While the ability is dragged, a slot shows over each die it can lower.
		PointerEventData pointer = player.DragCommandPoints(CommandPointsAbilityType.DecreaseDiceValue);
		Assert.All(dice, die => Assert.Equal(die.DiceValue > 1, slots[pool.GetSlotIndexForDiceController(die)].Renderer.activeInHierarchy));
		UI_DiceController high = dice.First(die => die.DiceValue > 1);
		int value = high.DiceValue;
		int dieIndex = pool.GetDiceIndexForDiceController(high);
		player.DropCommandPoints(pointer, slots[pool.GetSlotIndexForDiceController(high)]);

		Assert.True(player.WaitUntil(() => player.Fsm.CombatData.FreeDicePoolData[dieIndex].Value == value - 1 && player.HumanRequest is ChooseOperationInAssignDiceRequest));
		Assert.Equal(value - 1, high.DiceValue);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void Upkeep_TheMaelstromsEffectsOfEachTypeTakeTheirTurn_ThenTheInitiativeIsShown()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_MermaidReef");
		CombatData data = player.Fsm.CombatData;
		var effects = new List<string>();
		var mermaidsAfterHealthImpact = new List<int>();
		int surgeTurn = 0;
		player.Fsm.DidSwitchStateEvent += (previous, next) =>
		{
			if (previous is ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment.EveryTurnImpactEnvironmentEffectState
				&& next is ZalroTia.HereBeDragons.Logic.Combat.Phase.Action.AssignDamageEffectCombatState && surgeTurn == 0)
			{
				surgeTurn = data.CurrentTurn;
			}
			if (data.CombatPhase == CombatPhaseType.Upkeep && next is ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment.EnvironmentEffectCombatState && !effects.Contains(next.GetType().Name))
			{
				effects.Add(next.GetType().Name);
			}
			if (previous is ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment.HealthImpactEnvironmentEffectCombatState
				&& next is ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment.KindEnvironmentCombatState && mermaidsAfterHealthImpact.Count == 0)
			{
				mermaidsAfterHealthImpact.AddRange(data.KindDatas[1].CombatEntities.Select(mermaid => mermaid.Health.CurrentHealth));
			}
		};
		var info = player.Find<ZalroTia.HereBeDragons.View.Combat.Initiative.UI_InitiativeInfo>();

		Assert.True(player.PlayUntil(() => data.CombatPhase == CombatPhaseType.Salvo));

		// The offering, the health impact (each mermaid loses one), the random stats and phase impacts, the every-turn one.
		Assert.Equal(new[] { "OfferingEnvironmentEffectCombatState", "HealthImpactEnvironmentEffectCombatState", "RandomImpactEnvironmentEffectCombatState",
			"PhaseRandomImpactEnvironmentEffectState", "EveryTurnImpactEnvironmentEffectState" }, effects);
		Assert.Equal(new[] { 6, 6 }, mermaidsAfterHealthImpact);
		// The initiative shows who plays first, and the dice each side put in.
		Assert.True(CombatPlayer.IsShown(info, "_renderer"));
		HBDResourceManager resources = _game.Host.Resolve<HBDResourceManager>();
		Assert.Same(resources.UISprite(data.KindDataForID(data.KindOrder[0]) is MankindData ? HBDSpriteID.MankindIcon : HBDSpriteID.MonsterKindIcon),
			CombatPlayer.Field<Image>(info, "_sideIcon").sprite);
		Assert.Equal(data.DiceSumInCurrentRoundForKindId(KindID.First).ToString(), CombatPlayer.Field<TMPro.TMP_Text>(info, "_mankindDiceAssigned").text);

		// The every-turn one, the surge, strikes the monsters in the second turn (turns count from 0).
		Assert.True(player.PlayUntil(() => surgeTurn > 0 || data.CurrentTurn > 3));
		Assert.Equal(1, surgeTurn);
		Assert.Empty(EngineLoop.Exceptions);
	}

	private static string AttackShown(CombatPlayer player, string combatEntityId)
	{
		UI_CombatEntityStats stats = player.Find<UI_MankindCombatManager>().GetCombatEntityStats(combatEntityId);
		return CombatPlayer.Field<TMPro.TextMeshProUGUI>(CombatPlayer.Field<UI_SingleEntityStat>(stats, "_attackStat"), "_value").text;
	}
}
