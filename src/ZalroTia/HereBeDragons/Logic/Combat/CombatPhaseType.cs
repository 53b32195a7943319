// Phases of a combat round, declared in play order: StandardCombatRules.SetupCombatPhases lists them
// by value and MainCombatState walks that list, wrapping at End.
namespace ZalroTia.HereBeDragons.Logic.Combat
{
    public enum CombatPhaseType
    {
        BeginTurn,
        ApplySkillEffects,
        RollingDice,
        AssignDice,
        Upkeep,
        Salvo,
        ExecuteAction,
        EndTurn,
        End,
        None
    }
}
