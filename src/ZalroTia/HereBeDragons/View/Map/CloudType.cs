/*
 * Four cloud kinds, numbered 0 to 3; CloudA is the default.
 */
namespace ZalroTia.HereBeDragons.View.Map
{
    public enum CloudType
    {
        CloudA,
        CloudB,
        Rain,
        Storm
    }
}
