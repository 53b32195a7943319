// Root state of the campaign board: sets the game up, begins the current scenario and, once its
// prolog is played, finishes the interlude or hands over to the scenario's combat.
using ZalroTia.HereBeDragons.Data.Game.Campaign;

namespace Logic.Game.State.Phase
{
    public class MainGameState : GameState
    {
        private bool _isStarted;
        private bool _isScenarioBegun;
        private bool _isCombatRun;

        public MainGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                _fsmDispatcher.ChangeState(new InitialSetupGameState(_fsmDispatcher));
                return;
            }

            if (_isCombatRun)
            {
                // The combat scene, or the end screen of the story, takes over from here.
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            ScenarioData scenarioData = GetCampaignManager().GetCurrentScenarioData();
            if (scenarioData == null || scenarioData.ScenarioType == ScenarioType.StoryEnd)
            {
                // Coming back from RunCombat without a scenario to fight shows the end of the story.
                _isCombatRun = true;
                _fsmDispatcher.ChangeState(new RunCombatGameState(_fsmDispatcher));
            }
            else if (!_isScenarioBegun)
            {
                _isScenarioBegun = true;
                if (scenarioData.ScenarioType == ScenarioType.Interludium)
                {
                    _fsmDispatcher.ChangeState(new BeginInterludiumGameState(_fsmDispatcher));
                }
                else
                {
                    _fsmDispatcher.ChangeState(new BeginScenarioGameState(_fsmDispatcher));
                }
            }
            else if (scenarioData.ScenarioType == ScenarioType.Interludium)
            {
                // The interlude moves the campaign on, so the next pass begins the next scenario.
                _isScenarioBegun = false;
                _fsmDispatcher.ChangeState(new FinishInterludiumGameState(_fsmDispatcher));
            }
            else
            {
                _isCombatRun = true;
                _fsmDispatcher.ChangeState(new RunCombatGameState(_fsmDispatcher));
            }
        }
    }
}
