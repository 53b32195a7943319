/*
 * Base for the states of CombatFsm. Execute and ExecuteWithResponse do nothing unless a subclass
 * overrides them, and the getters reach the combat data, rules, campaign manager and logic helper
 * through the owning dispatcher.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat.State
{
    using Evsalor.Fsm;
    using Evsalor.Fsm.State;
    using Evsalor.Fsm.Request;
    using ZalroTia.HereBeDragons.Data.Combat;
    using ZalroTia.HereBeDragons.Logic.Combat;
    using ZalroTia.HereBeDragons.Logic.Combat.Rules;
    using ZalroTia.HereBeDragons.Data.Game.Campaign;
    using ZalroTia.HereBeDragons.Logic.Combat.Helper;

    /// <summary>
    /// CombatState is closer to  a Reactive State but this is dependant to the CombatFsm with a get CombatFsm and some properties
    /// </summary>
    public abstract class CombatState : BaseState
    {
        #region methods

        public CombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
        }

        public CombatFsm GetCombatFsm()
        {
            // The as cast yields null when the dispatcher is not a CombatFsm, and each getter
            // below then throws NullReferenceException.
            return _fsmDispatcher as CombatFsm;
        }

        public CombatData GetCombatData()
        {
            return GetCombatFsm().CombatData;
        }

        public ICombatRules GetCombatRules()
        {
            return GetCombatFsm().CombatRules;
        }

        public CampaignManager GetCampaignManager()
        {
            return GetCombatFsm().CampaignManager;
        }

        public CombatLogicHelper GetCombatLogicHelper()
        {
            return GetCombatFsm().CombatLogicHelper;
        }
        #endregion
    }
}
