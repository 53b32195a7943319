/*
 * Runs upkeep: environment kinds first, then new initiative. The first call starts a
 * MainEnvironmentCombatState when the combat has any environment kinds. After that state returns,
 * or at once when there are none, the rules apply new initiative unless the scenario sets
 * NoInitiative, and control goes back.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class UpkeepCombatState : CombatState
    {
        private bool _isEnvironmentProcessed;

        public UpkeepCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        { 
            if (!_isEnvironmentProcessed)
            {
                // Set before the check, so the environment step is not started a second time when
                // control comes back.
                _isEnvironmentProcessed = true;
                if (GetCombatData().EnvironmentKindsCount() > 0)
                {
                    _fsmDispatcher.ChangeState(new MainEnvironmentCombatState(_fsmDispatcher));
                    return;
                }
            }

            if (!GetCampaignManager().IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                GetCombatRules().ApplyNewInitiative(GetCombatData());
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
