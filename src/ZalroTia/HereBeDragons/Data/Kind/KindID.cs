// A side of a combat, read from the kind table.
namespace ZalroTia.HereBeDragons.Data.Kind
{
    /// <summary>
    /// First, Second and Third are 0, 1 and 2: they double as the index of the kind in the players and
    /// kind lists. None lies outside that range.
    /// </summary>
    public enum KindID
    {
        None = -1,
        First = 0,
        Second,
        Third
    }
}
