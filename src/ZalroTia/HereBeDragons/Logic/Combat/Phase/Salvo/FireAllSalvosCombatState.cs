/*
 * Fires the recorded salvos in groups that share a destination combat entity, one group per call
 * of Execute. The first call sorts the salvos by destination, so salvos with equal destinations
 * sit next to each other. Each call then scans forward from the end of the last group to the last
 * salvo of the next run and hands that index range to a FireSingleSalvoCombatState. Once no salvo
 * is left, control goes back to the previous state.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using System.Linq;
using UnityEngine;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using Evsalor.Fsm.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo
{
    public class FireAllSalvosCombatState : CombatState
    {
        /// <summary>
        /// Makes the sort happen on the first call of Execute only.
        /// </summary>
        private bool _isStarted;

        /// <summary>
        /// Index of the last salvo in the group fired most recently; it starts at -1 so that the
        /// first increment points at salvo 0.
        /// </summary>
        private int _currentSalvoIndex = -1;

        private string _currentDestCombatEntityId = string.Empty;

        public FireAllSalvosCombatState(FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            // Sort
            if (!_isStarted)
            {
                GetCombatData().SortSalvosByDestinationCombatEntity();
                _isStarted = true;
            }

            // Index
            _currentSalvoIndex++;
            // Example: with destinations A, A, B, the first call fires the range 0..1 and the next
            // call starts at 2 and fires 2..2.
            int fromBurstIndex = _currentSalvoIndex;

            GetCombatData().CombatLogInfos.Clear();
            _currentDestCombatEntityId = string.Empty;
            bool isTargetGroupedFound = false;
            while (!isTargetGroupedFound && _currentSalvoIndex < GetCombatData().Salvos.Count)
            {
                InteractionCoordinate interactionCoordinate = GetCombatData().Salvos[_currentSalvoIndex];

                if (_currentDestCombatEntityId == string.Empty)
                {
                    _currentDestCombatEntityId = interactionCoordinate.DestinationCombatId;
                }

                // A group ends at the last salvo, or where the next salvo has a different
                // destination; otherwise the index moves on and the scan continues.
                if ((_currentSalvoIndex + 1 >= GetCombatData().Salvos.Count) ||
                    (_currentDestCombatEntityId != GetCombatData().Salvos[_currentSalvoIndex + 1].DestinationCombatId))
                {
                    isTargetGroupedFound = true;
                }
                else
                {
                    _currentSalvoIndex++;
                }
            }

            if (isTargetGroupedFound)
            {
                _fsmDispatcher.ChangeState(new FireSingleSalvoCombatState(_fsmDispatcher, fromBurstIndex, _currentSalvoIndex));
            }
            else
            {
                // Reached once the index has passed the end of the list, which also covers an
                // empty list.
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
