/*
 * Four floating-text kinds, numbered 0 to 3; Attack is the default.
 */
namespace ZalroTia.HereBeDragons.View
{
    public enum HBDFloatingTextID
    {
        Attack,
        Defence,
        HP,
        CP
    }
}
