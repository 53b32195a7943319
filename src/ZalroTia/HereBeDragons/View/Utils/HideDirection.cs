/*
 * Four hide directions, numbered 0 to 3; Left is the default.
 */
namespace ZalroTia.HereBeDragons.View.Utils
{
    public enum HideDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
