/*
 * Asks the rules to remove pinned down for one kind and returns to the previous state in the same
 * call. The list passed to the rules belongs to the state; it is cleared before each use and stays
 * readable through CombatEntityIds afterwards.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects
{
    public class RemovePinnedDownSkillEffectState : CombatState
    {
        private KindID _kindId;

        /// <summary>
        /// Belongs to this instance; clearing it on each Execute leaves nothing from an earlier run
        /// in it.
        /// </summary>
        private List<string> s_combatEntityIdsHelper = new List<string>();

        public RemovePinnedDownSkillEffectState(FsmDispatcher newFsmDispatcher, KindID newKindId)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public List<string> CombatEntityIds
        {
            get
            {
                return s_combatEntityIdsHelper;
            }
        }

        public KindID KindId
        {
            get
            {
                return _kindId;
            }
        }

        public override void Execute()
        {
            s_combatEntityIdsHelper.Clear();
            GetCombatRules().RemovePinDown(KindId, s_combatEntityIdsHelper, GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
