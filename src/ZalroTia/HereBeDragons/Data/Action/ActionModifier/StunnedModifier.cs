namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    /// <summary>
    /// Marker modifier with no data and the long 10000 duration.
    /// </summary>
    public class StunnedModifier : BaseModifier
    {
        public StunnedModifier() : base(10000)
        {
        }
    }
}
