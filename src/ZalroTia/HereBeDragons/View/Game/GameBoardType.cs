/*
 * Board types with explicit values 0 to 9, so each board's number stays fixed whatever the
 * declaration order.
 */
namespace ZalroTia.HereBeDragons.View.Game
{
    public enum GameBoardType
    {
        BigEurope = 0,
        EuropeNear = 1,
        FaroeIslands = 2,
        Iceland = 3,
        Greenland = 4,
        Gibraltar = 5,
        Azores = 6,
        Madeira = 7,
        CanaryIslands = 8,
        CapeVerde = 9
    }
}
