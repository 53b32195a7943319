/*
 * Four corner positions; TopRight is 0 and TopLeft is 1.
 */
namespace ZalroTia.HereBeDragons.View
{
    public enum EuropeWorldPosition
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }
}
