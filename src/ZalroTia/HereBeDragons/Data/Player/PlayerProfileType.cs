// Who plays a kind, parsed from the kind table.
namespace ZalroTia.HereBeDragons.Data.Player
{
    public enum PlayerProfileType
    {
        Human,
        AI
    }
}
