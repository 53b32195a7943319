/*
 * Runs the salvo phase for one kind: it first assigns as many salvos as the rules allow, then
 * fires them all. Each call of Execute does one step. It either assigns the next salvo through a
 * SingleAssignSalvoCombatState or, once all are assigned, hands over to FireAllSalvosCombatState;
 * the call after that one leaves. Both ways out go through the private BackToPreviousState, which
 * resets the kind's salvo availability to SalvoForbiddenType.None.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo
{
    public class KindSalvoCombatState : CombatState
    {
        /// <summary>
        /// Guards the one-time reading of the salvo count and the reset of the shared salvo state.
        /// </summary>
        private bool _isStarted;

        private bool _isAssigned;

        private bool _isFired;

        /// <summary>
        /// Number of salvos still to assign; it counts down to zero, and reaching zero sets
        /// _isAssigned.
        /// </summary>
        private int _salvosCount;

        private KindID _kindId;

        /// <summary>
        /// Id of the entity that made the last salvo, passed to the rules so they can pick the next
        /// one; it is empty before the first.
        /// </summary>
        private string _currentCombatEntitySalvo = string.Empty;

        public KindSalvoCombatState(
            FsmDispatcher newFsmDispatcher,
            KindID newKindId)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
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
            if (!_isAssigned)
            {
                AssignSalvos();
            }
            else if(!_isFired)
            {
                _isFired = true;
                _fsmDispatcher.ChangeState(new FireAllSalvosCombatState(_fsmDispatcher));
            }
            else
            {
                BackToPreviousState();
            }
        }

        private void AssignSalvos()
        {
            KindData kindData = GetCombatData().KindDataForID(_kindId);
            // The count is read and the shared salvo list is reset on the first call only. A count
            // of zero then ends the state without assigning or firing anything.
            if (_salvosCount == 0)
            {
                if (!_isStarted)
                {
                    _salvosCount = GetCombatRules().GetSalvosCount(
                        kindData,
                        GetCombatData());
                    _currentCombatEntitySalvo = string.Empty;
                    GetCombatData().CurrentCombatEntitySalvoIndex = -1;
                    GetCombatData().Salvos.Clear();
                    _isStarted = true;
                }

                if (_salvosCount == 0)
                {
                    BackToPreviousState();
                    return;
                }
            }

            // Example: with a count of 3, three calls decrement it to 2, 1 and 0. The third call
            // sets _isAssigned, so the next call fires.
            _salvosCount--;
            if (_salvosCount == 0)
            {
                _isAssigned = true;
            }

            SalvoStateType state;
            // The rules pick which entity makes the next salvo, starting from the previous one.
            _currentCombatEntitySalvo = GetCombatRules().GetCurrentSalvoEntityId(
                kindData,
                _currentCombatEntitySalvo,
                out state,
                GetCombatData());

            CombatEntityData combatEntityData = kindData.CombatEntityForId(_currentCombatEntitySalvo);
            // The shared combat data stores the entity's position in the kind's entity list, not
            // its id.
            int combatEntityIndex = kindData.CombatEntities.IndexOf(combatEntityData);
            GetCombatData().CurrentCombatEntitySalvoIndex = combatEntityIndex;

            _fsmDispatcher.ChangeState(new SingleAssignSalvoCombatState(
                _fsmDispatcher,
                _kindId,
                _currentCombatEntitySalvo));
        }

        private void BackToPreviousState()
        {
            // Builds a one-item list so that only this kind's salvo availability is set back to
            // SalvoForbiddenType.None before leaving.
            List<KindID> kindIdsToPlay = new List<KindID>()
            {
                _kindId,
            };
            GetCombatRules().SetSalvoAvailabilityForKind(kindIdsToPlay, SalvoForbiddenType.None, GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
