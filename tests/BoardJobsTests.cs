// The campaign board's jobs as a player meets them: from a new or a continued game the host runs the game
// scene, and the tests act through the views (buttons, clicks, keys) and check what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalroTia.App;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Game.Europe;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.Utils;

public class BoardJobsTests : IDisposable
{
	private GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void ContinuedGame_TheCampaignBoardShowsTheVisitedAndCurrentWaypoints_TheRoadBetween_AndTheCaptainOnTheCurrent()
	{
		// FirstBlood won: the board of the first campaign, at the mermaid reef.
		Continue(campaigns =>
		{
			campaigns.ScenarioBegin("ID_FirstBlood");
			campaigns.ScenarioCompleted();
		});
		UI_GameHubManager board = Resolve<UI_GameHubManager>();
		HBDResourceManager resources = Resolve<HBDResourceManager>();

		// The road is drawn to the current waypoint before the captain stands on it.
		Assert.True(_game.Host.RunUntil(() => board.UIMateSkeletonAnimation.transform.parent != board.transform, 600));

		List<UI_GameHubButton> waypoints = _game.FindAll<UI_GameHubButton>();
		Assert.Equal(new[] { resources.UISprite(HBDSpriteID.DestinationVisited), resources.UISprite(HBDSpriteID.DestinationUnvisited) },
			waypoints.Select(waypoint => Named<Image>(waypoint, "_buttonImage").sprite));
		Assert.Equal(Resolve<UI_GameBoardView>().GetWaypoints(Resolve<CampaignManager>().GetCurrentCampaignData()).Take(2),
			waypoints.Select(waypoint => waypoint.transform.position));
		Assert.Equal(waypoints.Select(waypoint => (Vector2)waypoint.transform.position), board._route.Points);
		Assert.Equal(2, board._route.GetComponent<LineRenderer>().positionCount);
		Assert.True(board.UIMateSkeletonAnimation.gameObject.activeInHierarchy);
		Assert.Same(waypoints[1].transform, board.UIMateSkeletonAnimation.transform.parent);
		Assert.Equal(waypoints[1].CaptainPosition.position, board.UIMateSkeletonAnimation.transform.position);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void NewGame_TheProlog_ShowsItsBannerPages_AndEuropeBoard_WaitingForThePlayerOnlyOnThePages()
	{
		_game.Start("scn_game");
		UI_GameplayConversation conversation = Resolve<UI_GameplayConversation>();
		UI_GameplayConversationRenderer pages = conversation.Renderer;
		TMP_Text banner = Resolve<UI_ScrollBanner>().GetComponentInChildren<TMP_Text>();
		UI_BigEuropePlace palace = _game.FindAll<UI_BigEuropePlace>().Single(place => place.name == "Palace");
		UI_Crowd crowd = _game.Find<UI_Crowd>();
		UI_EuropeShip ship = _game.Find<UI_EuropeShip>();
		GameObject shipyard = Named<Transform>(Resolve<UI_EuropePlaceManager>(), "Shipyard").gameObject;
		float shipStartX = ship.transform.position.x;

		// The banner rolls out and up again before the first page shows.
		Assert.True(_game.Host.RunUntil(() => banner.text == "Lisbon, in the year of our Lord 1492", 100));
		Assert.False(pages.Popup.IsShow);
		Assert.True(_game.Host.RunUntil(() => pages.Popup.IsShow, 200));
		Assert.Equal("", banner.text);

		// Page by page, each speaker on its side, each page till the player clicks.
		_game.Host.RunFrames(300);
		Assert.False(palace.gameObject.activeSelf || shipyard.activeSelf);
		AssertPage(pages.LeftDisplayDetails, "Chancellor", "The king wants the sea charted. Will you sail?");
		Assert.False(pages.RightDisplayDetails.gameObject.activeSelf);
		conversation.Button.onClick.Invoke();
		AssertPage(pages.RightDisplayDetails, "Captain Vasco", "Give me a ship and a crew, and I will.");
		Assert.False(pages.LeftDisplayDetails.gameObject.activeSelf);
		Assert.Same(pages.Popup.transform, conversation.TalkHeadInstances[3].transform.parent);
		_game.Host.RunFrames(300);
		Assert.True(pages.Popup.IsShow);
		// The narrator's page (centred) closes the popup on the next click.
		conversation.Button.onClick.Invoke();
		conversation.Button.onClick.Invoke();
		Assert.False(pages.Popup.IsShow);

		// Then the Europe board plays on by itself: the palace shows the captain and the pilot, then pulses; the crowd
		// takes them to the shipyard; the shipyard shows up close; the ship takes them aboard and sails away.
		Assert.True(_game.Host.RunUntil(() => palace.gameObject.activeSelf && palace.PortraitsManager.transform.GetChild(0).gameObject.activeSelf, 300));
		Assert.True(_game.Host.RunUntil(() => palace.transform.localScale.x > 1.2f, 300));
		Assert.True(_game.Host.RunUntil(() => crowd.gameObject.activeSelf && crowd.PortraitsManager.transform.GetChild(0).gameObject.activeSelf, 300));
		Assert.False(palace.PortraitsManager.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(_game.Host.RunUntil(() => !crowd.gameObject.activeSelf, 300));
		Assert.True(_game.Host.RunUntil(() => shipyard.activeSelf && shipyard.transform.localScale == Vector3.one, 300));
		Assert.True(_game.Host.RunUntil(() => ship.transform.position.x <= shipStartX - 5f, 600));
		Assert.True(ship.PortraitsManager.transform.GetChild(0).gameObject.activeSelf);

		// The prolog over, the first combat scenario's banner.
		Assert.True(_game.Host.RunUntil(() => banner.text == "Off the coast of Portugal", 600));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ContinuedGame_TheCampaignHub_SwitchesToAnUnlockedCampaign_TheStoryReplaysAndItsCutsceneSkips()
	{
		// The second campaign reached, the player is back at the first one's mermaid reef.
		Continue(campaigns =>
		{
			campaigns.ScenarioBegin("ID_MermaidReef");
			campaigns.ScenarioCompleted();
			campaigns.CampaignBegin("ID_Campaign2");
			campaigns.CampaignBegin("ID_BeforeCampaign1");
			campaigns.ScenarioBegin("ID_MermaidReef");
		});
		TMP_Text banner = Resolve<UI_ScrollBanner>().GetComponentInChildren<TMP_Text>();
		UI_CampaignStoryButton story = _game.Find<UI_CampaignStoryButton>();
		UI_SkipGameCutscene skip = _game.Find<UI_SkipGameCutscene>();
		UI_ScenarioLoader loadingScreen = _game.Find<UI_ScenarioLoader>();
		Assert.True(_game.Host.RunUntil(() => Resolve<UI_GameplayConversation>().Renderer.Popup.IsShow, 300));

		// The world map (the map button opens it) shows both campaigns; the player picks the second.
		OpenWorldMap();
		List<UI_CampaignButton> campaignButtons = _game.FindAll<UI_CampaignButton>();
		Assert.Equal(new[] { "1", "2" }, campaignButtons.Select(button => button.GetComponentInChildren<TMP_Text>().text));
		GameTestHost.Click(campaignButtons[1]);
		Assert.True(_game.Host.RunUntil(() => banner.text == "Under the smoking mountain", 100));

		// The story button replays the first campaign's prolog, whose cutscene the skip button skips.
		Assert.True(story.gameObject.activeInHierarchy);
		GameTestHost.Click(story);
		Assert.True(_game.Host.RunUntil(() => banner.text == "Lisbon, in the year of our Lord 1492", 200));
		Assert.False(story.gameObject.activeInHierarchy);
		Assert.True(skip.gameObject.activeInHierarchy);
		GameTestHost.Click(skip);
		Assert.True(_game.Host.RunUntil(() => banner.text == "Under the smoking mountain", 200));
		Assert.True(_game.Host.RunUntil(() => loadingScreen.ScenarioLabel.text == "2.1 The hydra lair", 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ContinuedGame_InTheFirstCampaign_TheStoryReplaysItsOwnProlog()
	{
		// No campaign lies before the first one, so its story is its own prolog.
		Continue(campaigns => campaigns.ScenarioBegin("ID_MermaidReef"));
		TMP_Text banner = Resolve<UI_ScrollBanner>().GetComponentInChildren<TMP_Text>();
		UI_CampaignStoryButton story = _game.Find<UI_CampaignStoryButton>();
		Assert.True(_game.Host.RunUntil(() => Resolve<UI_GameplayConversation>().Renderer.Popup.IsShow, 300));
		Assert.True(story.gameObject.activeInHierarchy);
		GameTestHost.Click(story);
		Assert.True(_game.Host.RunUntil(() => banner.text == "Lisbon, in the year of our Lord 1492", 200));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void NewGame_AfterTheProlog_TheLoadingScreenHandsTheSavedGameOverToCombat_WhichPlayStarts()
	{
		_game.Start("scn_game");
		UI_GameplayConversation conversation = Resolve<UI_GameplayConversation>();
		UI_ScenarioLoader loadingScreen = _game.Find<UI_ScenarioLoader>();

		// The player reads the prolog's pages; the board then leaves for the first combat behind the loading screen.
		Assert.True(_game.Host.RunUntil(() =>
		{
			if (conversation.Renderer.Popup.IsShow)
			{
				conversation.Button.onClick.Invoke();
			}
			return loadingScreen.ScenarioLabel.text != "";
		}, 3000));
		Assert.Equal(("Before the voyage", "1.2 First blood", "\"A shark follows the caravel.\"", "Captain Vasco"),
			(loadingScreen.CampaignLabel.text, loadingScreen.ScenarioLabel.text, loadingScreen.Description.text, loadingScreen.UICaptainScenario.Name.text));
		Assert.True(_game.RunUntilScene("scn_combat", 300));
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(_game.DataPath, "game.cjc")));

		// Play shows once the combat is ready, and starts it: with the abilities the prolog gave.
		CombatFsm combat = Resolve<CombatFsm>();
		Assert.True(_game.Host.RunUntil(() => loadingScreen.PlayButton.gameObject.activeSelf, 600));
		Assert.Null(combat.CurrentState);
		_game.Host.RunFrames(1);
		GameTestHost.Click(loadingScreen.PlayButton);
		_game.Host.RunFrames(1);
		Assert.NotNull(combat.CurrentState);
		Assert.False(loadingScreen.PlayButton.gameObject.activeSelf);
		MankindData mankind = combat.CombatData.KindDatas.OfType<MankindData>().Single();
		Assert.Equal(new[] { CommandPointsAbilityType.Reroll, CommandPointsAbilityType.IncreaseDiceValue, CommandPointsAbilityType.ExecuteAction, CommandPointsAbilityType.Heal },
			mankind.CommandPointsAbilities.Select(ability => ability.AbilityType));
		Assert.Equal(2, mankind.CommandPointsAbilityForType(CommandPointsAbilityType.Heal).ActivateCost);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ContinuedGame_AtTheStoryEnd_ShowsTheEndScreen_AndAClickReturnsToTheBoard()
	{
		// The last stand won, the combat's end goes on to the campaign after the last: the end of the story.
		Continue(campaigns =>
		{
			campaigns.ScenarioBegin("ID_MermaidReef");
			campaigns.ScenarioCompleted();
			campaigns.CampaignBegin("ID_Campaign2");
			campaigns.ScenarioBegin("ID_LastStand");
			campaigns.ScenarioCompleted();
			campaigns.CampaignBegin("ID_Campaign3");
		});
		_game.Host.RunFrames(60);
		Assert.True(Named<Transform>(Resolve<UI_EndGameView>(), "Renderer").gameObject.activeSelf);
		Assert.Null(Resolve<GameFsm>().CurrentState);

		Input.PressMouseButton(0);
		_game.Host.RunFrames(2);

		// Back on the board of the last campaign, at its last scenario; the world map shows both campaigns.
		Assert.False(Named<Transform>(Resolve<UI_EndGameView>(), "Renderer").gameObject.activeSelf);
		TMP_Text banner = Resolve<UI_ScrollBanner>().GetComponentInChildren<TMP_Text>();
		Assert.True(_game.Host.RunUntil(() => banner.text == "Fins in the fog", 300));
		Assert.DoesNotContain(_game.FindAll<UI_CampaignButton>(), button => button.gameObject.activeInHierarchy);
		OpenWorldMap();
		Assert.Equal(new[] { "1", "2" }, _game.FindAll<UI_CampaignButton>().Select(button => button.GetComponentInChildren<TMP_Text>().text));
		Assert.True(Resolve<CampaignManager>().IsStoryCompleted);

		// Closed, the map hides its campaign buttons with it.
		GameTestHost.Click(Named<GenericButton>(Resolve<UI_CampaignHubManager>(), "_cancelButton"));
		_game.Host.RunFrames(30);
		Assert.DoesNotContain(_game.FindAll<UI_CampaignButton>(), button => button.gameObject.activeInHierarchy);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ThePauseMenu_InCombatResumesRestartsAndGoesBackToTheMap_WithSpeedUpOptionsLocked_AndTheBoardsKeyGoesToTheMenu()
	{
		Continue(campaigns => campaigns.ScenarioBegin("ID_FirstBlood"));
		PlayTheHandedOverCombat();
		Popup question = _game.Find<Popup>();

		// Paused, and resumed: the first campaign has not unlocked the speed-up options yet.
		GameMenuPopup menu = OpenPauseMenu();
		Assert.Equal(("~ Game paused ~", "Speed-up options unlock later in the voyage."), (Named<TMP_Text>(menu, "_title").text, Named<TMP_Text>(menu, "_speedUpOptionsNotAllowedText").text));
		Assert.True(Named<TMP_Text>(menu, "_speedUpOptionsNotAllowedText").gameObject.activeSelf);
		Assert.All(menu.gameObject.GetComponentsInChildren<Toggle>(true), toggle => Assert.False(toggle.interactable));
		GameTestHost.Click(Named<GenericButton>(menu, "_cancelButton"));
		_game.Host.RunFrames(30);
		Assert.False(menu.IsOpen);

		// Restarted, once the player confirms: the combat starts again at once.
		CombatFsm combat = Resolve<CombatFsm>();
		GameTestHost.Click(Named<GenericButton>(OpenPauseMenu(), "_restartButton"));
		Assert.Equal("Start this battle again?", Named<TMP_Text>(question, "_label").text);
		GameTestHost.Click(Named<GenericButton>(question, "_acceptButton"));
		_game.Host.RunFrames(2);
		Assert.NotSame(combat, Resolve<CombatFsm>());
		Assert.NotNull(Resolve<CombatFsm>().CurrentState);

		// Quit, once confirmed, goes back to the map; there the escape key goes to the main menu.
		GameTestHost.Click(Named<GenericButton>(OpenPauseMenu(), "_quitButton"));
		Assert.Equal("Leave the battle and return to the map?", Named<TMP_Text>(question, "_label").text);
		GameTestHost.Click(Named<GenericButton>(question, "_acceptButton"));
		Assert.True(_game.RunUntilScene("scn_game", 10));
		_game.Host.RunFrames(60);
		Input.PressKey(KeyCode.Escape);
		Assert.True(_game.RunUntilScene("scn_menu", 2));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ThePauseMenu_OnceTheCampaignUnlocksTheSpeedUpOptions_SavesTheTogglesChangedOnResume()
	{
		Continue(campaigns =>
		{
			campaigns.CampaignBegin("ID_Campaign2");
			campaigns.ScenarioBegin("ID_LastStand");
		});
		PlayTheHandedOverCombat();

		// The second campaign's last stand has unlocked them: the player turns the automatic cherub over and resumes.
		GameMenuPopup menu = OpenPauseMenu();
		Assert.False(Named<TMP_Text>(menu, "_speedUpOptionsNotAllowedText").gameObject.activeSelf);
		Toggle autoCherub = Named<Toggle>(Named<ToggleContainer>(menu, "_autoCherubContainer"), "_toggle");
		Assert.True(autoCherub.interactable);
		bool isAutoCherub = !autoCherub.isOn;
		autoCherub.isOn = isAutoCherub;
		GameTestHost.Click(Named<GenericButton>(menu, "_cancelButton"));
		_game.Host.RunFrames(30);
		Assert.Empty(EngineLoop.Exceptions);

		// The next start reads it back.
		_game = _game.NextStart();
		_game.Start("scn_menu");
		Assert.Equal(isAutoCherub, Resolve<ApplicationParamsData>().IsAutoCherub);
	}

	// The board hands its combat over: the loading screen shows, the player presses Play and the combat begins.
	private void PlayTheHandedOverCombat()
	{
		UI_ScenarioLoader loadingScreen = _game.Find<UI_ScenarioLoader>();
		Assert.True(_game.RunUntilScene("scn_combat", 1000));
		Assert.True(_game.Host.RunUntil(() => loadingScreen.PlayButton.gameObject.activeSelf, 600));
		_game.Host.RunFrames(1);
		GameTestHost.Click(loadingScreen.PlayButton);
		_game.Host.RunFrames(60);
	}

	// The player clicks the combat's menu button: the pause menu opens.
	private GameMenuPopup OpenPauseMenu()
	{
		UI_OpenMenuPopup menuButton = _game.Find<UI_OpenMenuPopup>();
		GameTestHost.Click(menuButton);
		_game.Host.RunFrames(30);
		GameMenuPopup menu = menuButton.GetComponentInChildren<GameMenuPopup>();
		Assert.True(menu.IsOpen);
		return menu;
	}

	// A continued game: a new game whose campaign went on (as the combat scene moves it on and saves it), then the game
	// started again and continued (the menu's Continue loads the game scene).
	private void Continue(Action<CampaignManager> playedOn)
	{
		_game.Start("scn_game");
		_game.Host.RunFrames(2);
		CampaignManager campaigns = Resolve<CampaignManager>();
		playedOn(campaigns);
		Resolve<GameSerializer>().Save(campaigns, Resolve<CombatDataFactory>().Create());
		_game = _game.NextStart();
		_game.Start("scn_game");
	}

	// The player clicks the board's world map button, shown on the board, and the map's animation plays.
	private void OpenWorldMap()
	{
		GenericButton mapButton = _game.Button("_explorationMapButton");
		Assert.True(mapButton.gameObject.activeInHierarchy);
		GameTestHost.Click(mapButton);
		_game.Host.RunFrames(90);
	}

	private T Resolve<T>()
	{
		return _game.Host.Resolve<T>();
	}

	// The view's part of that type on the object the scene names so.
	private static T Named<T>(Component view, string name) where T : Component
	{
		return view.gameObject.GetComponentsInChildren<T>(true).Single(part => part.name == name);
	}

	private static void AssertPage(UI_GameplayConversationDisplayDetails side, string speaker, string text)
	{
		Assert.True(side.gameObject.activeSelf);
		Assert.Equal((speaker, text), (side.Caption.text, side.Message.text));
	}
}
