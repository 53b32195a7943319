/*
 * Performs a plain dice roll for the human player through the shared rolling helper, which rolls
 * automatically only when the auto option is on and the campaign allows it. ProcessRequest pauses
 * the dispatcher and starts the roll. The helper's callback then appends the results to the
 * request, answers it and resumes the dispatcher.
 */
using Evsalor.Fsm.Request;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Combat.Helper;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Zenject;


namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindRollingDiceHandler : CombatHandler
    {
        #region fields & properties

        [Inject] private RollingDiceHandlerHelper _rollingDiceHandlerHelper;
        [Inject] private ApplicationParamsData _applicationParamsData;
        [Inject] private CampaignManager _campaignManager;

        #endregion
       
        #region funcs

        public HumanMankindRollingDiceHandler()
        {
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            // Exact type comparison: a subclass of RollingDiceRequest is not accepted, unlike with
            // an is check.
            return request.GetType() == typeof(RollingDiceRequest);
        }

        protected RollingDiceRequest RollingDiceRequest()
        {
            return Request as RollingDiceRequest;
        }        

        public override void Activate()
        {
            _rollingDiceHandlerHelper.Activate(_applicationParamsData.IsAutoCherub && _campaignManager.AreAutoOptionsAllowed, RollingDiceRequest().CountDiceToRoll, 
                _campaignManager.GetSpecialDiceConfigValues(GetCombatData(), GetCombatRules()), RollingResult );
        }

        public override void Deactivate()
        {
            _rollingDiceHandlerHelper.Deactivate();
        }

        public override void ProcessRequest()
        {
            _fsmDispatcher.Pause();
            _rollingDiceHandlerHelper.Execute(_applicationParamsData.IsAutoCherub && _campaignManager.AreAutoOptionsAllowed);            
        }
        
        private void RollingResult(List<int> diceResults, List<UI_DiceController> diceControllers)
        {
           // Results are appended, so any values already in DiceResults stay in front of the new
           // ones.
           RollingDiceRequest().DiceResults.AddRange(diceResults);
            
            _fsmDispatcher.SendRequestResponse();
            _fsmDispatcher.Unpause();
        }

        #endregion
    }
}
