/*
 * Applies a heal effect whose targets depend on the effect's range. All, AllBesidesSelf, Random
 * and Self gather targets directly and heal each one that qualifies. Any and AnyBesidesSelf ask
 * the acting kind's player to choose when more than one healable candidate exists, and finish in
 * ExecuteWithResponse. Targets live in a static list shared by all instances, and CombatData.Heals
 * is cleared before each heal run. A heal hands over to HealResolverCombatState, while finding
 * nobody to heal, or any later Execute call, returns to the previous state.
 */
using System.Collections.Generic;
using UnityEngine;
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{

    public class MedicEffectCombatState : EffectCombatState
    {
        
        /// <summary>
        /// Static, so every MedicEffectCombatState shares it; constructing or starting any instance
        /// clears it.
        /// </summary>
        private static List<InteractionCoordinate> _healTargets = new List<InteractionCoordinate>();
        /// <summary>
        /// Destination kinds for the effect's scope; also static and overwritten by each instance.
        /// </summary>
        private static List<KindID> _targetKindIds;

        /// <summary>
        /// Set on the first Execute; any later Execute returns to the previous state instead of
        /// healing again.
        /// </summary>
        private bool _isStarted;
        /// <summary>
        /// True when the range offers more than one candidate and at least one of them can be
        /// healed.
        /// </summary>
        private bool _isManyTargets;

        public MedicEffectCombatState( FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            MedicActionEffect newMedicActionEffect ) : base(newFsmDispatcher, newActionCoordinate, newMedicActionEffect )
        {
            // Runs the same candidate search as Execute, so IsManyTargets is known right after
            // construction.
            SetupManyTargetsMode();
        }

        public bool IsManyTargets
        {
            get
            {
                return _isManyTargets;
            }
        }

        public MedicActionEffect MedicActionEffect()
        {
            return ActionEffect as MedicActionEffect;
        }
        
        /// <summary>
        /// Only Any and AnyBesidesSelf can offer a choice; for other ranges the list stays empty
        /// and _isManyTargets stays false.
        /// </summary>
        private void SetupManyTargetsMode()
        {
            _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(ActionCoordinate.KindId,
                MedicActionEffect().Scope, GetCombatData());
            _healTargets.Clear();
            GetCombatData().Heals.Clear();
            
            if ( MedicActionEffect().Range == ActionRangeType.Any || MedicActionEffect().Range == ActionRangeType.AnyBesidesSelf)
            {
                    if( MedicActionEffect().Range == ActionRangeType.Any)
                    {
                        GetCombatRules().GetPotentialTargetsForRangeAny(_targetKindIds, ActionCoordinate,
                            _healTargets, GetCombatData());
                    } else if ( MedicActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                    {                
                        GetCombatRules().GetPotentialTargetsForRangeAnyBesidesSelf(_targetKindIds, ActionCoordinate,
                            _healTargets, GetCombatData());
                    }

                // With a single candidate there is nothing to choose; with several, one healable
                // entity is enough to set the flag.
                if ( _healTargets.Count > 1)
                {
                    for (int i = 0; i < _healTargets.Count; i++)
                    {
                        KindData kindData = GetCombatData().KindDataForID(_healTargets[i].DestinationKindId);
                        CombatEntityData combatEntity = kindData.CombatEntityForId(_healTargets[i].DestinationCombatId);

                        if (GetCombatRules().IsEntityForHeal(combatEntity))
                        {
                            _isManyTargets = true;
                            return;
                        }
                    }
                }
            }
        }
        
        public override void Execute()
        {

            if (!_isStarted)
            {
                _isStarted = true;

                // The list is cleared and filled again here, so what the constructor gathered is
                // not reused.
                _targetKindIds = GetCombatRules().GetDestinationKindDatasByActionScopeType(ActionCoordinate.KindId,
                    MedicActionEffect().Scope, GetCombatData());

                _healTargets.Clear();
                GetCombatData().Heals.Clear();

                if (MedicActionEffect().Range == ActionRangeType.All )
                {
                    GetCombatRules().GetTargetsForRangeAll(_targetKindIds, ActionCoordinate, _healTargets,
                        GetCombatData());
                } else if ( MedicActionEffect().Range == ActionRangeType.AllBesidesSelf)
                {
                    GetCombatRules().GetTargetsForRangeAllBesidesSelf(_targetKindIds, ActionCoordinate, _healTargets,
                        GetCombatData());
                } else if ( MedicActionEffect().Range == ActionRangeType.Any || MedicActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                {
                    if( MedicActionEffect().Range == ActionRangeType.Any)
                    {
                        GetCombatRules().GetPotentialTargetsForRangeAny(_targetKindIds, ActionCoordinate,
                            _healTargets, GetCombatData());
                    } else if ( MedicActionEffect().Range == ActionRangeType.AnyBesidesSelf)
                    {                
                        GetCombatRules().GetPotentialTargetsForRangeAnyBesidesSelf(_targetKindIds, ActionCoordinate,
                            _healTargets, GetCombatData());
                    }

                    // Zero or one candidate falls through to the heal loop below, so a lone
                    // candidate is healed without asking.
                    if ( _healTargets.Count > 1)
                    {
                        for (int i = 0; i < _healTargets.Count; i++)
                        {
                            KindData kindData = GetCombatData().KindDataForID(_healTargets[i].DestinationKindId);
                            CombatEntityData combatEntity = kindData.CombatEntityForId(_healTargets[i].DestinationCombatId);

                            if ( GetCombatRules().IsEntityForHeal(combatEntity))
                            {          
                                // The request goes to the player of CurrentKindID and carries the
                                // heal amount; the state then waits for ExecuteWithResponse.
                                BasePlayer player = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID,
                                    _fsmDispatcher.Players);
                                _fsmDispatcher.SendRequest(new MedicEffectRequest(ActionCoordinate.KindId, ActionCoordinate.CombatEntityId,MedicActionEffect().Range, MedicActionEffect().Scope , GetCombatData().HealthIncrease( MedicActionEffect(), ActionCoordinate) ),
                                    player);
                                return;
                            }
                        }

                        // Several candidates but none healable ends the effect without healing.
                        _fsmDispatcher.BackToPreviousState();
                        return;

                    }
                } else if ( MedicActionEffect().Range == ActionRangeType.Random)
                {
                    GetCombatRules().GetTargetsForRangeRandom(_targetKindIds, ActionCoordinate, _healTargets,
                        GetCombatData());
                }
                else if (MedicActionEffect().Range == ActionRangeType.Self)
                {
                    GetCombatRules().GetTargetsForRangeSelf(ActionCoordinate, _healTargets, GetCombatData());
                }
                
                bool healed = false;
                
                // Each target accepted by IsEntityForHeal is healed by the HealthIncrease for this
                // effect and coordinate, and the others are skipped. Example: Self range with a
                // healable caster gives one heal and sets healed to true.
                for (int i = 0; i < _healTargets.Count; i++)
                {
                    KindData kindData = GetCombatData().KindDataForID(_healTargets[i].DestinationKindId);
                    CombatEntityData combatEntity = kindData.CombatEntityForId(_healTargets[i].DestinationCombatId);

                    if ( GetCombatRules().IsEntityForHeal(combatEntity) )
                    {
                        healed = true;
                        GetCombatRules().Heal(_healTargets[i], GetCombatData().HealthIncrease( MedicActionEffect(), ActionCoordinate),
                            GetCombatData());
                    }
                }

                // If no target qualified, HealResolverCombatState is skipped.
                if ( !healed)
                {
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }

                _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
                return;
            }

            // Any Execute after the first ends the effect, so it is not applied twice.
            _fsmDispatcher.BackToPreviousState();
            
        }

        /// <summary>
        /// Takes the player's pick for Any and AnyBesidesSelf and expects a MedicEffectRequest; a
        /// DestinationKindId of None means no target was chosen.
        /// </summary>
        public override void ExecuteWithResponse(BaseRequest request)
        {
            MedicEffectRequest medicEffectRequest = request as MedicEffectRequest;

            if ( medicEffectRequest.Coordinate.DestinationKindId == KindID.None)
            {
                _fsmDispatcher.BackToPreviousState();
                return;
            } 

            // The chosen target replaces the current action targets, so later steps see exactly
            // one kind and one entity.
            GetCombatData().CurrentKindIdActionTargets.Clear();
            GetCombatData().CurrentCombatEntityIdActionTargets.Clear();
            
            GetCombatData().CurrentKindIdActionTargets.Add( medicEffectRequest.Coordinate.DestinationKindId);
            GetCombatData().CurrentCombatEntityIdActionTargets.Add( medicEffectRequest.Coordinate.DestinationCombatId);

            // Heals is reset before the single heal is added, as in the batch path of Execute.
            GetCombatData().Heals.Clear();
            GetCombatRules().Heal( medicEffectRequest.Coordinate, GetCombatData().HealthIncrease( MedicActionEffect(), ActionCoordinate),
                GetCombatData());
            _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
        }
        
        
    }
}
