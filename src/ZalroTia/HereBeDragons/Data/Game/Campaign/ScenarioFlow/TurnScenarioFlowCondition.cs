/*
 * A combat condition for scenario flow steps that checks the current turn, phase, subphase, acting
 * kind and entity index against values set at construction. Turn -1, phase None, an empty kind
 * name and a negative entity index each act as wildcards. The subphase has no wildcard and must
 * match exactly.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class TurnScenarioFlowCondition : BaseScenarioFlowCondition
    {
        private int _turn;
        private CombatPhaseType _combatPhaseType;
        private CombatSubphaseType _combatSubphaseType;
        private string _kindName;
        private int _entityIndex;

        public TurnScenarioFlowCondition(int newTurn, CombatPhaseType newCombatPhaseType, CombatSubphaseType newCombatSubphaseType, 
            string newKindName, int newEntityIndex)
        {
            _turn = newTurn;
            _combatPhaseType = newCombatPhaseType;
            _combatSubphaseType = newCombatSubphaseType;
            _kindName = newKindName;
            _entityIndex = newEntityIndex;
        }

        public int EntityIndex => _entityIndex;
        public CombatPhaseType CombatPhaseType => _combatPhaseType;
        public string KindName => _kindName;
        public int Turn => _turn;

        public override bool IsFulfil(CombatData combatData, ICombatRules combatRules)
        {
            // Example: with turn 3, phase None, an empty kind name and entity index -1, the
            // condition passes in any phase of turn 3, as long as the subphase matches.
            return (Turn == -1 || combatData.CurrentTurn == Turn)
                   && (_combatPhaseType == CombatPhaseType.None || combatData.CombatPhase == _combatPhaseType)
                   && combatData.CombatSubphase == _combatSubphaseType
                   && IsKindConditionFulfil(combatData)
                   && IsEntityIndexCorrect(combatData, combatRules);
        }

        private bool IsEntityIndexCorrect(CombatData combatData, ICombatRules combatRules)
        {
            if (_entityIndex < 0)
            {
                return true;
            }

            // Outside the Salvo phase the index compared is always zero, so a condition with index
            // 1 can only pass during Salvo.
            int index = 0;
            if (combatData.CombatPhase == CombatPhaseType.Salvo)
            {
                index = combatData.CurrentCombatEntitySalvoIndex;
            }
            
            return _entityIndex == index;
        }
        
        private bool IsKindConditionFulfil(CombatData combatData)
        {
            // Compares the name with the ToString text of the current kind data.
            return string.IsNullOrEmpty(_kindName) || combatData.CurrentKindData().ToString() == _kindName;
        }
    }
}
