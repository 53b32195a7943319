// Opens an interlude (played as a cutscene on the board), then begins its scenario.
namespace Logic.Game.State.Phase
{
    public class BeginInterludiumGameState : GameState
    {
        private bool _isStarted;

        public BeginInterludiumGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                _fsmDispatcher.ChangeState(new BeginScenarioGameState(_fsmDispatcher));
                return;
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
