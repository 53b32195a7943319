/*
 * Integer ids 0 to 3, one for each named shake kind.
 */
namespace ZalroTia.HereBeDragons.View
{
    public class ShakeConsts
    {
        public const int Gun = 0;
        public const int Hit = 1;
        public const int Explode = 2;
        public const int Roll = 3;
    }
}
