/*
 * Holds a SetupEuropePlaceData block, readable through SetupEuropePlaceData. Execute does not read
 * it; it only advances the current scenario's flow and then returns to the previous state.
 */
using Logic.Game.State.Phase;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.HereBeDragons.View.World;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Logic.Game.State.Phase
{
    public class SetupEuropePlaceGameState : GameState
    {
        private SetupEuropePlaceData _setupEuropePlaceData;
        public SetupEuropePlaceData SetupEuropePlaceData => _setupEuropePlaceData;

        public SetupEuropePlaceGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, SetupEuropePlaceData newSetupEuropePlaceData) : base(newFsmDispatcher)
        {
            _setupEuropePlaceData = newSetupEuropePlaceData;
        }

        public override void Execute()
        {
            ScenarioData scenario = GetCampaignManager().GetCurrentScenarioData();
            // The flow advances before BackToPreviousState, so the state that regains control
            // finds the scenario already past this block.
            scenario.NextScenarioFlow();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
