/*
 * Base for the states of CombatMinionFsm, with empty Execute and ExecuteWithResponse methods and
 * getters that read combat data and rules from the owning dispatcher.
 */
namespace _Game.Scripts.Logic.Combat.State
{
    using Evsalor.Fsm;
    using Evsalor.Fsm.Request;
    using ZalroTia.HereBeDragons.Data.Combat;
    using ZalroTia.HereBeDragons.Logic.Combat;
    using ZalroTia.HereBeDragons.Logic.Combat.Rules;

    public class CombatMinionState : Evsalor.Fsm.State.BaseState
    {
        #region methods

        public CombatMinionState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
        }

        public CombatMinionFsm GetCombatMinionFsm()
        {
            // Null when the dispatcher is not a CombatMinionFsm, which makes both getters below
            // throw NullReferenceException.
            return _fsmDispatcher as CombatMinionFsm;
        }

        public CombatData GetCombatData()
        {
            return GetCombatMinionFsm().CombatData;
        }

        public ICombatRules GetCombatRules()
        {
            return GetCombatMinionFsm().CombatRules;
        }
        #endregion
    }
}
