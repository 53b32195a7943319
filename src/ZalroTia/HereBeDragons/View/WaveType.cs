/*
 * Seven wave kinds, numbered 0 to 6; Wave is the default.
 */
namespace ZalroTia.HereBeDragons.View
{
    public enum WaveType
    {
        Wave,
        Bubble1,
        Bubble2,
        Bubble3,
        Bubble4,
        ExplosiveStain,
        TrailerWave
    }
}
