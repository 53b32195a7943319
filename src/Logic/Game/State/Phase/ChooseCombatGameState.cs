// Marks the current scenario's combat as the one to run after its prolog; the board presents it
// on entry (GameUpdater), and the state returns at once.
namespace Logic.Game.State.Phase
{
    public class ChooseCombatGameState : GameState
    {
        public ChooseCombatGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
