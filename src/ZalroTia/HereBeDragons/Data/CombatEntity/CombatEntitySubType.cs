// Rank of a combat entity, parsed from the entity table.
namespace ZalroTia.HereBeDragons.Data.CombatEntity
{
    public enum CombatEntitySubType
    {
        None,
        Basic,
        Master
    }
}
