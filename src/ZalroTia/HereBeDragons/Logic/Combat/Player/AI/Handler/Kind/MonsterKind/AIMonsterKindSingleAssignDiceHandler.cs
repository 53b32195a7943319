/*
 * Handles the AI monster kind's dice assignment across two request types, answering each at once.
 * A ChooseOperationInAssignDiceRequest receives AIDecision's choice to end or keep assigning. A
 * SingleAssignDiceRequest receives a source and destination that AIDecision picks for the kind
 * whose dice are used. Activate freezes all free dice pool controllers.
 */
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Decision;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
  public class AIMonsterKindSingleAssignDiceHandler : CombatHandler
  {
    [Inject]
    private AIDecision _aiDecision;

    [Inject]
    private UI_FreeDicePool _uiFreeDicePool;

    public override bool CanHandleRequest(BaseRequest request)
    {
      return request is ChooseOperationInAssignDiceRequest || request is SingleAssignDiceRequest;
    }

    protected ChooseOperationInAssignDiceRequest ChooseOperationInAssignDiceRequest() => Request as ChooseOperationInAssignDiceRequest;

    protected SingleAssignDiceRequest SingleAssignDiceRequest() => Request as SingleAssignDiceRequest;

    public override void Activate()
    {
      _uiFreeDicePool.FreezeAllDiceControllers(true);
    }

    public override void ProcessRequest()
    {
      // The as-cast yields null for the other request type, and that null selects the branch.
      if (ChooseOperationInAssignDiceRequest() != null)
      {
        ProcessChooseOperationInAssignDiceRequest();
      }
      else
      {
        ProcessSingleAssignDiceRequest();
      }
    }

    private void ProcessChooseOperationInAssignDiceRequest()
    {
      ChooseOperationInAssignDiceRequest().OperationInAssignDiceType = _aiDecision.ChooseOperationInAssignDiceType();

      _fsmDispatcher.SendRequestResponse();
    }

    private void ProcessSingleAssignDiceRequest()
    {
      // When the rules name no kind for an offering (KindID.None), the current kind's dice are
      // used.
      KindID usedKindID = GetCombatRules().KindIdForAssignDiceForOffering(GetCombatData().CurrentKindID, GetCombatData());
      if (usedKindID == KindID.None)
      {
        usedKindID = GetCombatData().CurrentKindID;
      }

      KindData kindDataToAssign = GetCombatData().KindDataForID(usedKindID);

      // Both start null and are filled through ref by ChooseDiceToAssign.
      DiceCoordinate source = null, destination = null;
      _aiDecision.ChooseDiceToAssign(kindDataToAssign, ref source, ref destination);

      SingleAssignDiceRequest().Source = source;
      SingleAssignDiceRequest().Destination = destination;

      _fsmDispatcher.SendRequestResponse();
    }
  }
}
