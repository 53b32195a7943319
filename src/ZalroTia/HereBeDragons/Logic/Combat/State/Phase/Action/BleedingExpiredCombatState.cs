/*
 * Has the combat rules expire bleeding on a set of combat entities of one kind, and exposes the
 * ids that the rules report as expired through a static list. When no entity list is given, every
 * combat entity of the kind at construction time is processed.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
	public class BleedingExpiredCombatState : CombatState
	{
        /// <summary>
        /// Static, so every instance shares it; it holds the result of whichever instance ran
        /// Execute most recently.
        /// </summary>
        private static List<string> _expiredCombatEntityIds = new List<string>();
        private KindID _kindId;
        private List<string> _combatEntitiesToProcess;

		public BleedingExpiredCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId, List<string> newCombatEntitiesToProcess = null) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            // A given list is used as it is; with null, the ids are collected below.
            if (newCombatEntitiesToProcess != null)
                _combatEntitiesToProcess = newCombatEntitiesToProcess;
            else
            {
                _combatEntitiesToProcess = new List<string>();
                // Reads combat data inside the constructor, so combat data must already be
                // available when the state is created.
                KindData kindData = GetCombatData().KindDataForID(newKindId);

                for (int i = 0; i < kindData.CombatEntities.Count; i++)
                    _combatEntitiesToProcess.Add(kindData.CombatEntities[i].ID);
            }
        }

        public List<string> ExpiredCombatEntityIds => _expiredCombatEntityIds;
        public KindID KindId => _kindId;

        public override void Execute()
        {
            // Emptied before the rules fill it, so ids from an earlier run do not mix with this
            // one.
            _expiredCombatEntityIds.Clear();
            GetCombatRules().ExpireBleeding(KindId, _combatEntitiesToProcess, _expiredCombatEntityIds, GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
