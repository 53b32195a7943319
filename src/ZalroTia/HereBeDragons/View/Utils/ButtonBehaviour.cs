/*
 * Explicit values: Accept 0 is the default, Cancel 1, Decline 2.
 */
namespace ZalroTia.HereBeDragons.View.Utils
{
    public enum ButtonBehaviour
    {
        Accept = 0,
        Cancel = 1,
        Decline = 2,
    }
}
