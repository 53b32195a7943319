/*
 * Gives an extra salvo round. It picks the kinds that take part, marks every entity of those kinds
 * that is not a target as forbidden from salvoing, and then runs KindSalvoCombatState once per
 * kind. The first Execute starts a fresh combat log with an ExtraSalvoCombatLogInfo and sets the
 * targets. Each later call, made when the dispatcher returns here, moves to the next kind until
 * the list runs out and the previous state is restored.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Salvo;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class ExtraSalvoEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// Static and shared by instances; SetTargets replaces it with the list the rules return.
        /// </summary>
        static List<KindID> _targetKindIds = new List<KindID>();
        private bool _isStarted;
        /// <summary>
        /// Index of the next kind to salvo; it is advanced after the change of state is requested.
        /// </summary>
        private int _currentKindIndex;

        public ExtraSalvoEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            ExtraSalvoActionEffect newExtraSalvoEffect) : base(
            newFsmDispatcher, newActionCoordinate, newExtraSalvoEffect)
        {
            _targetKindIds.Clear();
        }

        public ExtraSalvoActionEffect ExtraSalvoActionEffect()
        {
            return ActionEffect as ExtraSalvoActionEffect;
        }

        private void SetTargets()
        {
            //set available targets kind
            _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(ActionCoordinate.KindId,
                ExtraSalvoActionEffect().Scope == ActionScopeType.All &&
                ExtraSalvoActionEffect().Range == ActionRangeType.Self
                    ? ActionScopeType.Caller
                    : ExtraSalvoActionEffect().Scope, GetCombatData());

            List<InteractionCoordinate> combatEntityIdActionTargets = new List<InteractionCoordinate>();
            GetCombatRules().GetEffectEntitiesTargets(ActionCoordinate,
                ExtraSalvoActionEffect().Scope,
                ExtraSalvoActionEffect().Range,
                combatEntityIdActionTargets,
                GetCombatData());
            //leave available target for type
            for (int kindIndex = 0; kindIndex < _targetKindIds.Count; kindIndex++)
            {
                KindData kindData = GetCombatData().KindDataForID(_targetKindIds[kindIndex]);
                for (int entityIndex = 0; entityIndex < kindData.CombatEntities.Count; entityIndex++)
                {
                    // Example: a kind with entities A, B and C where only B is a target ends with
                    // A and C marked ExtraSalvo and B left as it was.
                    if (combatEntityIdActionTargets.Exists((InteractionCoordinate x) =>
                        x.DestinationKindId == _targetKindIds[kindIndex] && x.DestinationCombatId ==
                        kindData.CombatEntities[entityIndex].ID))
                    {
                        continue;
                    }

                    kindData.CombatEntities[entityIndex].SalvoForbidden =
                        SalvoForbiddenType.ExtraSalvo;
                }
            }
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                // Earlier log entries are dropped so the log holds only this extra salvo.
                GetCombatData().CombatLogInfos.Clear();
                ExtraSalvoCombatLogInfo extraSalvoCombatLogInfo = new ExtraSalvoCombatLogInfo();
                GetCombatData().CombatLogInfos.Add(extraSalvoCombatLogInfo);
                _isStarted = true;
                _currentKindIndex = 0;
                SetTargets();
            }

            if (_currentKindIndex < _targetKindIds.Count)
            {
                _fsmDispatcher.ChangeState(new KindSalvoCombatState(_fsmDispatcher, _targetKindIds[_currentKindIndex]));
                _currentKindIndex += 1;
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
