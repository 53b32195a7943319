/*
 * A one-shot state: on its first Execute it has the combat rules prepare booty assignment for the
 * kind given at construction, then returns to the state that pushed it.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;

namespace Logic.Combat.State.Phase.Booty
{
    public class PreparingAssignBootyState : CombatState
    {
        private KindID _kindId;
        public PreparingAssignBootyState(FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)

        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            GetCombatRules().PreparingAssignBooty(_kindId, GetCombatData());
            // Control goes back within the same Execute, so this state never waits for a player
            // request.
            _fsmDispatcher.BackToPreviousState();
        }

      
    }
}
