using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Combat.Awards;
using ZalroTia.HereBeDragons.Data.Condition;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Hero;
using ZalroTia.HereBeDragons.View.ObstaclePath;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
  public class CampaignIDs
  {
    public const string ID_StandardGameStartCampaignId = "ID_BeforeCampaign1";
  }
}
