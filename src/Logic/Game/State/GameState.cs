// Base of the campaign-board states; like CombatState it reaches the data, rules and campaign
// through the GameFsm that runs it.
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Game;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Logic.Game;
using ZalroTia.HereBeDragons.Logic.Game.Rules;

namespace Logic.Game.State
{
    /// <summary>
    /// Abstract base whose Execute and ExecuteWithResponse do nothing, so a phase state overrides
    /// only the entry point it uses.
    /// </summary>
    public abstract class GameState : BaseState
    {
        #region methods

        public GameState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        /// <summary>
        /// Every phase state shown overrides this to do its one step and then call ChangeState or
        /// BackToPreviousState.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// None of the phase states shown override it, so a request sent to them has no effect.
        /// </summary>
        public override void ExecuteWithResponse(BaseRequest request)
        {
        }

        public GameFsm GetGameFsm()
        {
            // The as cast gives null when the dispatcher is not a GameFsm, and each getter below
            // would then throw, so these states need a GameFsm to run them.
            return _fsmDispatcher as GameFsm;
        }

        public GameData GetGameData()
        {
            return GetGameFsm().GameData;
        }

        public IGameRules GetGameRules()
        {
            return GetGameFsm().GameRules;
        }

        public CampaignManager GetCampaignManager()
        {
            return GetGameFsm().CampaignManager;
        }
        #endregion
    }
}
