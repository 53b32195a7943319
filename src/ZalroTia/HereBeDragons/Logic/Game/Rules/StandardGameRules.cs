// Rules of the standard game on the campaign board: setup, the prolog of a scenario and the command
// point abilities that scenario flows give to or take from the player's mankind.
using System;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;

namespace ZalroTia.HereBeDragons.Logic.Game.Rules
{
    public class StandardGameRules : IGameRules
    {
        private CommandPointsAbilityFactory _commandPointsAbilityFactory;

        public StandardGameRules(CommandPointsAbilityFactory newCommandPointsAbilityFactory)
        {
            _commandPointsAbilityFactory = newCommandPointsAbilityFactory;
        }

        /// <summary>
        /// Kinds play in list order and the first one is current.
        /// </summary>
        public void SetupGame(Random random, CampaignManager campaignManager, GameData gameData)
        {
            gameData.KindOrder.Clear();
            for (int i = 0; i < gameData.KindDatas.Count; i++)
            {
                gameData.KindOrder.Add(gameData.KindDatas[i].KindID);
            }
            gameData.CurrentKindID = gameData.KindOrder[0];
        }

        /// <summary>
        /// Nothing in the game data ends the standard game: the story ends with a StoryEnd
        /// scenario, which the campaign decides.
        /// </summary>
        public bool IsGameFinished(GameData gameData)
        {
            return false;
        }

        /// <summary>
        /// On the board a scenario plays its prolog flow; its main flow is selected by the combat
        /// rules.
        /// </summary>
        public void BeginScenario(CampaignManager campaignManager, string campaignId, string scenarioId, GameData gameData)
        {
            ScenarioData scenarioData = campaignManager.GetCampaignData(campaignId).ScenarioDatas.Find(x => x.Id == scenarioId);
            scenarioData.SetFlow(scenarioData.PrologFlow);
        }

        /// <summary>
        /// An ability the mankind already has is not added twice.
        /// </summary>
        public void AddCPAbility(CommandPointsAbilityType commandPointsAbilityType, GameData gameData)
        {
            MankindData mankindData = GetMankindData(gameData);
            if (mankindData.CommandPointsAbilityForType(commandPointsAbilityType) == null)
            {
                mankindData.CommandPointsAbilities.Add(_commandPointsAbilityFactory.GetCommandPointsAbility(commandPointsAbilityType));
            }
        }

        public void RemoveCPAbility(CommandPointsAbilityType commandPointsAbilityType, GameData gameData)
        {
            GetMankindData(gameData).CommandPointsAbilities.RemoveAll(x => x.AbilityType == commandPointsAbilityType);
        }

        public void ClearCPAbilities(GameData gameData)
        {
            GetMankindData(gameData).CommandPointsAbilities.Clear();
        }

        /// <summary>
        /// Changes only an ability the mankind has.
        /// </summary>
        public void SetCPAbilityCost(CommandPointsAbilityType commandPointsAbilityType, int newCost, GameData gameData)
        {
            CommandPointsAbilityData commandPointsAbilityData = GetMankindData(gameData).CommandPointsAbilityForType(commandPointsAbilityType);
            if (commandPointsAbilityData != null)
            {
                commandPointsAbilityData.ActivateCost = newCost;
            }
        }

        /// <summary>
        /// The parameter is the value by which the ability changes a die or heals; abilities
        /// without one are left as they are.
        /// </summary>
        public void SetCPAbilityParam(CommandPointsAbilityType commandPointsAbilityType, int newValue, GameData gameData)
        {
            CommandPointsAbilityData commandPointsAbilityData = GetMankindData(gameData).CommandPointsAbilityForType(commandPointsAbilityType);
            if (commandPointsAbilityData is IncreaseDiceValueCommandPointsAbilityData increaseAbility)
            {
                increaseAbility.ByValue = newValue;
            }
            else if (commandPointsAbilityData is DecreaseDiceValueCommandPointsAbilityData decreaseAbility)
            {
                decreaseAbility.ByValue = newValue;
            }
            else if (commandPointsAbilityData is HealCommandPointAbilityData healAbility)
            {
                healAbility.ByValue = newValue;
            }
        }

        public void CpAbilityOn(bool isEnable, GameData gameData)
        {
            GetMankindData(gameData).IsCommandPointsAbilitiesDisabled = !isEnable;
        }

        /// <summary>
        /// Adds every ability of the table, in table order, that the mankind does not have yet.
        /// </summary>
        public void AddAllCPAbilities(GameData gameData)
        {
            MankindData mankindData = GetMankindData(gameData);
            foreach (string id in _commandPointsAbilityFactory.AllConcreteIdList())
            {
                CommandPointsAbilityData commandPointsAbilityData = _commandPointsAbilityFactory.GetConcreteData(id);
                if (mankindData.CommandPointsAbilityForType(commandPointsAbilityData.AbilityType) == null)
                {
                    mankindData.CommandPointsAbilities.Add(commandPointsAbilityData);
                }
            }
        }

        /// <summary>
        /// The player's mankind, which GameUpdater carries into the combat data of each combat.
        /// </summary>
        private MankindData GetMankindData(GameData gameData)
        {
            return gameData.KindDatas.Find(x => x is MankindData) as MankindData;
        }
    }
}
