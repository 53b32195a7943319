/*
 * Builds ScenarioData objects from ScenarioRaw rows by turning their string columns into typed
 * values. Kind and environment lists are copied, flow ids go through ScenarioFlowFactory, board,
 * map, booty, coordinate, clouds and dice strings are parsed by ImportParser, and the captain
 * comes from CaptainDataFactory. Enum columns are read with Enum.Parse, so an unknown name throws
 * while the row is being created. Zenject fills the injected fields before it calls Initialize,
 * which starts the import.
 */
using System;
using System.Collections.Generic;
using Data.Player;
using Google2u;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Map;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.Import;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class ScenarioFactory : RawDataFactory<Google2u.ScenarioRaw, ScenarioData>, IInitializable
    {
        /// <summary>
        /// Used by ExtractScenarioFlow to turn each flow id into its ScenarioFlowData.
        /// </summary>
        [Inject] private ScenarioFlowFactory _scenarioFlowFactory;
        [Inject] private CaptainDataFactory _captainDataFactory;
        [Inject] private ImportParser _importParser;

        public ScenarioFactory()
            : base(false)
        {
        }

        /// <summary>
        /// Runs the base factory's import, which calls CreateConcreteData for rows; the injected
        /// factories and parser must already be set by then.
        /// </summary>
        public void Initialize()
        {
            ImportData();
        }

        /// <summary>
        /// Puts together one ScenarioData from a raw row. Empty kind, environment, flow and config
        /// columns are handled differently: kinds and environments give empty collections, while
        /// flows and configs give null.
        /// </summary>
        protected override ScenarioData CreateConcreteData(String id, ScenarioRaw rawData)
        {

            Dictionary<string, List<string>> kindsAndCombatEntities = new Dictionary<string, List<string>>();
            List<string> environmentKinds = new List<string>();
            // A kind gets a key in the dictionary only when it has at least one entity, so a
            // scenario without monsters has no "ID_Monsterkind" key.
            if (rawData.Mankind.Count > 0)
            {
                ExtractKindAndCombatEntities("ID_Mankind", rawData.Mankind, kindsAndCombatEntities);
            }
            if (rawData.Monsterkind.Count > 0)
            {
                ExtractKindAndCombatEntities("ID_Monsterkind", rawData.Monsterkind, kindsAndCombatEntities);
            }

            if (rawData.Environmentkind.Count > 0)
            {
                ExtractEnviromentKinds(rawData.Environmentkind, environmentKinds);    
            }
            
            List<ScenarioFlowData> mainFlow = ExtractScenarioFlow(rawData.ScenarioFlow);
            List<ScenarioFlowData> prologFlow = ExtractScenarioFlow(rawData.PrologFlow);

            // Stays null when the row has no configs, which IsSetConfig treats as "no config set".
            List<ScenarioConfig> scenarioConfig = null;
            for (int i = 0; i < rawData.ScenarioConfig.Count; i++)
            {
                if (scenarioConfig == null)
                {
                    scenarioConfig = new List<ScenarioConfig>();
                }
                // Enum.Parse matches the exact member name and throws on a name it does not know.
                ScenarioConfig tmpScenarioConfig = (ScenarioConfig)Enum.Parse(typeof(ScenarioConfig), rawData.ScenarioConfig[i]);
                scenarioConfig.Add(tmpScenarioConfig);
            }

            List<EntityBoardPositionData> entityBoardPositions = new List<EntityBoardPositionData>();
            for (int i = 0; i < rawData.Board.Count; i++)
            {
                string board = rawData.Board[i];
                EntityBoardPositionData tmpPositionData = _importParser.ParseEntityBoardPosition(board);
                entityBoardPositions.Add(tmpPositionData);
            }

            List<MapLandData> map = new List<MapLandData>();
            for (int i = 0; i < rawData.Map.Count; i++)
            {
                string rawMapData = rawData.Map[i];
                MapLandData mapLandData = _importParser.ParseMapLandData(rawMapData);
                map.Add(mapLandData);
            }

            List<BootyPrizeList> bootyPrizeLists = new List<BootyPrizeList>();
            for (int i = 0; i < rawData.Booty.Count; i++)
            {
                string rawBootyPrizeData = rawData.Booty[i];
                BootyPrizeList bootyPrizeList = _importParser.ParseBootyData(rawBootyPrizeData);
                // Each booty list is tied to the first kind and to the entity at the same position
                // as its raw entry; with two booty entries, the first targets entity index 0 and
                // the second index 1.
                bootyPrizeList.KindId = KindID.First;
                bootyPrizeList.TargetEntityIndex = i;
                bootyPrizeLists.Add(bootyPrizeList);
            }

            CaptainData captainData = _captainDataFactory.GetConcreteData(rawData.CaptainId);

            int x;
            int y;
            // Both coordinates are returned through out parameters from the single coordinate
            // string.
            _importParser.ParseCampaignBoardCoordinate(rawData.CampaignBoardCoordinate, out x, out y);

            CloudsData cloudsData = _importParser.GetCloudsData(rawData.CloudsConfig);

            // The scenario type string must name a ScenarioType member, or creating the row
            // throws.
            ScenarioType scenarioType = (ScenarioType) Enum.Parse(typeof(ScenarioType), rawData.Type);

            List<DiceConfig> diceConfigs = new List<DiceConfig>();
            for (int i = 0; i < rawData.DiceConfig.Count; i++)
            {
                string diceConfigString = rawData.DiceConfig[i];
                DiceConfig tmpDiceConfig = _importParser.GetDiceConfig(diceConfigString);
                diceConfigs.Add(tmpDiceConfig);
            }
            
            return new ScenarioData(rawData.ID, scenarioType, rawData.Name, rawData.Description, scenarioConfig, kindsAndCombatEntities, environmentKinds,
                mainFlow, entityBoardPositions, map, captainData, bootyPrizeLists, x, y, prologFlow, diceConfigs, cloudsData);
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no ids, so MainFlow or PrologFlow
        /// can be null; SetFlow with null then yields no entries.
        /// </summary>
        private List<ScenarioFlowData> ExtractScenarioFlow(List<string> valueToExtract)
        {
            List<ScenarioFlowData> mainFlow = null;
            for (int i = 0; i < valueToExtract.Count; i++)
            {
                string valueString = valueToExtract[i];
                if (mainFlow == null)
                {
                    mainFlow = new List<ScenarioFlowData>();
                }
                mainFlow.Add(_scenarioFlowFactory.GetConcreteData(valueString));
            }
            return mainFlow;
        }

        /// <summary>
        /// Copies the ids into a new list and stores it under the kind key, replacing any list
        /// already there.
        /// </summary>
        private void ExtractKindAndCombatEntities(string kind, List<string> valueToExtract,
            Dictionary<string, List<string>> kindsAndCombatEntities)
        {
            List<string> tmpCombatEntitiesIds = new List<string>();
            for (int i = 0; i < valueToExtract.Count; i++)
            {
                string combatEntityId = valueToExtract[i];
                tmpCombatEntitiesIds.Add(combatEntityId);
            }

            kindsAndCombatEntities[kind] = tmpCombatEntitiesIds;
        }

        /// <summary>
        /// Adds each environment id to the given list without checking for duplicates.
        /// </summary>
        private void ExtractEnviromentKinds(List<string> valueToExtract, List<string> enviromentKinds)
        {
            for (int i = 0; i < valueToExtract.Count; i++)
            {
                string tmpString = valueToExtract[i];
                enviromentKinds.Add(tmpString);
            }
        }
        
    }
}
