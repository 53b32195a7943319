/*
 * Rolls the extra dice bought with command points for the human player and places the result into
 * the free dice pool. Activate freezes every die in the pool and sets up the shared rolling
 * helper, and ProcessRequest pauses the dispatcher and starts the roll. When the helper reports
 * results, a coroutine waits a moment, appends the values to the request and places the first
 * rolled die at the request's die index. Only after the pool reports completion are the dice
 * unfrozen and the request answered.
 */
using System.Collections.Generic;
using Evsalor.Fsm.Request;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Combat.Helper;
using ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindRollingDiceByCommandPointsHandler : CombatHandler
    {
        #region fields & properties

        [Inject] private RollingDiceHandlerHelper _rollingDiceHandlerHelper;
        [Inject] private ApplicationParamsData _applicationParamsData;
        [Inject] private CampaignManager _campaignManager;
        [Inject] private UI_FreeDicePool _uiFreeDicePool;

        /// <summary>
        /// Seconds to wait after the roll result arrives before the die is placed into the pool.
        /// </summary>
        private const float ShowResultByTime = .7f;       

        #endregion

        #region funcs

        public HumanMankindRollingDiceByCommandPointsHandler()
        {
        }

        public override bool CanHandleRequest(BaseRequest request)
        {
            return request.GetType() == typeof(RollingDiceByCommandPointsRequest);
        }

        protected RollingDiceByCommandPointsRequest RollingDiceByCommandPointsRequest()
        {
            return Request as RollingDiceByCommandPointsRequest;
        }

        public override void Activate()
        {
            _uiFreeDicePool.FreezeAllDiceControllers(true);            
            
           // Automatic rolling is used only when the app parameter is on and the current campaign
           // allows auto options; ProcessRequest computes the same flag.
           _rollingDiceHandlerHelper.Activate(_applicationParamsData.IsAutoCherub && _campaignManager.AreAutoOptionsAllowed, RollingDiceByCommandPointsRequest().CountDiceToRoll,
               _campaignManager.GetSpecialDiceConfigValues(GetCombatData(), GetCombatRules()), RollingResult);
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
            StartCoroutine(AssignDice(ShowResultByTime, diceResults, diceControllers));
        }

        private global::System.Collections.IEnumerator AssignDice(float delay, List<int> diceResults, List<UI_DiceController> diceControllers)
        {
            yield return new WaitForSeconds(delay);

            RollingDiceByCommandPointsRequest().DiceResults.AddRange(diceResults);
            
            _uiFreeDicePool.OnPreparingDiceCompleted += OnAssignDiceCompleted;
            // Only the first controller is placed, so the list must hold at least one die.
            _uiFreeDicePool.AddDiceAtDiceIndex(diceControllers[0], RollingDiceByCommandPointsRequest().DiceIndex, true);
        }
        
        private void OnAssignDiceCompleted()
        {
            // Unsubscribing first makes the handler react to one completion only, so a later pool
            // preparation does not answer this request again.
            _uiFreeDicePool.OnPreparingDiceCompleted -= OnAssignDiceCompleted;
            _uiFreeDicePool.FreezeAllDiceControllers(false);
           
            _fsmDispatcher.SendRequestResponse();
            _fsmDispatcher.Unpause();
        }
        #endregion
    }
}
