// The host's job: it runs the project context and the intro, and reaches the menu with the shipped tables.
using UnityEngine;
using Xunit;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;

public class HostTests
{
	[Fact]
	public void Runs_the_intro_and_reaches_the_menu_with_the_shipped_tables_imported()
	{
		using (var game = new GameTestHost())
		{
			game.Start();

			Assert.True(game.RunUntilScene("scn_menu"));
			game.Host.RunFrames(60);
			Assert.Contains(game.Host.Resolve<CampaignManager>().AllCampaigns, campaign => campaign.Id == "ID_BeforeCampaign1");
			Assert.NotEmpty(game.Host.Resolve<HBDLocaleManager>().GetString("STR_NewGame"));
			Assert.Empty(EngineLoop.Exceptions);
		}
	}
}
