/*
 * Applies super burn to one kind for a given number of missing assigns and resolves the hits that
 * result. The first call clears the hits, has the rules apply super burn, resets
 * FreeDicePoolAssignsCount to zero and starts a HitResolverCombatState. The call after that
 * returns to the previous state.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class SuperBurnCombatState : CombatState
    {
        private KindID _kindId;

        private bool _isStarted;

        /// <summary>
        /// Number of missing assigns handed to ApplySuperBurn; it is fixed at construction.
        /// </summary>
        private int _missingAssigns;

        public SuperBurnCombatState(
            Evsalor.Fsm.FsmDispatcher newFsmDispatcher,
            KindID newKindId,
            int newMissingAssigns)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            _missingAssigns = newMissingAssigns;
        }

        public KindID KindId
        {
            get
            {
                return _kindId;
            }
        }

        public int MissingAssigns
        {
            get
            {
                return _missingAssigns;
            }
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                GetCombatData().Hits.Clear();
                GetCombatRules().ApplySuperBurn(_kindId, MissingAssigns, GetCombatData());

                // Zeroed only after ApplySuperBurn has run, so that call still runs with the count
                // in place.
                GetCombatData().FreeDicePoolAssignsCount = 0;

                _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
