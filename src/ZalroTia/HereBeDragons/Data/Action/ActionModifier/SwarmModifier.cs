namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    /// <summary>
    /// Marker modifier with no data and the long 10000 duration.
    /// </summary>
    public class SwarmModifier : BaseModifier
    {
        public SwarmModifier() : base(10000)
        {
        }
    }
}
