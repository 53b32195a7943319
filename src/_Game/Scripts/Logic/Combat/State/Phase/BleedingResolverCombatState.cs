/*
 * Adds a list of bleeding hits to the combat data's hit list on its first Execute and returns to
 * the previous state on the next.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace _Game.Scripts.Logic.Combat.State.Phase
{
    public class BleedingResolverCombatState : CombatState
    {
        private bool _isStarted;
        private List<Hit> _bleedingList = new List<Hit>();

        public List<Hit> BleedingList => _bleedingList;

        public BleedingResolverCombatState(List<Hit> newBleedingList, FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
            // The entries are copied into this instance's own list, so later changes to the
            // caller's list do not affect it.
            BleedingList.Clear();
            BleedingList.AddRange(newBleedingList);
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                // Appended, not cleared first, so hits already recorded stay alongside the
                // bleeding ones.
                GetCombatData().Hits.AddRange(_bleedingList);
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
