// Kind of a scenario flow block, parsed from the scenario flow table.
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public enum ScenarioFlowContentType
    {
        /// <summary>
        /// Value 0, so an unset field of this type reads as None.
        /// </summary>
        None,
        Popup,
        Relocate,
        /// <summary>
        /// This and the next six kinds each match a StandardGameRules method that edits the
        /// mankind's command point abilities.
        /// </summary>
        AddCPAbility,
        RemoveCPAbility,
        ClearCPAbilities,
        SetCPAbilityCost,
        SetCPAbilityParam,
        CPAbilityOn,
        AddAllCPAbilities,
        ActionEffect,
        CreateAndMove,
        TutorialPopup,
        NewCpAbilityPopup,
        HighlightEuropePlace,
        SetupEuropePlace,
        MoveCrowd,
        EmbarkShip,
        ShowScrollBanner,
        MonsterGuide,
        Wait,
        GenericAction
    }
}
