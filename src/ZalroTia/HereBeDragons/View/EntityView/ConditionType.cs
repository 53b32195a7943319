/*
 * Five condition kinds, numbered 0 to 4; Normal is the default.
 */
namespace ZalroTia.HereBeDragons.View.EntityView
{
    public enum ConditionType
    {
        Normal,
        Bonus,
        Special,
        Malus,
        Requirement
    }
}
