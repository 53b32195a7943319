// What a modifier comes from.
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public enum ModifierSourceType
    {
        ActionEffect,
        RandomImpactEnvironmentEffect,
        SixDieEffect
    }
}
