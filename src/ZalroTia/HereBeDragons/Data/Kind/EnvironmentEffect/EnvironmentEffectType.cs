// Kind of an environment effect, parsed from the environment effect table.
namespace ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect
{
    public enum EnvironmentEffectType
    {
        HealthImpact,
        EveryTurnImpact,
        DiceRandomImpact,
        PhaseRandomImpact,
        StatsRandomImpact,
        Offering
    }
}
