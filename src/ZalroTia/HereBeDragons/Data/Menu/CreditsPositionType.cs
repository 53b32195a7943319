// Column a credits entry belongs to, parsed from the credits table.
namespace ZalroTia.HereBeDragons.Data.Menu
{
    public enum CreditsPositionType
    {
        Left,
        Right
    }
}
