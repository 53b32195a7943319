/*
 * Answers a single-assign salvo request for a computer-controlled side with no player input.
 * ProcessRequest hands the request's interaction coordinate to the injected AIDecision and sends
 * the response in the same call, so the dispatcher is never paused waiting for an event.
 */
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Evsalor.Fsm.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
    public class AIMonsterKindSingleAssignSalvoHandler : CombatHandler
    {
        [Inject]
        private AIDecision _aiDecision;

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request is SingleAssignSalvoRequest;
        }

        protected SingleAssignSalvoRequest SingleAssignSalvoRequest()
        {
            return Request as SingleAssignSalvoRequest;
        }

        public override void ProcessRequest()
        {
            _aiDecision.ChooseSalvoTarget(SingleAssignSalvoRequest().InteractionCoordinate);
            _fsmDispatcher.SendRequestResponse();
        }
    }
}
