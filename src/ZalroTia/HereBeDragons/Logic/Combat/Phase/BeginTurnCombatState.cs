/*
 * Runs the start of a combat turn as a chain of pushed sub-states, one per Execute. First the
 * rules set up the turn, apply begin-turn effects and reset dice action effects, and the
 * environment begin-turn state is pushed. Later calls push potential command point generation,
 * unless the scenario config turns command points off, then scenario flow, and finally return to
 * the previous state. The flags record which steps have run so each return here leads to the next
 * step.
 */
using Evsalor.Fsm;
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class BeginTurnCombatState : CombatState
    {
        private bool _isStarted;
        private bool _isScenarioFlowProcessed;
        private bool _isGeneratePotentialCPProcessed;

        public BeginTurnCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                Debug.Log("BeginTurnCombatState.");
                _isStarted = true;

                GetCombatRules().SetupBeginTurn(GetCombatData());
                GetCombatRules().ApplyBeginTurnEffects(GetCombatData());
                GetCombatRules().SetDiceActionEffectsToDefaultState(GetCampaignManager(), GetCombatData());
                _fsmDispatcher.ChangeState(new MainEnvironmentBeginTurnCombatState(_fsmDispatcher));
            }
            else if (!GetCampaignManager().IsSetCurrentScenarioConfig(ScenarioConfig.NoCommandPoints) && !_isGeneratePotentialCPProcessed)
            {
                _isGeneratePotentialCPProcessed = true;
                _fsmDispatcher.ChangeState(new GeneratePotentialCommandPointsByBeginTurnState(_fsmDispatcher));
            }
            else if (!_isScenarioFlowProcessed)
            {
                _isScenarioFlowProcessed = true;
                _fsmDispatcher.ChangeState(new ProcessScenarioFlowCombatState(_fsmDispatcher));
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
