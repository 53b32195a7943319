/*
 * Runs the end-of-combat sequence over repeated Execute calls, with two flags recording which
 * steps have been handed off. The first call switches to BootyCombatState when the winner's kind
 * data is MankindData and the rules allow a booty phase. The next call that still has scenario
 * flow pending switches to ProcessScenarioFlowCombatState. Once both flags are set, the rules
 * finish the combat and the state returns to the previous one.
 */
using Evsalor.Fsm;
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class EndCombatState : CombatState
    {
        private bool _isBootyProcessed = false;
        private bool _isScenarioFlowProcessed = false;

        public EndCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isBootyProcessed)
            {
                // The flag is set before the check, so the booty step is considered once even when
                // no booty state is entered.
                _isBootyProcessed = true;
                KindID wonKindID = GetCombatRules().KindIdWinner(GetCombatData());
                KindData newKindData = GetCombatData().KindDataForID(wonKindID);
                if (newKindData is MankindData && GetCombatRules().IsBootyPhaseAvailable(GetCampaignManager(), GetCombatData()))
                {
                    _fsmDispatcher.ChangeState(new BootyCombatState(_fsmDispatcher, wonKindID));
                    return;
                }
            }

            if (!_isScenarioFlowProcessed)
            {
                _isScenarioFlowProcessed = true;
                _fsmDispatcher.ChangeState(new ProcessScenarioFlowCombatState(_fsmDispatcher));
                return;
            }

            GetCombatRules().FinishCombat(GetCombatData());
            Debug.Log("EndState");
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
