/*
 * Runs end-of-turn processing over repeated Execute calls. It first asks the rules for life-link
 * data and, if any is found, switches to LifeLinkCombatState. It then does the same for swarm data
 * and SwarmCombatState. Each flag is set before its check, so each step runs once per instance
 * even when nothing is found. Once both steps are handled, the rules set up the end of turn, apply
 * end-turn effects and clear salvo modifiers before the state returns.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class EndTurnCombatState : State.CombatState
    {
        /// <summary>
        /// Static dictionary reused for both lookups and cleared before each one; this same
        /// instance is handed to the sub-state.
        /// </summary>
        private static Dictionary<KindID, List<CombatEntityType>> s_entitiesForTypeAndKind = new Dictionary<KindID, List<CombatEntityType>>();

        private bool _isLifeLinkProcessed = false;
        private bool _isSwarmProcessed = false;

        public EndTurnCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isLifeLinkProcessed)
            {
                _isLifeLinkProcessed = true;
                s_entitiesForTypeAndKind.Clear();
                GetCombatRules().GetLifeLinkDatas(s_entitiesForTypeAndKind, GetCombatData());
                if (s_entitiesForTypeAndKind.Count > 0)
                {
                    _fsmDispatcher.ChangeState(new LifeLinkCombatState(_fsmDispatcher, s_entitiesForTypeAndKind));
                    return;
                }
            }

            if (!_isSwarmProcessed)
            {
                _isSwarmProcessed = true;
                s_entitiesForTypeAndKind.Clear();
                GetCombatRules().GetSwarmDatas(s_entitiesForTypeAndKind, GetCombatData());
                if (s_entitiesForTypeAndKind.Count > 0)
                {
                    _fsmDispatcher.ChangeState(new SwarmCombatState(_fsmDispatcher, s_entitiesForTypeAndKind));
                    return;
                }
            }

            GetCombatRules().SetupEndTurn(GetCombatData());
            GetCombatRules().ApplyEndTurnEffects(GetCombatData());
            GetCombatRules().ClearAllSalvoModifiersEffect(GetCombatData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
