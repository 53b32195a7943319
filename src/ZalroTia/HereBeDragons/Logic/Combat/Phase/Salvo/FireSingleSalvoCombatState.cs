/*
 * Fires one group of salvos, given by a start and an end salvo index, and then has its hits
 * resolved. The first call of Execute clears the hit list, asks the rules to turn the salvos in
 * that range into hits, and hands over to a HitResolverCombatState. The call after that state
 * returns goes back to the previous state.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using UnityEngine;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo
{
    public class FireSingleSalvoCombatState : CombatState
    {
        private bool _isStarted;

        /// <summary>
        /// First salvo index of the group, as set by FireAllSalvosCombatState.
        /// </summary>
        private int _fromSalvoIndex;

        /// <summary>
        /// Last salvo index of the group; the caller passes the group's final salvo, so the range
        /// includes it.
        /// </summary>
        private int _toSalvoIndex;

        public FireSingleSalvoCombatState(
            FsmDispatcher newFsmDispatcher,
            int newFromSalvoIndex,
            int newToSalvoIndex)
            : base(newFsmDispatcher)
        {
            _fromSalvoIndex = newFromSalvoIndex;
            _toSalvoIndex = newToSalvoIndex;
        }

        public int FromSalvoIndex
        {
            get
            {
                return _fromSalvoIndex;
            }
        }

        public int ToSalvoIndex
        {
            get
            {
                return _toSalvoIndex;
            }
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                // Clearing first keeps hits from an earlier group out of what the resolver gets.
                GetCombatData().Hits.Clear();
                GetCombatRules().Salvo(_fromSalvoIndex, _toSalvoIndex, GetCombatData());
                _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
