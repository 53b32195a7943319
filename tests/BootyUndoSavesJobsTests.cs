// The booty, undo and saved games' jobs as a player meets them: from the host, the player wins and picks a
// prize, takes moves back, quits in mid-combat and continues, through the views; the tests read what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.Board;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Salvo;
using ZalroTia.HereBeDragons.View.Utils;

public class BootyUndoSavesJobsTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void Booty_AfterAWin_ThePrizeChosenArmsTheShipNextCombat_WhereTheFallenAreRaisedAndAllHealed()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_FirstBlood");
		Assert.True(player.PlayUntil(() => player.HumanRequest is ChooseBootyPrizeRequest));

		// The first blood's booty offers the caravel three prizes; the player takes the defence.
		List<UI_BootyPrizeOption> options = CombatPlayer.Field<List<UI_BootyPrizeOption>>(player.Find<UI_BootyStatsView>(), "_uiBootyPrizes");
		Assert.True(player.RunUntil(() => options.Count == 3 && options.All(option => option.gameObject.activeInHierarchy)));
		Assert.Equal(new[] { "Attack: +1", "Defence: +1", "Max health: +2" }, options.Select(option => option.UpgradeDescription.text));
		Assert.True(player.ChooseBooty(1));
		Assert.True(player.PlayUntil(() => _game.Host.SceneName == "scn_game"));
		Assert.Empty(EngineLoop.Exceptions);

		using (GameTestHost next = _game.NextStart())
		{
			// The game continued: the mermaid reef's caravel has the defence 1 + 1 and its attack 3.
			CombatPlayer reef = new CombatPlayer(next);
			reef.Continue();
			Assert.True(reef.PlayUntil(() => reef.HumanRequest is ChooseOperationInAssignDiceRequest));
			List<CombatEntityData> fleet = reef.Fsm.CombatData.KindDatas[0].CombatEntities;
			Assert.Equal(("3", "2"), (Stat(reef, fleet[0].ID, "_attackStat"), Stat(reef, fleet[0].ID, "_defenceStat")));

			// A battered caravel and a longboat at its last hull point, which sinks while the player lets the dice be;
			// after the win, the longboat is raised and both are healed.
			CombatEntityData longboat = fleet[1];
			longboat.Health.CurrentHealth = 1;
			fleet[0].Health.CurrentHealth -= 4;
			reef.IsPassive = true;
			Assert.True(reef.PlayUntil(() => !fleet.Contains(longboat)));
			reef.IsPassive = false;
			Assert.True(reef.PlayUntil(() => reef.HumanRequest is ChooseBootyPrizeRequest, 60 * 60 * 6));

			Assert.Equal(new[] { "ID_Caravel:12/12", "ID_Longboat:7/7" }, fleet.Select(ship => ship.RawId + ":" + ship.Health.CurrentHealth + "/" + ship.Health.MaximalHealth));
			Assert.True(reef.Find<UI_CombatBoardView>().CombatEntityView(longboat.ID).gameObject.activeInHierarchy);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void Undo_ASalvoAimed_IsTakenBackByTheAimsUndoButton_AndTheShipAimsAgain()
	{
		CombatPlayer player = new CombatPlayer(_game);
		Assert.True(player.StartAndRoll("ID_BeforeCampaign1", "ID_MermaidReef"));
		player.EndAssign();
		Assert.True(player.WaitUntil(() => player.HumanRequest is SingleAssignSalvoRequest));
		CombatData data = player.Fsm.CombatData;
		string caravel = data.KindDatas[0].CombatEntities[0].ID;
		UI_AttackTargetDetector aim = player.Find<UI_AttackTargetDetector>();

		// The caravel fires at a mermaid: the longboat aims next, and the caravel's aim shows its undo button.
		player.ClickTarget(aim, data.KindDatas[1].CombatEntities[0].ID);
		Assert.True(player.WaitUntil(() => Aiming(player) == data.KindDatas[0].CombatEntities[1].ID));
		GenericButton undo = aim.FindTargetPointerDataForCombatEntityId(caravel).AttackInformation.UndoButton;
		Assert.True(undo.gameObject.activeInHierarchy);
		Assert.Single(data.Salvos);

		// The undo replays the combat up to the caravel's aim: no salvo is set and the caravel aims again.
		GameTestHost.Click(undo);
		Assert.True(player.WaitUntil(() => Aiming(player) == caravel));
		Assert.Empty(player.Fsm.CombatData.Salvos);
		Assert.False(undo.gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Theory]
	[InlineData("ID_Campaign2", "ID_HydraLair", false)]
	[InlineData("ID_BeforeCampaign1", "ID_MermaidReef", true)]
	public void Undo_IsRefused_WhereTheScenarioForbidsIt_OrWhileTheMonstersPlay(string campaignId, string scenarioId, bool isAllowed)
	{
		CombatPlayer player = new CombatPlayer(_game);
		Assert.True(player.StartAndRoll(campaignId, scenarioId));
		UI_UndoButton undo = _game.Host.Resolve<UI_UndoButton>();
		CombatEntityData caravel = player.Fsm.CombatData.KindDatas[0].CombatEntities[0];

		// The broadside takes the die: the undo button shows unless the scenario has no undo.
		player.DragAndDrop(player.FreeDice()[0], player.ActionSlot(caravel, 0, 0));
		Assert.Equal(isAllowed, undo.gameObject.activeSelf);
		if (isAllowed)
		{
			// Once the player ends, the monsters assign theirs with no undo shown.
			player.EndAssign();
			Assert.True(player.WaitUntil(() => player.Fsm.CombatData.CurrentKindID == KindID.Second && player.Fsm.CurrentRequest is ChooseOperationInAssignDiceRequest));
			Assert.False(undo.gameObject.activeSelf);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void Saves_AQuitInMidCombat_KeepsTheSettingsAndTheCampaign_AndContinueBringsTheCombatBack()
	{
		// The last stand: the cherub throws by itself there.
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_Campaign2", "ID_LastStand");
		Assert.True(player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest));

		// The pause menu: the cherub is to wait for the player's hand; quit to the map.
		GameTestHost.Click(player.Find<UI_OpenMenuPopup>());
		GameMenuPopup menu = player.Find<GameMenuPopup>();
		Toggle autoCherub = CombatPlayer.Field<Toggle>(CombatPlayer.Field<ToggleContainer>(menu, "_autoCherubContainer"), "_toggle");
		Assert.True(autoCherub.interactable);
		autoCherub.isOn = false;
		GameTestHost.Click(CombatPlayer.Field<TextButton>(menu, "_quitButton"));
		_game.Host.RunFrames(1);
		GameTestHost.Click(CombatPlayer.Field<GenericButton>(_game.Host.Resolve<Popup>(), "_acceptButton"));
		Assert.True(_game.RunUntilScene("scn_game"));
		Assert.Empty(EngineLoop.Exceptions);

		using (GameTestHost next = _game.NextStart())
		{
			// Started again and continued: the last stand from its first roll, the cherub waiting for the hand.
			CombatPlayer again = new CombatPlayer(next);
			again.Continue();
			Assert.Equal("ID_LastStand", next.Host.Resolve<CampaignManager>().GetCurrentScenarioData().Id);
			Assert.True(again.WaitUntil(() => again.HumanRequest is RollingDiceRequest));
			Assert.False(again.WaitUntil(() => again.HumanRequest is ChooseOperationInAssignDiceRequest, 600));
			Assert.Equal(0, again.Fsm.CombatData.CurrentTurn);
			again.Roll();
			Assert.True(again.WaitUntil(() => again.HumanRequest is ChooseOperationInAssignDiceRequest));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void Saves_AGameContinuedAtAnInterlude_HandsTheNextCombatTheAbilitiesTheFleetHeldInTheCombatBefore()
	{
		// The hydra lair won, as the combat's end saves it: the shore leave is next.
		CombatData hydraLair = Voyage(_game, "ID_HydraLair");
		CampaignManager campaigns = _game.Host.Resolve<CampaignManager>();
		campaigns.ScenarioCompleted();
		_game.Host.Resolve<GameSerializer>().Save(campaigns, hydraLair);

		using (GameTestHost next = _game.NextStart())
		{
			// Continued: the board plays the two interludes and hands the last stand over with the fleet's abilities.
			CombatPlayer player = new CombatPlayer(next);
			player.Continue();
			Assert.Equal("ID_LastStand", next.Host.Resolve<CampaignManager>().GetCurrentScenarioData().Id);
			Assert.Equal(((MankindData)hydraLair.KindDatas[0]).CommandPointsAbilities.Select(ability => ability.AbilityType),
				((MankindData)player.Fsm.CombatData.KindDatas[0]).CommandPointsAbilities.Select(ability => ability.AbilityType));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Theory]
	[InlineData(false, "ID_Campaign2", "ID_LastStand")]
	[InlineData(true, "ID_BeforeCampaign1", "ID_MermaidReef")]
	public void Saves_AVersion04Save_IsReadAsItsMigrationsSay_AndItsCombatGoesOn(bool isStoryEnded, string campaignId, string scenarioId)
	{
		SaveAsVersion04(_game, isStoryEnded);

		using (GameTestHost next = _game.NextStart())
		{
			CombatPlayer player = new CombatPlayer(next);
			player.Continue();

			// The saved campaign, or from the story's end two campaigns back at the last scenario; the saved settings (no
			// speed-up flags then: the cherub throws by itself, as by default, where the voyage has unlocked it).
			CampaignManager campaigns = next.Host.Resolve<CampaignManager>();
			Assert.Equal((campaignId, scenarioId), (campaigns.GetCurrentCampaignData().Id, campaigns.GetCurrentScenarioData().Id));
			ApplicationParamsData settings = next.Host.Resolve<ApplicationParamsData>();
			Assert.Equal((true, 0.4f, true), (settings.IsApplicationWindowed, settings.MusicVolume.Volume, settings.IsAutoCherub));
			Assert.True(player.WaitUntil(() => player.HumanRequest is RollingDiceRequest));
			Assert.Equal(!isStoryEnded, player.WaitUntil(() => player.HumanRequest is ChooseOperationInAssignDiceRequest, 600));
			// The heal's value, not saved then, is the design table's.
			MankindData mankind = (MankindData)player.Fsm.CombatData.KindDatas[0];
			Assert.Equal(2, ((HealCommandPointAbilityData)mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Heal)).ByValue);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	// The ship whose aim the game waits for.
	private static string Aiming(CombatPlayer player)
	{
		return (player.HumanRequest as SingleAssignSalvoRequest)?.InteractionCoordinate.SourceCombatId;
	}

	private static string Stat(CombatPlayer player, string combatEntityId, string statName)
	{
		UI_CombatEntityStats stats = player.Find<UI_MankindCombatManager>().GetCombatEntityStats(combatEntityId);
		return CombatPlayer.Field<TextMeshProUGUI>(CombatPlayer.Field<UI_SingleEntityStat>(stats, statName), "_value").text;
	}

	// A new game's voyage won through the first campaign and at the second one's scenario, and that scenario's combat:
	// its fleet with the command points abilities the voyage had given by then.
	private static CombatData Voyage(GameTestHost game, string scenarioId)
	{
		game.Start("scn_game");
		CampaignManager campaigns = game.Host.Resolve<CampaignManager>();
		campaigns.CampaignBegin("ID_BeforeCampaign1");
		campaigns.ScenarioBegin("ID_MermaidReef");
		campaigns.ScenarioCompleted();
		campaigns.CampaignBegin("ID_Campaign2");
		campaigns.ScenarioBegin(scenarioId);
		CombatData combat = game.Host.Resolve<CombatDataFactory>().Create();
		foreach (CommandPointsAbilityType type in new[] { CommandPointsAbilityType.IncreaseDiceValue, CommandPointsAbilityType.DecreaseDiceValue, CommandPointsAbilityType.Heal })
		{
			((MankindData)combat.KindDatas[0]).CommandPointsAbilities.Add(game.Host.Resolve<CommandPointsAbilityFactory>().GetCommandPointsAbility(type));
		}
		return combat;
	}

	// The files of version 0.4 at the last stand, or once it is won (the combat's end goes on to the story's end), in
	// the shape that version's readers imply: the settings without the speed-up flags, the campaigns without the
	// story-completed flag, the heal and increase abilities without values.
	private static void SaveAsVersion04(GameTestHost game, bool isStoryEnded)
	{
		MankindData mankind = (MankindData)Voyage(game, "ID_LastStand").KindDatas[0];
		CampaignManager campaigns = game.Host.Resolve<CampaignManager>();
		if (isStoryEnded)
		{
			campaigns.ScenarioCompleted();
			campaigns.CampaignBegin("ID_Campaign3");
		}
		var formatter = new BinaryFormatter();
		using (FileStream stream = File.Create(Path.Combine(game.DataPath, "ApplicationParamsFile.dat")))
		{
			foreach (object value in new object[] { "0.4", true, 1280, 720, 0, false, 1f, 0.4f, false, 1f, 1f })
			{
				formatter.Serialize(stream, value);
			}
		}
		using (FileStream stream = File.Create(Path.Combine(game.DataPath, "game.cjc")))
		{
			formatter.Serialize(stream, campaigns.GetCurrentCampaignData().Id);
			formatter.Serialize(stream, campaigns.AllCampaigns.Count);
			campaigns.AllCampaigns.ForEach(campaign => campaign.SaveData(stream, formatter));
			formatter.Serialize(stream, campaigns.ScenarioProgressId);
			mankind.ChestDicePool.SaveData(stream, formatter);
			formatter.Serialize(stream, mankind.IsCommandPointsAbilitiesDisabled);
			formatter.Serialize(stream, mankind.CommandPointsAbilities.Count);
			foreach (CommandPointsAbilityData ability in mankind.CommandPointsAbilities)
			{
				formatter.Serialize(stream, ability.RawId);
				if (ability is HealCommandPointAbilityData || ability is IncreaseDiceValueCommandPointsAbilityData)
				{
					formatter.Serialize(stream, ability.ActivateCost);
					formatter.Serialize(stream, ability.AbilityType);
				}
				else
				{
					ability.SaveData(stream, formatter);
				}
			}
			formatter.Serialize(stream, mankind.CombatEntities.Count);
			foreach (CombatEntityData ship in mankind.CombatEntities)
			{
				formatter.Serialize(stream, ship.RawId);
				ship.SaveData(stream, formatter);
			}
			formatter.Serialize(stream, mankind.MateDatas.Count);
			mankind.MateDatas.ForEach(mate => mate.SaveData(stream, formatter));
		}
	}
}
