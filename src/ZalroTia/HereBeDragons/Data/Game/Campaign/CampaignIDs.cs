/*
 * Holds, as a constant, the id of the campaign a standard new game starts with.
 */
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
  public class CampaignIDs
  {
    public const string ID_StandardGameStartCampaignId = "ID_BeforeCampaign1";
  }
}
