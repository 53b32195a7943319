// Tests of the campaign board's state machine (GameFsm and the game states) as the game scene runs it, of the standard
// game rules' command point abilities, and of the interlude moving the campaign on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using Logic.Game.State.Phase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.ScenarioConversation;

public class GameFsmTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void NewGame_PlaysTheProlog_ItemByItem_ThenHandsTheFirstCombatScenarioOverToCombat()
	{
		GameHost host = StartGameScene();
		GameFsm fsm = host.Resolve<GameFsm>();
		List<string> switches = RecordSwitches(fsm);
		UI_GameplayConversation conversation = host.Resolve<UI_GameplayConversation>();
		MankindData mankind = (MankindData)fsm.GameData.KindDatas[0];
		bool isConversationClosedBeforeTheFlowGoesOn = false;
		fsm.DidSwitchStateEvent += (previous, next) =>
		{
			if (previous is PopupScenarioFlowGameState)
			{
				isConversationClosedBeforeTheFlowGoesOn = !conversation.BackgroundImage.gameObject.activeSelf;
			}
		};

		// The player clicks the conversation's button while it shows, and waits through the other effects.
		bool isCombatLoaded = host.RunUntil(() =>
		{
			if (fsm.CurrentState is PopupScenarioFlowGameState)
			{
				conversation.Button.onClick.Invoke();
			}
			return host.SceneName == "scn_combat";
		}, 3000);

		var expected = new List<string> { "MainGameState", "InitialSetupGameState", "MainGameState", "BeginInterludiumGameState", "BeginScenarioGameState", "ProcessScenarioFlowGameState" };
		foreach (string item in new[] { "ShowScrollBannerState", "PopupScenarioFlowGameState", "SetupEuropePlaceGameState", "HighlightEuropePlaceGameState",
			"MoveCrowdGameState", "RelocateScenarioFlowGameState", "EmbarkShipGameState", "AddCPAbilityGameState", "ClearCPAbilitiesGameState",
			"AddAllCPAbilitiesGameState", "RemoveCPAbilityGameState", "SetCPAbilityCostGameState", "SetCPAbilityParamGameState", "CPAbilityOnGameState" })
		{
			expected.AddRange(new[] { item, "ProcessScenarioFlowGameState" });
		}
		// The prolog ends the interlude; ID_FirstBlood is a combat scenario: chosen, its own prolog (a banner), then combat.
		expected.AddRange(new[] { "BeginScenarioGameState", "BeginInterludiumGameState", "MainGameState", "FinishInterludiumGameState", "MainGameState",
			"BeginScenarioGameState", "ChooseCombatGameState", "BeginScenarioGameState", "ProcessScenarioFlowGameState", "ShowScrollBannerState",
			"ProcessScenarioFlowGameState", "BeginScenarioGameState", "MainGameState", "RunCombatGameState", "MainGameState" });
		Assert.Equal(expected, switches);
		Assert.True(isConversationClosedBeforeTheFlowGoesOn);
		Assert.True(isCombatLoaded);
		// The prolog's abilities: Reroll added, cleared, all added, Decrease removed, Heal costs 2, Increase by 2, on.
		Assert.False(mankind.IsCommandPointsAbilitiesDisabled);
		Assert.Equal(new[] { CommandPointsAbilityType.Reroll, CommandPointsAbilityType.IncreaseDiceValue, CommandPointsAbilityType.ExecuteAction, CommandPointsAbilityType.Heal },
			mankind.CommandPointsAbilities.Select(x => x.AbilityType));
		Assert.Equal((2, 2), (mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Heal).ActivateCost,
			((IncreaseDiceValueCommandPointsAbilityData)mankind.CommandPointsAbilityForType(CommandPointsAbilityType.IncreaseDiceValue)).ByValue));
	}

	[Fact]
	public void SavedGameAtTheStoryEnd_ShowsTheEnd_WithoutStartingTheFsm()
	{
		GameHost host = StartGameScene();
		CampaignManager campaigns = host.Resolve<CampaignManager>();
		// The combat before the story's end is won, and saved, as the combat scene ends it: on to the campaign after.
		campaigns.CampaignBegin("ID_Campaign2");
		campaigns.ScenarioBegin("ID_LastStand");
		CombatData combatData = host.Resolve<CombatDataFactory>().Create();
		campaigns.ScenarioCompleted();
		campaigns.CampaignBegin("ID_Campaign3");
		host.Resolve<GameSerializer>().Save(campaigns, combatData);
		SceneManager.LoadScene("scn_game");
		host.RunFrames(1);
		GameFsm fsm = host.Resolve<GameFsm>();
		List<string> switches = RecordSwitches(fsm);
		UI_EndGameView endView = host.Resolve<UI_EndGameView>();
		// The scene holds the end view hidden.
		endView.Hide();
		GameObject endRenderer = (GameObject)typeof(UI_EndGameView).GetField("Renderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(endView);

		host.RunFrames(10);

		Assert.Equal("ID_StoryEnd", campaigns.GetCurrentScenarioData().Id);
		Assert.True(endRenderer.activeSelf);
		Assert.Empty(switches);
		Assert.Null(fsm.CurrentState);
	}

	[Fact]
	public void StandardGameRules_ChangeTheCPAbilitiesOfTheMankind()
	{
		GameHost host = StartGameScene();
		GameFsm fsm = host.Resolve<GameFsm>();
		IGameRules rules = fsm.GameRules;
		GameData data = fsm.GameData;
		MankindData mankind = (MankindData)data.KindDatas[0];

		rules.AddCPAbility(CommandPointsAbilityType.Heal, data);
		rules.AddCPAbility(CommandPointsAbilityType.Heal, data);
		Assert.Equal(new[] { CommandPointsAbilityType.Heal }, mankind.CommandPointsAbilities.Select(x => x.AbilityType));

		// The others in table order.
		rules.AddAllCPAbilities(data);
		Assert.Equal(new[] { CommandPointsAbilityType.Heal, CommandPointsAbilityType.Reroll, CommandPointsAbilityType.IncreaseDiceValue,
			CommandPointsAbilityType.DecreaseDiceValue, CommandPointsAbilityType.ExecuteAction }, mankind.CommandPointsAbilities.Select(x => x.AbilityType));

		rules.SetCPAbilityCost(CommandPointsAbilityType.Reroll, 3, data);
		rules.SetCPAbilityParam(CommandPointsAbilityType.IncreaseDiceValue, 2, data);
		rules.SetCPAbilityParam(CommandPointsAbilityType.DecreaseDiceValue, 3, data);
		rules.SetCPAbilityParam(CommandPointsAbilityType.Heal, 4, data);
		Assert.Equal((3, 2, 3, 4), (mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Reroll).ActivateCost,
			((IncreaseDiceValueCommandPointsAbilityData)mankind.CommandPointsAbilityForType(CommandPointsAbilityType.IncreaseDiceValue)).ByValue,
			((DecreaseDiceValueCommandPointsAbilityData)mankind.CommandPointsAbilityForType(CommandPointsAbilityType.DecreaseDiceValue)).ByValue,
			((HealCommandPointAbilityData)mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Heal)).ByValue));

		// Removed, it is no longer there to change.
		rules.RemoveCPAbility(CommandPointsAbilityType.Reroll, data);
		rules.SetCPAbilityCost(CommandPointsAbilityType.Reroll, 5, data);
		Assert.Null(mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Reroll));
		Assert.Equal(4, mankind.CommandPointsAbilities.Count);

		rules.CpAbilityOn(false, data);
		Assert.True(mankind.IsCommandPointsAbilitiesDisabled);
		rules.CpAbilityOn(true, data);
		Assert.False(mankind.IsCommandPointsAbilitiesDisabled);

		rules.ClearCPAbilities(data);
		Assert.Empty(mankind.CommandPointsAbilities);
	}

	[Fact]
	public void FinishingAnInterlude_AtTheEndOfItsCampaign_BeginsTheNextCampaign()
	{
		GameHost host = StartGameScene();
		GameFsm fsm = host.Resolve<GameFsm>();
		CampaignManager campaigns = host.Resolve<CampaignManager>();
		// No shipped campaign ends with an interlude: the state finishes the campaign's last scenario, whatever its type.
		campaigns.CampaignBegin("ID_BeforeCampaign1");
		campaigns.ScenarioBegin("ID_MermaidReef");
		fsm.ChangeState(new FinishInterludiumGameState(fsm));

		fsm.CurrentState.Execute();

		Assert.Equal(("ID_Campaign2", "ID_HydraLair", "ID_HydraLair"),
			(campaigns.GetCurrentCampaignData().Id, campaigns.GetCurrentScenarioData().Id, campaigns.ScenarioProgressId));
		Assert.Null(fsm.CurrentState);
	}

	// The project context with the tables imported, then the game scene, as the menu's new game loads it (no save).
	private GameHost StartGameScene()
	{
		_game.Start("scn_game");
		return _game.Host;
	}

	// The names of the states the FSM switches to, in order.
	private static List<string> RecordSwitches(GameFsm fsm)
	{
		var switches = new List<string>();
		fsm.DidSwitchStateEvent += (previous, next) => switches.Add(next == null ? "null" : next.GetType().Name);
		return switches;
	}
}
