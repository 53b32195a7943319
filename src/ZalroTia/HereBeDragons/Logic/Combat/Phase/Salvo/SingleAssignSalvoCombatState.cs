/*
 * Asks the player who controls a kind to assign one salvo for a given combat entity, and stores
 * the answer. Execute sends a SingleAssignSalvoRequest to that kind's player. ExecuteWithResponse
 * appends the returned InteractionCoordinate to the shared Salvos list and goes back to the
 * previous state, which is KindSalvoCombatState when this state was created there.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using Evsalor.Fsm.Player;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo
{
    public class SingleAssignSalvoCombatState : CombatState
    {
        private string _currentCombatEntitySalving;
        private KindID _kindId;

        public SingleAssignSalvoCombatState(
            FsmDispatcher newFsmDispatcher,
            KindID newKindID,
            string newCombatEntitySalving)
            : base(newFsmDispatcher)
        {
            _kindId = newKindID;
            _currentCombatEntitySalving = newCombatEntitySalving;
        }

        public override void Execute()
        {
            SingleAssignSalvoRequest request = new SingleAssignSalvoRequest(
                _kindId,
                _currentCombatEntitySalving);
            BasePlayer player = PlayerHelper.PlayerForKindID(_kindId, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(request, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            SingleAssignSalvoRequest salvoRequest = request as SingleAssignSalvoRequest;

            // Appends in assignment order; FireAllSalvosCombatState later sorts this list by
            // destination.
            GetCombatData().Salvos.Add(salvoRequest.InteractionCoordinate);

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
