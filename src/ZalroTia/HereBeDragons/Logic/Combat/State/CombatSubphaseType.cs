/*
 * Combat subphases, numbered 0 to 5; None is the zero default.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat.State
{
    public enum CombatSubphaseType
    {
        None,
        BootyPhase,
        Resurrection,
        StatsEffect,
        Finish,
        Defeat
    }
}
