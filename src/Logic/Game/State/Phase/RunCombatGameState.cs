/*
 * Game state whose Execute returns the dispatcher straight to the previous state, without touching
 * game data.
 */
using Logic.Game.State.Phase;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic;
using ZalroTia.HereBeDragons.Logic.Player;
using ZalroTia.HereBeDragons.Logic.Player.AI;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using UnityEngine;

namespace Logic.Game.State.Phase
{
    public class RunCombatGameState : GameState
    {
        public RunCombatGameState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            // Unlike the scenario flow states, this one does not call NextScenarioFlow, so the
            // flow position stays where it was.
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
