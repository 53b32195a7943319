/*
 * Waits for the player to gain a command point during a minion FSM step. ProcessRequest pauses the
 * minion FSM. Each gained point sets the request count to 1, starts a floating-text animation at
 * the point's world position, then responds and unpauses without waiting for the animation to end.
 */
using _Game.Scripts.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Map;
using Evsalor.Fsm.Request;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.Human.Handler.Kind.Mankind
{
    public class HumanMankindCollectCommandPointsHandler : CombatMinionHandler
    {
        [Inject]
        private UI_CombatManager _uiCombatManager;

        [Inject]
        private CommandPointsSpawnManager _commandPointsSpawnManager;

        public override bool CanHandleRequest(BaseRequest request)
        {
            // Unlike the is-checks in the other handlers, this compares exact types, so a subclass
            // of CollectCommandPointsRequest is not accepted.
            return request.GetType() == typeof(CollectCommandPointsRequest);
        }

        protected CollectCommandPointsRequest CollectCommandPointsRequest()
        {
            return Request as CollectCommandPointsRequest;
        }

        public override void Activate()
        {
            _commandPointsSpawnManager.OnCommandPointGained += OnCommandPointGained;
        }

        public override void Deactivate()
        {
            _commandPointsSpawnManager.OnCommandPointGained -= OnCommandPointGained;
        }
        
        public override void ProcessRequest()
        {
            GetCombatMinionFsm().Pause();
        }

        private void OnCommandPointGained(Vector3 cpPosition)
        {
            // The count is fixed at 1 per event and is also the value the animation shows.
            CollectCommandPointsRequest().Count = 1;

            _uiCombatManager.PlayValueChangedAnimation(CollectCommandPointsRequest().Count,
                    HBDFloatingTextID.CP, cpPosition, OnResolveCommandPointsCountModificationCompleted);

            GetCombatMinionFsm().SendRequestResponse();
            GetCombatMinionFsm().Unpause();
        }

        private void OnResolveCommandPointsCountModificationCompleted()
        {
        }
    }
}
