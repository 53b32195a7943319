// Player step a scenario flow handler waits for, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum HandlerType
    {
        None,
        RollDice,
        AssignDice,
        EndAssign,
        ShowCp,
        ReRoll,
        GetAllCP,
        AttackTarget,
        ChooseTarget
    }
}
