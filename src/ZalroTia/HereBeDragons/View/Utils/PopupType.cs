/*
 * Four popup kinds, numbered 0 to 3; Question is the default.
 */
namespace ZalroTia.HereBeDragons.View.Utils
{
    public enum PopupType
    {
        Question,
        Warning,
        Message,
        Uninteractive
    }
}
