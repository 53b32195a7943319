// Where a die assigned during the booty phase goes.
namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public enum AssignDiceTypeInBootyState
    {
        None,
        Chest,
        HealCombatEntity,
        StayOnActivity,
        Treasure
    }
}
