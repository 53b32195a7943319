// Which side an action effect reaches, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public enum ActionScopeType
    {
        None,
        All,
        AllBesidesEnvironments,
        AllBesidesKindOwner,
        Ally,
        Enemy,
        Caller,
        Mankind,
        Monsterkind
    }
}
