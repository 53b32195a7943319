// Way a damage effect is dealt, parsed from the design tables.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public enum DamageActionEffectType
    {
        Normal,
        Melee,
        Sniper,
        Charge,
        Scare,
        Spawn
    }
}
