// The dev mode's jobs as a developer meets them: the host runs the game scene, the dev mode's toggle shows
// its panel, and the tests act through its views (dropdown, buttons, the talk-head tester's inspector buttons); the
// combat scene's log lists the combat and its exit button leaves for the dev hub.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Xunit;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.DevMode;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Game.DevMode;
using ZalroTia.HereBeDragons.View.ScenarioConversation;

public class DevModeJobsTests : IDisposable
{
	private readonly GameTestHost _game = new GameTestHost();

	public void Dispose()
	{
		_game.Dispose();
	}

	[Fact]
	public void TheDevHub_JumpsToTheScenarioChosenInTheCampaignChosen_SavesIt_AndTheBoardLeavesForItsCombat()
	{
		// A new game, its prolog's first page waiting for the player.
		_game.Start("scn_game");
		UI_GameplayConversation conversation = _game.Host.Resolve<UI_GameplayConversation>();
		Assert.True(_game.Host.RunUntil(() => conversation.Renderer.Popup.IsShow, 300));
		UI_GameDevModePanel panel = OpenDevMode();
		UI_DevHubManager hub = panel.UiDevHubManager;
		Assert.Equal(new[] { "1. Before the voyage (ID_BeforeCampaign1)", "2. The Azores (ID_Campaign2)", "-- The Sea of Darkness (ID_Campaign3)" }, hub.Dropdown.options.Select(option => option.text));

		// The second campaign chosen, its scenarios are listed; the developer clicks the fourth.
		hub.Dropdown.value = 1;
		_game.Host.RunFrames(1);
		Assert.Equal(new[] { "2.1 The hydra lair", "Shore leave", "The council", "2.4 The last stand" },
			hub.HubCampaign.HubButtons.Select(button => button.gameObject.GetComponentsInChildren<TMP_Text>(true)[0].text));
		string save = Path.Combine(_game.DataPath, "game.cjc");
		Assert.False(File.Exists(save));
		GameTestHost.Click(hub.HubCampaign.HubButtons[3]);

		CampaignManager campaigns = _game.Host.Resolve<CampaignManager>();
		Assert.Equal(("ID_Campaign2", "ID_LastStand"), (campaigns.GetCurrentCampaignData().Id, campaigns.GetCurrentScenarioData().Id));
		Assert.True(File.Exists(save));
		Assert.False(panel.gameObject.activeSelf || conversation.Renderer.Popup.IsShow);

		// The board starts again there: the scenario's banner, then its combat behind the loading screen.
		TMP_Text banner = _game.Host.Resolve<UI_ScrollBanner>().GetComponentInChildren<TMP_Text>();
		Assert.True(_game.Host.RunUntil(() => banner.text == "Fins in the fog", 100));
		UI_ScenarioLoader loadingScreen = _game.Find<UI_ScenarioLoader>();
		Assert.True(_game.Host.RunUntil(() =>
		{
			if (conversation.Renderer.Popup.IsShow)
			{
				conversation.Button.onClick.Invoke();
			}
			return _game.Host.SceneName == "scn_combat";
		}, 3000));
		Assert.Equal(("The Azores", "2.4 The last stand"), (loadingScreen.CampaignLabel.text, loadingScreen.ScenarioLabel.text));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheTalkHeadTester_ShowsEachTalkHead_ItsInspectorButtonsMake()
	{
		_game.Start("scn_game");
		_game.Host.RunFrames(2);
		UI_GameDevModePanel panel = OpenDevMode();
		panel.CharacterGeneratorToggle.isOn = true;
		TalkHeadTester tester = panel.TalkHeadTester;
		SkeletonGraphic portrait = tester.GetComponent<SkeletonGraphic>();
		Assert.True(tester.gameObject.activeInHierarchy);

		// Applied data: each profession (the priest by gender) has its skin, the look its parts.
		string look = "0,1," + string.Join(",", Enumerable.Repeat(2, 27));
		foreach ((string character, string skin) in new[] { ("0,0", "captain"), ("1,1", "cook"), ("0,2", "knight"), ("0,3", "priest"), ("1,3", "F_priest"), ("1,4", "default") })
		{
			tester.DataResult = look + ";" + character;
			tester.ApplyData();
			Assert.Equal((skin, "head3", look + ";" + character), (portrait.Skeleton.Skin.Name, Shown(portrait.Skeleton, "head"), tester.DataResult));
		}

		// Randomized: a new talk head, shown as its data says; generated as a ghost: tinted.
		tester.Randomize();
		Assert.NotEqual(look, tester.DataResult.Split(';')[0]);
		Assert.Equal("head" + (int.Parse(tester.DataResult.Split(',', ';')[5]) + 1), Shown(portrait.Skeleton, "head"));
		tester.CharacterPresetType = ZalroTia.HereBeDragons.Data.Character.CharacterPresetType.Ghost;
		tester.Generate();
		Assert.Equal(new Color(0x72 / 255f, 0xBD / 255f, 0xF3 / 255f, 1f), portrait.color);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCombatLog_ListsTheSalvosFired_AndItsExitLeavesForTheDevHub()
	{
		CombatPlayer player = new CombatPlayer(_game);
		player.Start("ID_BeforeCampaign1", "ID_FirstBlood");
		UI_CombatLog log = player.Find<UI_CombatLog>();

		// The first turn's salvos, the caravel's at the shark and the shark's back, each with its attack, defence and wounds.
		Assert.True(player.PlayUntil(() => player.Fsm.CombatData.CurrentTurn == 1));
		Assert.Equal("[Salvo] STR_Caravel(Atk 3)->STR_Shark(Def 0). STR_Shark gets 3 wounds\n"
			+ "[Salvo] STR_Shark(Atk 3)->STR_Caravel(Def 1). STR_Caravel gets 2 wounds\n", log.LogText.text);

		log.ExitButton.onClick.Invoke();
		_game.Host.RunFrames(1);
		Assert.Equal("scn_devhub", _game.Host.SceneName);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// The developer turns the dev mode's toggle on, which shows its panel.
	private UI_GameDevModePanel OpenDevMode()
	{
		_game.Find<UI_GameDevModeMain>().DevModeToggle.isOn = true;
		_game.Host.RunFrames(1);
		UI_GameDevModePanel panel = _game.Host.Resolve<UI_GameDevModePanel>();
		Assert.True(panel.gameObject.activeInHierarchy);
		return panel;
	}

	// The name of the attachment the portrait's slot shows (the Spine runtime keeps it internal).
	private static string Shown(Skeleton skeleton, string slotName)
	{
		var attachment = (Attachment)typeof(Slot).GetField("attachment", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(skeleton.FindSlot(slotName));
		return attachment?.Name;
	}
}
