// Player interaction a scenario flow can block, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum InteractionType
    {
        Drag,
        ActionHover,
        EndAssign,
        CpViewButton,
        AttackTarget,
        BootyWindow
    }
}
