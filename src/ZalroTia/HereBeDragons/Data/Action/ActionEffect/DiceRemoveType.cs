// Which dice a dice-remove effect takes away, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public enum DiceRemoveType
    {
        None,
        Attack,
        Defence
    }
}
