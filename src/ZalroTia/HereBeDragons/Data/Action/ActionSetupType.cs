// Special setup of a combat action, parsed from the action table.
namespace ZalroTia.HereBeDragons.Data.Action
{
    public enum ActionSetupType
    {
        Normal,
        HiveSetup,
        HiveAction,
        HiveStunned,
        LifeLink,
        Swarm,
        ParticipateByAction
    }
}
