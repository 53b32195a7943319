/*
 * Rolls dice for the AI monster kind through RollingDiceHandlerHelper. Activate prepares the
 * helper with the dice count, the campaign's special dice config and RollingResult as the
 * callback. ProcessRequest pauses the dispatcher and starts the roll. RollingResult appends the
 * values to the request, sends the response and only then unpauses.
 */
using System.Collections.Generic;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Combat.Helper;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
  public class AIMonsterKindRollingDiceHandler : CombatHandler
  {
    [Inject]
    private RollingDiceHandlerHelper _rollingDiceHandlerHelper;

    [Inject]
    private CampaignManager _campaignManager;

    public override bool CanHandleRequest(BaseRequest request)
    {
      // This is an exact type match, so classes derived from RollingDiceRequest are not taken by
      // this handler.
      return request.GetType() == typeof(RollingDiceRequest);
    }

    protected RollingDiceRequest RollingDiceRequest() => Request as RollingDiceRequest;

    public override void Activate()
    {
      _rollingDiceHandlerHelper.Activate(true, RollingDiceRequest().CountDiceToRoll, _campaignManager.GetSpecialDiceConfigValues(GetCombatData(), GetCombatRules()), RollingResult);
    }

    public override void Deactivate()
    {
      _rollingDiceHandlerHelper.Deactivate();
    }

    public override void ProcessRequest()
    {
      _fsmDispatcher.Pause();
      _rollingDiceHandlerHelper.Execute(true);
    }

    private void RollingResult(List<int> diceResults, List<UI_DiceController> diceControllers)
    {
      RollingDiceRequest().DiceResults.AddRange(diceResults);
      _fsmDispatcher.SendRequestResponse();
      _fsmDispatcher.Unpause();
    }
  }
}
