/*
 * Builds ScenarioFlowData from imported scenario flow rows, and the base factory runs the import
 * when Initialize calls ImportData. The injected ImportParser must be in place by then. It parses
 * each row's content string, returns the details, and fills the type, handler data, blockers and
 * UI operations through ref arguments.
 */
using System.Collections.Generic;
using Google2u;
using ZalroTia.Import;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ScenarioFlowFactory : RawDataFactory<ScenarioFlowRaw, ScenarioFlowData>, IInitializable
    {
        [Inject] private ImportParser _importParser;
        
        public ScenarioFlowFactory() : base(false)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override ScenarioFlowData CreateConcreteData(string id, ScenarioFlowRaw rawData)
        {
            ScenarioFlowContentType type = ScenarioFlowContentType.None;
            ScenarioFlowHandlerData scenarioFlowHandlerData = null;
            List<InteractionBlocker> interactionBlockers = null;
            List<UiOperationExecute> uiOperationExecutes = null;
            // The ref locals start as None and null. Any output the parser leaves unset reaches
            // the data object with those defaults.
            BaseScenarioFlowContentDetails details = _importParser.ParseScenarioFlowContent(rawData.Content, ref type, ref scenarioFlowHandlerData,
                ref interactionBlockers, ref uiOperationExecutes);
            List<BaseScenarioFlowCondition> conditions = _importParser.ParseScenarioFlowConditions(rawData.Condition);

            return new ScenarioFlowData(id, conditions, type, details, scenarioFlowHandlerData, interactionBlockers, uiOperationExecutes);
        }
    }
}
