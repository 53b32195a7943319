// Rule switch a scenario turns on, parsed from the scenario table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public enum ScenarioConfig
    {
        NoActionPhase,
        NoApplyEffectsPhase,
        NoAssignDicePhase,
        NoRollingDicePhase,
        NoBootyPhase,
        NoCommandPoints,
        NoDiceModificators,
        NoEndAssignButton,
        NoGenerateMapProps,
        NoInitiative,
        NoLose,
        NoUndo,
        Traitor
    }
}
