// Kind of an activity, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action.Activity
{
    public enum ActivityType
    {
        Base,
        Offering
    }
}
