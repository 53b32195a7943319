/*
 * Applies a pin-down effect to one target, taken as the first entries of the kind and entity lists
 * given at construction. Execute asks the combat rules to add the pin-down, records in IsApplied
 * whether it took hold, and returns to the previous state.
 */
using System.Collections.Generic;
using UnityEngine;
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.Player;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{

    public class PinDownActionEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// Both lists are kept by reference and not copied, so changes the caller makes to them
        /// before Execute are seen here.
        /// </summary>
        private List<KindID> _kindIdActionTargets;
        private List<string> _combatEntityActionTargets;

        /// <summary>
        /// Stays false until Execute has run.
        /// </summary>
        private bool _isApplied;
        
        public PinDownActionEffectCombatState( FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            PinDownActionEffect newPinDownActionEffect, List<KindID> newKindIdActionTargets,
            List<string> newCombatEntityActionTargets ) : base(newFsmDispatcher, newActionCoordinate,
            newPinDownActionEffect )
        {
            _combatEntityActionTargets = newCombatEntityActionTargets;
            _kindIdActionTargets = newKindIdActionTargets;
        }

        public bool IsApplied
        {
            get
            {
                return _isApplied;
            }
        }

        public string CombatEntityActionTarget
        {
            get
            {
                // Only index 0 is used; reading this from an empty list throws
                // ArgumentOutOfRangeException.
                return _combatEntityActionTargets[0];
            }
        }
        
        public KindID KindIdActionTarget
        {
            get
            {
                return _kindIdActionTargets[0];
            }
        }

        public PinDownActionEffect PinDownActionEffect()
        {
            return ActionEffect as PinDownActionEffect;
        }
        
        public override void Execute()
        {
            _isApplied = GetCombatRules().AddPinDown( ActionCoordinate, PinDownActionEffect(),
                KindIdActionTarget, CombatEntityActionTarget, GetCombatData());
            
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
