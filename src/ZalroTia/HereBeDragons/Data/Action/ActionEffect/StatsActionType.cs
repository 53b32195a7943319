// Which stat a stats effect changes, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public enum StatsActionType
    {
        Attack,
        Defence,
        PreferHigher
    }
}
