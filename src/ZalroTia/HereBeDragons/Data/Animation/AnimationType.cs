// Animation a view plays, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Animation
{
    /// <summary>
    /// Idle is 0, the default of an unset animation.
    /// </summary>
    public enum AnimationType
    {
        Idle,
        Attack,
        Melee,
        Sniper,
        Charge,
        ScareAttack,
        SpawnAttack,
        Wound,
        Dead,
        TransitionToDead,
        Explosion,
        HealBegin,
        HealEnd,
        AimBegin,
        AimIdle,
        AimEnd,
        MoveBegin,
        MoveEnd,
        Positive,
        Negative
    }
}
