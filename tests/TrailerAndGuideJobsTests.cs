// The trailer's and the monster guide's jobs: the trailer started by its name from the host plays through to
// its end; the guide, browsed from the campaign board's button, lists the entries up to the campaign's progress, and in
// combat opens on the entry the scenario flow names.
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Trailer;
using ZalroTia.HereBeDragons.View.Utils;

public class TrailerAndGuideJobsTests
{
	[Fact]
	public void Trailer_StartedByName_SailsTheFlagshipHome_FliesOverTheBattles_AndEndsOnTheCherubBlowingInTheTitle()
	{
		using (var game = new GameTestHost())
		{
			game.Start("scn_trailer");
			ColumbusShip ship = game.Find<ColumbusShip>();
			BattleCameraTarget camera = game.Find<BattleCameraTarget>();
			BattleOne battle = game.Find<BattleOne>();

			// The cherub idles once it has blown in the title at its flight's end, the last of the trailer.
			Assert.True(game.Host.RunUntil(() => camera.Cherub.AnimationState.GetCurrent(0)?.Animation.Name == "idle", GameTestHost.DefaultMaxFrames));
			Assert.Equal((100f, 30f), (ship.transform.position.x, ship.transform.position.y));

			// The battles fight on: the ship and the tritons keep playing new animations.
			var shipAnimation = battle.Ship.SkeletonAnimation.AnimationState.GetCurrent(0);
			var tritonAnimation = battle.Triton1.SkeletonAnimation.AnimationState.GetCurrent(0);
			game.Host.RunFrames(3 * 60);
			Assert.NotSame(shipAnimation, battle.Ship.SkeletonAnimation.AnimationState.GetCurrent(0));
			Assert.NotSame(tritonAnimation, battle.Triton1.SkeletonAnimation.AnimationState.GetCurrent(0));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	[Fact]
	public void MonsterGuide_FromTheBoard_ListsOnlyTheEntriesUpToTheProgress_AndShowsTheChosenOne()
	{
		using (var first = new GameTestHost())
		{
			// FirstBlood won, the mermaid reef reached: the hydra's lair (the second campaign's) is not.
			first.Start("scn_game");
			first.Host.RunFrames(2);
			CampaignManager campaigns = first.Host.Resolve<CampaignManager>();
			campaigns.ScenarioBegin("ID_FirstBlood");
			campaigns.ScenarioCompleted();
			first.Host.Resolve<GameSerializer>().Save(campaigns, first.Host.Resolve<CombatDataFactory>().Create());
			using (GameTestHost game = first.NextStart())
			{
				game.Start("scn_game");
				game.Host.RunFrames(60);
				UI_MenuMonsterGuide guide = game.Find<UI_MenuMonsterGuide>();

				GameTestHost.Click(game.Button("_monsterGuideButton"));
				game.Host.RunFrames(30);

				Assert.True(guide.IsOpen);
				TextButton[] entries = guide.gameObject.GetComponentsInChildren<TextButton>(true);
				Assert.Equal(new[] { "I. Shark", "II. Mermaid" }, entries.Select(entry => entry.GetComponentInChildren<TMP_Text>().text));
				GameTestHost.Click(entries[1]);
				Assert.Equal(("Mermaid", "A charmed action does nothing until a die breaks the charm."),
					(Text(guide, "_title"), Text(guide, "_label")));
				Assert.Empty(EngineLoop.Exceptions);
			}
		}
	}

	[Fact]
	public void MonsterGuide_InCombat_OpensOnTheEntryTheScenarioFlowNames_AndTheSalvoWaitsTillItIsRead()
	{
		using (var game = new GameTestHost())
		{
			CombatPlayer player = new CombatPlayer(game);
			player.Start("ID_BeforeCampaign1", "ID_FirstBlood");
			CombatData data = player.Fsm.CombatData;
			UI_GameMonsterGuide guide = player.Find<UI_GameMonsterGuide>();

			// The first blood's flow names the shark's entry at the first salvo.
			Assert.True(player.PlayUntil(() => guide.IsOpen));
			Assert.Equal((0, CombatPhaseType.Salvo), (data.CurrentTurn, data.CombatPhase));
			Assert.Equal(("Shark", "A high die makes the bite twice as strong.", "Bite", "Chapter I"),
				(Text(guide, "_title"), Text(guide, "_label"), Text(guide, "_effectHeader"), Text(guide, "_chapter")));

			// The salvo waits for the reader; accepted, the player aims.
			game.Host.RunFrames(120);
			Assert.Null(player.HumanRequest);
			GameTestHost.Click(CombatPlayer.Field<GenericButton>(guide, "_acceptButton"));
			Assert.False(guide.IsOpen);
			Assert.True(player.WaitUntil(() => player.HumanRequest is ZalroTia.HereBeDragons.Logic.Combat.Request.SingleAssignSalvoRequest));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}

	// The text of the view's own part so named.
	private static string Text(Component view, string name)
	{
		return view.gameObject.GetComponentsInChildren<TMP_Text>(true).Single(text => text.name == name && text.transform.parent == view.transform).text;
	}
}
