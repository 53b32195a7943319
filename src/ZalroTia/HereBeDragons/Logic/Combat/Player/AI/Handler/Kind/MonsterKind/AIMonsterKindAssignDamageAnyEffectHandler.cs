/*
 * Answers AssignDamageAnyEffectRequest for the AI monster kind. AIDecision writes the chosen
 * target into the request's InteractionCoordinate, scoring by seduction or by skill according to
 * the request's action coordinate, range and scope, and the response is then sent at once.
 */
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
  public class AIMonsterKindAssignDamageAnyEffectHandler : CombatHandler
  {
    [Inject]
    private AIDecision _aiDecision;

    public override bool CanHandleRequest(BaseRequest request)
    {
      return request is AssignDamageAnyEffectRequest;
    }

    protected AssignDamageAnyEffectRequest AssignDamageAnyEffectRequest() => Request as AssignDamageAnyEffectRequest;

    public override void ProcessRequest()
    {
      _aiDecision.ChooseAttackTargetForSkill(AssignDamageAnyEffectRequest().ActionCoordinate, AssignDamageAnyEffectRequest().InteractionCoordinate, AssignDamageAnyEffectRequest().Range, AssignDamageAnyEffectRequest().Scope);
      _fsmDispatcher.SendRequestResponse();
    }
  }
}
