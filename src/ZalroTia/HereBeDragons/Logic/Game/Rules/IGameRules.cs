/*
 * Declares the game-rule operations: setting up a game with a supplied Random and campaign
 * manager, checking whether it has finished, starting a scenario, and editing command-point
 * abilities. Each method receives the GameData it acts on as a parameter.
 */
using System;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.Logic.Game.Rules
{
    public interface IGameRules
    {
        void SetupGame(Random random, CampaignManager campaignManager, Data.Game.GameData gameData);
        bool IsGameFinished(Data.Game.GameData gameData);
        void BeginScenario(CampaignManager campaignManager, string campaignId, string scenarioId, Data.Game.GameData gameData);
        /// <summary>
        /// Add, remove, clear, cost, parameter, enable and add-all calls all key abilities by
        /// CommandPointsAbilityType.
        /// </summary>
        void AddCPAbility(CommandPointsAbilityType commandPointsAbilityType, Data.Game.GameData gameData);
        void RemoveCPAbility(CommandPointsAbilityType commandPointsAbilityType, Data.Game.GameData gameData);
        void ClearCPAbilities(Data.Game.GameData gameData);
        void SetCPAbilityCost(CommandPointsAbilityType commandPointsAbilityType, int newCost, Data.Game.GameData gameData);
        void SetCPAbilityParam(CommandPointsAbilityType commandPointsAbilityType, int newValue, Data.Game.GameData gameData);
        void CpAbilityOn(bool isEnable, Data.Game.GameData gameData);
        void AddAllCPAbilities(Data.Game.GameData gameData);
    }
}
