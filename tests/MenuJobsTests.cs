// The start, the intro and the main menu's jobs: from the host's start with the shipped tables, the player
// taps, clicks and picks through the views; the tests read what the game shows or saves.
using System.IO;
using System.Linq;
using Evsalor.DreamHome.View.Menu;
using HereBeDragons.Video;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Menu;
using ZalroTia.HereBeDragons.View.ScenarioConversation;
using ZalroTia.HereBeDragons.View.StartApp;

/// <summary>
/// Each test builds its own GameTestHost in a using block, so it is disposed when the test ends.
/// Tests that check what a later start reads get a second host from NextStart on the first one,
/// after the first has written its save or settings.
/// </summary>
public class MenuJobsTests
{
	[Fact]
	public void Intro_PlaysItsClip_ThenGoesOnToTheMenu()
	{
		using (var game = new GameTestHost())
		{
			game.Start();
			UI_GameIntro intro = game.Find<UI_GameIntro>();
			VideoController video = game.Find<VideoController>();

			// Sixty frames let the intro begin its clip, which is checked while the scene is still
			// scn_intro, before RunUntilScene waits for the menu.
			game.Host.RunFrames(60);

			Assert.True(video.IsPlaying());
			Assert.Same(intro.IntroClip, video.VideoToPlay);
			Assert.Equal("scn_intro", game.Host.SceneName);
			Assert.True(game.RunUntilScene("scn_menu"));
			// Each test ends on an empty EngineLoop.Exceptions, so an error raised while the
			// frames ran fails it even when the state it reads looks right.
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void Intro_ATapSkipsIt()
	{
		using (var game = new GameTestHost())
		{
			game.Start();
			// Ten frames, fewer than the sixty above, so the tap lands early in the intro.
			game.Host.RunFrames(10);

			// The tap goes straight to the intro's pointer handler. One frame later the scene must
			// already be the menu, with no waiting loop.
			game.Find<UI_GameIntro>().OnPointerDown(new PointerEventData(EventSystem.current));
			game.Host.RunFrames(1);

			Assert.Equal("scn_menu", game.Host.SceneName);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Menu_ShowsItsLabelsInTheCurrentLanguage_AndContinueOnlyWithASavedGame(bool hasSave)
	{
		using (var game = new GameTestHost())
		{
			if (hasSave)
			{
				// The test writes an empty file, so only the file's presence differs between the
				// two cases.
				File.WriteAllText(Path.Combine(game.DataPath, "game.cjc"), "");
			}

			StartMenu(game);

			// The three labels are compared as one tuple, so a failing run shows all of them at
			// once.
			Assert.Equal(("New game", "Options", "Credits"), (Text(game, "_tNewGame"), Text(game, "_tOptions"), Text(game, "_tCredits")));
			Assert.Equal(hasSave, game.Button("_continueButton").gameObject.activeSelf);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void NewGame_WithASave_AsksFirst_ThenClearsIt_AndBeginsTheStartCampaignOnTheBoard()
	{
		using (var first = new GameTestHost())
		{
			// SaveGame writes the save with the first host. The second host from NextStart finds
			// it, so the menu starts with a save present.
			SaveGame(first, false);
			using (var game = first.NextStart())
			{
				StartMenu(game);

				GameTestHost.Click(game.Button("_newGameButton"));
				// After one frame the question shows and nothing has changed yet: the scene is
				// still the menu and the save file is still on disk.
				game.Host.RunFrames(1);

				Assert.Equal("Start a new game? Your saved voyage will be lost.", Text(game, "_label"));
				Assert.Equal("scn_menu", game.Host.SceneName);
				Assert.True(File.Exists(Path.Combine(game.DataPath, "game.cjc")));

				// Only accepting removes the save and loads the board, which is checked after
				// RunUntilScene.
				GameTestHost.Click(game.Button("_acceptButton"));

				Assert.True(game.RunUntilScene("scn_game"));
				Assert.False(File.Exists(Path.Combine(game.DataPath, "game.cjc")));
				// The start campaign's prolog opens with the chancellor.
				UI_GameplayConversationRenderer conversation = game.Host.Resolve<UI_GameplayConversation>().Renderer;
				// RunUntil polls the displayed message for up to 600 frames. The null-conditional
				// keeps the check false until a conversation is displayed.
				Assert.True(game.Host.RunUntil(() => conversation.CurrentDisplayDetails?.Message.text == "The king wants the sea charted. Will you sail?", 600));
				Assert.Equal("ID_BeforeCampaign1", game.Host.Resolve<CampaignManager>().GetCurrentCampaignData().Id);
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void NewGame_WithoutASave_LoadsTheBoardWithoutAsking()
	{
		using (var game = new GameTestHost())
		{
			StartMenu(game);

			GameTestHost.Click(game.Button("_newGameButton"));
			// Without a save there is no question: one frame after the click the scene is already
			// scn_game.
			game.Host.RunFrames(1);

			Assert.Equal("scn_game", game.Host.SceneName);
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Continue_LoadsTheSavedCampaignOntoTheBoard_OrTheEndScreenOfAnEndedStory(bool isStoryEnded)
	{
		using (var first = new GameTestHost())
		{
			// isStoryEnded chooses between a save at the hydra lair and one where the last stand
			// was completed and the third campaign begun.
			SaveGame(first, isStoryEnded);
			using (var game = first.NextStart())
			{
				StartMenu(game);

				GameTestHost.Click(game.Button("_continueButton"));

				Assert.True(game.RunUntilScene("scn_game"));
				// The end screen is found by its child named Renderer, searching inactive children
				// too, because it stays hidden unless the story has ended.
				GameObject endScreen = game.Find<UI_EndGameView>().gameObject.GetComponentsInChildren<Transform>(true).First(child => child.name == "Renderer").gameObject;
				// The board hands the saved combat scenario over to combat: the loading screen names it.
				game.Host.RunUntil(() => endScreen.activeSelf || Text(game, "CampaignLabel") != "", 600);
				Assert.Equal(isStoryEnded, endScreen.activeSelf);
				// An ended story leaves both labels empty. Otherwise they name the saved campaign
				// and scenario.
				Assert.Equal(isStoryEnded ? ("", "") : ("The Azores", "2.1 The hydra lair"), (Text(game, "CampaignLabel"), Text(game, "ScenarioLabel")));
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void Options_ChangingTheLanguage_RelabelsTheMenu_AndIsSavedForTheNextStart()
	{
		using (var first = new GameTestHost())
		{
			StartMenu(first);
			OpenOptions(first);

			// Setting the dropdown's value relabels the menu at once, with no frame run; 1 is the
			// second entry of the language list.
			first.Find<LanguageSetter>().Dropdown.value = 1;

			Assert.Equal("Nowa gra", Text(first, "_tNewGame"));
			using (var game = first.NextStart())
			{
				StartMenu(game);

				Assert.Equal("Nowa gra", Text(game, "_tNewGame"));
				Dropdown languages = game.Find<LanguageSetter>().Dropdown;
				// On the next start, the language list itself is labelled in the chosen language.
				Assert.Equal(new[] { "Angielski", "Polski" }, languages.options.Select(option => option.text));
				Assert.Equal(1, languages.value);
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void Options_ResolutionAndWindowedMode_AreSetAndSavedForTheNextStart()
	{
		using (var first = new GameTestHost())
		{
			StartMenu(first);
			OpenOptions(first);
			ResolutionSetter screen = first.Find<ResolutionSetter>();

			// Index 0 gives 1280 by 720 at full screen. Turning the windowed toggle on keeps the
			// size and turns full screen off.
			screen.ResulotionDropdown.value = 0;
			Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
			screen.WindowedToggle.isOn = true;
			Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

			using (var game = first.NextStart())
			{
				StartMenu(game);
				OpenOptions(game);

				screen = game.Find<ResolutionSetter>();
				Assert.Equal((0, true), (screen.ResulotionDropdown.value, screen.WindowedToggle.isOn));
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void Options_MusicVolumeAndSoundMute_AreSavedForTheNextStart()
	{
		using (var first = new GameTestHost())
		{
			StartMenu(first);
			OpenOptions(first);
			UI_VolumeControl[] volumes = first.Find<AudioReferences>().UIVolumeControl;

			// As the reads after the next start show, the first volume control is music and the
			// second is sound. Muting sound saves its slider as 0 while the manager keeps IsMuted
			// true.
			volumes[0].VolumeSlider.value = 0.4f;
			GameTestHost.Click(volumes[1].MuteButton);
			// The options screen's close hides it again.
			GameTestHost.Click(first.Button("OptionsCloseButton"));
			Assert.False(first.Find<OptionsMenuScreenManager>().Renderer.activeSelf);

			using (var game = first.NextStart())
			{
				StartMenu(game);

				volumes = game.Find<AudioReferences>().UIVolumeControl;
				HBDAudioManager audio = game.Host.Resolve<HBDAudioManager>();
				Assert.Equal((0.4f, 0f), (volumes[0].VolumeSlider.value, volumes[1].VolumeSlider.value));
				Assert.Equal((0.4f, false, true), (audio.MusicVolume.Volume, audio.MusicVolume.IsMuted, audio.SoundVolume.IsMuted));
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void Credits_ShowTheCreditsTable_InItsOrder()
	{
		using (var game = new GameTestHost())
		{
			StartMenu(game);
			UI_CreditsView credits = game.Find<UI_CreditsView>();
			// Before the click, thirty frames pass and the credits view's renderer is still not
			// shown.
			game.Host.RunFrames(30);
			Assert.False(CombatPlayer.IsShown(credits, "_renderer"));

			GameTestHost.Click(game.Button("CreditsButton"));
			game.Host.RunFrames(30);

			// The column joins the table in order: each title in a style tag, its names after it
			// separated by br tags, and a blank line between sections.
			Assert.Equal("<style=CreditsTitle\">Game design</style><br>Zalrotia<br><br>"
				+ "<style=CreditsTitle\">Programming</style><br>Zalrotia<br>Evsalor<br><br>"
				+ "<style=CreditsTitle\">Thanks</style><br>Every sailor who tried the game", Text(game, "_column1"));
			Assert.True(credits.IsOpen && CombatPlayer.IsShown(credits, "_renderer"));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void Quit_EndsTheProgram()
	{
		using (var game = new GameTestHost())
		{
			StartMenu(game);

			GameTestHost.Click(game.Button("_quitButton"));

			// QuitRequested is read right after the click, with no frame run.
			Assert.True(EngineLoop.QuitRequested);
		}
	}

	// The player clicks the menu's Options button; the options screen shows its controls.
	private static void OpenOptions(GameTestHost game)
	{
		GameTestHost.Click(game.Button("OptionsButton"));
		// One frame lets the options screen become active before the check.
		game.Host.RunFrames(1);
		Assert.True(game.Find<OptionsMenuScreenManager>().Renderer.activeSelf);
	}

	private static void StartMenu(GameTestHost game)
	{
		game.Start();
		Assert.True(game.RunUntilScene("scn_menu"));
		// After the menu scene is reached, one more frame runs before the tests read labels or
		// press buttons.
		game.Host.RunFrames(1);
	}

	// A game saved at the second campaign's hydra lair, or won at its last stand (the story has ended), as the combat
	// scene saves it.
	private static void SaveGame(GameTestHost game, bool isStoryEnded)
	{
		// The save is made by starting the game scene directly, skipping the intro and the menu.
		game.Start("scn_game");
		CampaignManager campaigns = game.Host.Resolve<CampaignManager>();
		campaigns.CampaignBegin("ID_Campaign2");
		campaigns.ScenarioBegin(isStoryEnded ? "ID_LastStand" : "ID_HydraLair");
		// Create runs while the chosen scenario is current. For an ended story, the scenario is
		// then completed and the third campaign begun before saving.
		CombatData combatData = game.Host.Resolve<CombatDataFactory>().Create();
		if (isStoryEnded)
		{
			campaigns.ScenarioCompleted();
			campaigns.CampaignBegin("ID_Campaign3");
		}
		// The save holds both the campaign state and the combat data; Continue on the next start
		// loads it.
		game.Host.Resolve<GameSerializer>().Save(campaigns, combatData);
	}

	private static string Text(GameTestHost game, string name)
	{
		// First throws if no TMP_Text has that name, and takes the first one found when several
		// share it.
		return game.FindAll<TMP_Text>().First(text => text.name == name).text;
	}
}
