/*
 * Answers MedicEffectRequest for the AI monster kind by letting AIDecision write the lowest-health
 * healable entity into the request's coordinate, then sending the response straight away.
 */
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
  public class AIMonsterKindMedicEffectHandler : CombatHandler
  {
    [Inject]
    private AIDecision _aiDecision;

    public override bool CanHandleRequest(BaseRequest request)
    {
      return request is MedicEffectRequest;
    }

    protected MedicEffectRequest MedicEffectRequest() => Request as MedicEffectRequest;

    public override void ProcessRequest()
    {
      _aiDecision.ChooseMedicTarget(MedicEffectRequest().Coordinate, MedicEffectRequest().Range, MedicEffectRequest().Scope);
      _fsmDispatcher.SendRequestResponse();
    }
  }
}
