// Ability bought with command points, parsed from the design tables.
namespace ZalroTia.HereBeDragons.Data.Kind.CP
{
    public enum CommandPointsAbilityType
    {
        None,
        Reroll,
        IncreaseDiceValue,
        DecreaseDiceValue,
        ExecuteAction,
        Heal
    }
}
