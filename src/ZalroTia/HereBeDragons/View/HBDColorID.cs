/*
 * Color identifiers numbered implicitly from Increase at 0 to InitiativeSideInactive at 22,
 * twenty-three in total; inserting a member changes the value of every member after it.
 */
namespace ZalroTia.HereBeDragons.View
{
    public enum HBDColorID
    {
        Increase,
        Decrease,
        Max,
        Half,
        Min,
        ActionExecute,
        ActionPrepareToExecute,
        ActionDisabled,
        HighlightDiceSlot,
        DiceWelcome,
        ConditionFullfiled,
        Font,
        BonusColor,
        SkillIcon,
        ActionPrepareToExecuteBackground,
        ActionDisabledBackground,
        StatsModifier,
        StatsInactive,
        CurrentPhase,
        CurrentScenario,
        Ignored,
        InitiativeSideActive,
        InitiativeSideInactive
    }
}
