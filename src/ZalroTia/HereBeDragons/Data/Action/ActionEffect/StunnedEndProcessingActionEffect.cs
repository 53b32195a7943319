namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    /// <summary>
    /// Effect that removes the stunned modifier if the stunned modifier count is 0.
    /// </summary>
    public class StunnedEndProcessingActionEffect : BaseActionEffect
    {
        /// <summary>
        /// Not aimed at anything, so range and scope are both None.
        /// </summary>
        public StunnedEndProcessingActionEffect() : base(ActionRangeType.None, ActionScopeType.None)
        {

        }

        /// <summary>
        /// Hides object.ToString with new; calls through a base-typed reference get the object
        /// default.
        /// </summary>
        public new string ToString()
        {
            return "StunnedEndProcessingActionEffect";
        }
    }
}
