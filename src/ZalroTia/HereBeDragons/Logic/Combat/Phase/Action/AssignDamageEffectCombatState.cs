/*
 * Picks the targets of a damage effect according to its Range. Fixed ranges (All, AllBesidesSelf,
 * Random, Self) compute the targets directly, record them in CombatData's current target lists,
 * and switch to TakeDamageEffectCombatState. The Any and AnyBesidesSelf ranges only check that a
 * candidate exists, then send an AssignDamageAnyEffectRequest to the source kind's player;
 * ExecuteWithResponse takes the chosen target and continues to the same damage state. The target
 * lists are static, so every instance works on the same two lists, and the constructor and Execute
 * each clear and refill them.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
	public class AssignDamageEffectCombatState : DamageEffectCombatState
	{
        /// <summary>
        /// Shared by every instance; it is cleared at the start of SetupManyTargetsMode and
        /// Execute, and this list object itself is handed to TakeDamageEffectCombatState.
        /// </summary>
        private static List<InteractionCoordinate> _damageTargets = new List<InteractionCoordinate>();
        /// <summary>
        /// Kind ids that the effect's Scope reaches from the source kind; this is also static and
        /// is overwritten on each computation.
        /// </summary>
        private static List<KindID> _targetKindIds;
        /// <summary>
        /// True only when the range is Any or AnyBesidesSelf and at least one candidate exists.
        /// </summary>
        private bool _isManyTargets;

		public AssignDamageEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, DamageActionEffect newDamageActionEffect) : base(newFsmDispatcher, newActionCoordinate, newDamageActionEffect)
        {
            // Computed at construction, so IsManyTargets can be read before Execute has run.
            SetupManyTargetsMode();
        }

        public bool IsManyTargets => _isManyTargets;

        private void SetupManyTargetsMode()
        {
            _damageTargets.Clear();
            _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(InteractionCoordinate.SourceKindId, DamageActionEffect().Scope, GetCombatData());

            if (DamageActionEffect().Range == ActionRangeType.Any)
                GetCombatRules().GetPotentialTargetsForRangeAny(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());
            else if (DamageActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                GetCombatRules().GetPotentialTargetsForRangeAnyBesidesSelf(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());

            // For a range such as All, neither branch runs, the list stays empty and the result is
            // false.
            _isManyTargets = _damageTargets.Count > 0;
        }

		public override void Execute()
		{
            // The second Execute comes after TakeDamageEffectCombatState hands control back, and
            // it just returns to the previous state.
            if (!_isStarted)
            {
                _isStarted = true;
                _damageTargets.Clear();

                _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(InteractionCoordinate.SourceKindId, DamageActionEffect().Scope, GetCombatData());

                if (DamageActionEffect().Range == ActionRangeType.All)
                {
                    GetCombatRules().GetTargetsForRangeAll(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());

                    // For All, the destination kind is the first kind the scope reached, if there
                    // is one.
                    if (_targetKindIds.Count > 0)
                        _interactionCoordinate.DestinationKindId = _targetKindIds[0];
                }
                else if (DamageActionEffect().Range == ActionRangeType.AllBesidesSelf)
                    GetCombatRules().GetTargetsForRangeAllBesidesSelf(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());
                else if (DamageActionEffect().Range == ActionRangeType.Any || DamageActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                {
                    if (DamageActionEffect().Range == ActionRangeType.Any)
                        GetCombatRules().GetPotentialTargetsForRangeAny(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());
                    else if (DamageActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                        GetCombatRules().GetPotentialTargetsForRangeAnyBesidesSelf(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());

                    // With no candidate there is nothing to choose, so the state returns without
                    // sending a request.
                    if (_damageTargets.Count <= 0)
                    {
                        _fsmDispatcher.BackToPreviousState();
                        return;
                    }

                    // The candidates served only as an existence check; emptying the list here
                    // leaves it holding just the player's pick after ExecuteWithResponse.
                    _damageTargets.Clear();

                    BasePlayer player = PlayerHelper.PlayerForKindID(InteractionCoordinate.SourceKindId, _fsmDispatcher.Players);
                    // The damage is computed now and travels in the request together with the
                    // range, the scope and the action coordinate.
                    int damageValue = GetCombatData().DamagesValue(DamageActionEffect(), ActionCoordinate);
                    _fsmDispatcher.SendRequest(new AssignDamageAnyEffectRequest(InteractionCoordinate.SourceKindId, InteractionCoordinate.SourceCombatId, DamageActionEffect().Range, DamageActionEffect().Scope, damageValue, ActionCoordinate), player);

                    // The state stays current without a state change and waits for the response;
                    // _isStarted is already true.
                    return;
                }
                else if (DamageActionEffect().Range == ActionRangeType.Random)
                    GetCombatRules().GetTargetsForRangeRandom(_targetKindIds, ActionCoordinate, _damageTargets, GetCombatData());
                else if (DamageActionEffect().Range == ActionRangeType.Self)
                    GetCombatRules().GetTargetsForRangeSelf(ActionCoordinate, _damageTargets, GetCombatData());

                // All, AllBesidesSelf, Random and Self meet here; an empty target list ends the
                // effect with no damage state.
                if (_damageTargets.Count <= 0)
                {
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }

                // The two lists are filled in parallel, so index i of each describes the same
                // target.
                GetCombatData().CurrentKindIdActionTargets.Clear();
                GetCombatData().CurrentCombatEntityIdActionTargets.Clear();
                for (int i = 0; i < _damageTargets.Count; i++)
                {
                    InteractionCoordinate ic = _damageTargets[i];
                    GetCombatData().CurrentKindIdActionTargets.Add(ic.DestinationKindId);
                    GetCombatData().CurrentCombatEntityIdActionTargets.Add(ic.DestinationCombatId);
                }

                // Because _isStarted is now true, the Execute that runs when this damage state
                // returns takes the else branch.
                _fsmDispatcher.ChangeState(new TakeDamageEffectCombatState(_fsmDispatcher, ActionCoordinate, _damageTargets, DamageActionEffect()));
            }
            else
                _fsmDispatcher.BackToPreviousState();
        }

        /// <summary>
        /// Handles the player's pick for Any and AnyBesidesSelf: it copies the chosen destination
        /// into this state's coordinate, makes it the only current target, and moves on to damage.
        /// </summary>
        public override void ExecuteWithResponse(BaseRequest request)
        {
            AssignDamageAnyEffectRequest assignReq = request as AssignDamageAnyEffectRequest;

            InteractionCoordinate.DestinationKindId = assignReq.InteractionCoordinate.DestinationKindId;
            InteractionCoordinate.DestinationCombatId = assignReq.InteractionCoordinate.DestinationCombatId;            

            GetCombatData().CurrentKindIdActionTargets.Clear();
            GetCombatData().CurrentCombatEntityIdActionTargets.Clear();
            GetCombatData().CurrentKindIdActionTargets.Add(InteractionCoordinate.DestinationKindId);
            GetCombatData().CurrentCombatEntityIdActionTargets.Add(InteractionCoordinate.DestinationCombatId);
            // This adds the state's own InteractionCoordinate object, so the list, emptied in
            // Execute, holds this single target.
            _damageTargets.Add(InteractionCoordinate);

            _fsmDispatcher.ChangeState(new TakeDamageEffectCombatState(_fsmDispatcher, ActionCoordinate, _damageTargets, DamageActionEffect()));
        }
    }
}
