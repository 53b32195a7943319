/*
 * Four screen corners, numbered 0 to 3; TopLeft is the default.
 */
namespace ZalroTia.HereBeDragons.View.Combat
{
    public enum UIPositionRootType
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
