/*
 * Builds CampaignData from imported raw rows. Each listed scenario id is resolved through the
 * injected ScenarioFactory, the board type string is parsed into GameBoardType, and the
 * world-board coordinate string is split into x and y by ImportParser. Initialize runs the import;
 * Zenject calls it because the class implements IInitializable.
 */
using System.Collections.Generic;
using System;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.View.Game;
using Google2u;
using Zenject;


namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class CampaignFactory: RawDataFactory<CampaignRaw, CampaignData>, IInitializable
    {
        public const int BoardRows = 20;
        public const int BoardCols = 20;

        #region Injections

        [Inject] private ScenarioFactory _scenarioFactory;
        [Inject] private ImportParser _importParser;

        #endregion

        public CampaignFactory()
            : base(false)
        {
           
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override CampaignData CreateConcreteData(string id, CampaignRaw rawData)
        {
            List<ScenarioData> scenarioDatas = new List<ScenarioData>();
            for (int index = 0; index < rawData.ScenarioDatas.Count; index++)
            {
                string scenarioId = rawData.ScenarioDatas[index];
                // Scenario order follows the raw row's id order, and that order becomes the
                // campaign's scenario indices.
                scenarioDatas.Add(_scenarioFactory.GetConcreteData(scenarioId));
            }
            // Enum.Parse throws if the string does not name a GameBoardType member, and the
            // comparison is case-sensitive.
            GameBoardType gameBoardType = (GameBoardType)Enum.Parse(typeof(GameBoardType), rawData.GameBoardType);

            int x;
            int y;
            _importParser.ParseCampaignBoardCoordinate(rawData.WorldBoardCoordinate, out x, out y);

            // The raw PlaceName becomes the campaign's MapName.
            return new CampaignData(id, rawData.Name, scenarioDatas, gameBoardType, x, y, rawData.PlaceName);
        }
    }
}
