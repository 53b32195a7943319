/*
 * Represents one scenario flow step: its parsed conditions, content type and details, optional
 * handler data, interaction blockers and UI operations. A single done flag gates the step. A
 * successful IsFulfil reports true once and then false until Reset clears the flag. Done marks the
 * step finished without any check.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ScenarioFlowData
    {
        private string _id;
        private List<BaseScenarioFlowCondition> _conditions;
        private ScenarioFlowContentType _type;
        private BaseScenarioFlowContentDetails _details;
        private ScenarioFlowHandlerData _scenarioFlowHandlerData;
        private List<InteractionBlocker> _interactionBlockers;
        private List<UiOperationExecute> _uiOperations;
        /// <summary>
        /// Stays false until a check succeeds or Done is called. While it is set, both IsFulfil
        /// overloads return false.
        /// </summary>
        private bool _isDone;

        public ScenarioFlowData(string newId, List<BaseScenarioFlowCondition> newConditions, ScenarioFlowContentType newType,
            BaseScenarioFlowContentDetails newDetails, ScenarioFlowHandlerData newScenarioFlowHandlerData, List<InteractionBlocker> newInteractionBlockers, 
            List<UiOperationExecute> newUiOperations)
        {
            _id = newId;
            _conditions = newConditions;
            _type = newType;
            _details = newDetails;
            _scenarioFlowHandlerData = newScenarioFlowHandlerData;
            _interactionBlockers = newInteractionBlockers;
            _uiOperations = newUiOperations;
        }

        public bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            if (_isDone)
            {
                return false;
            }

            // Every condition must pass, checked in list order. The first failing one ends the
            // check without setting the done flag, so the step can pass on a later call. An empty
            // list passes at once, and a null list throws here.
            for (int conditionIndex = 0; conditionIndex < _conditions.Count; conditionIndex++)
            {
                if (!_conditions[conditionIndex].IsFulfil(combatData, combatRules))
                {
                    return false;
                }
            }

            _isDone = true;
            return true;
        }
        
        /// <summary>
        /// This overload checks no conditions. The first call after construction or Reset returns
        /// true, and every later call returns false.
        /// </summary>
        public bool IsFulfil(GameData gameData)
        {
            if (_isDone)
            {
                return false;
            }

            _isDone = true;
            return true;
        }

        public void Reset()
        {
            _isDone = false;
        }

        public void Done()
        {
            _isDone = true;
        }
        
        public bool IsDone()
        {
            return _isDone;
        }

        public string Id => _id;
        public ScenarioFlowHandlerData ScenarioFlowHandlerData => _scenarioFlowHandlerData;
        public List<BaseScenarioFlowCondition> Conditions => _conditions;
        public List<InteractionBlocker> InteractionBlockers => _interactionBlockers;
        public List<UiOperationExecute> UiOperations => _uiOperations;
        public ScenarioFlowContentType Type => _type;
        public BaseScenarioFlowContentDetails Details => _details;
    }
}
