// How many targets an action effect reaches, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public enum ActionRangeType
    {
        None,
        Self,
        Any,
        AnyBesidesSelf,
        All,
        AllBesidesSelf,
        Random
    }
}
