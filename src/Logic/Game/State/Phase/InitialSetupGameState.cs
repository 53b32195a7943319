// Runs the rules' game setup once, then returns to MainGameState.
namespace Logic.Game.State.Phase
{
    public class InitialSetupGameState : GameState
    {
        public InitialSetupGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            GetGameRules().SetupGame(GetGameFsm().Random, GetCampaignManager(), GetGameData());
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
