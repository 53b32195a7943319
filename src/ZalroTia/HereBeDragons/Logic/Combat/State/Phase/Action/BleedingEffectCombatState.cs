/*
 * Adds bleeding to each target through the combat rules in one Execute, then returns to the
 * previous state. The targets arrive as two parallel lists, a kind id and a combat entity id at
 * the same index.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
	public class BleedingEffectCombatState : EffectCombatState
	{
        /// <summary>
        /// Read by index alongside the kind id list, so it must hold at least as many entries.
        /// </summary>
        private List<string> _combatEntityActionTargets;
        private List<KindID> _kindIdActionTargets;

        public BleedingEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, BleedingActionEffect newBleedingActionEffect, List<KindID> newKindIdActionTargets, List<string> newCombatEntityActionTargets) : base(newFsmDispatcher, newActionCoordinate, newBleedingActionEffect)
        {
            _combatEntityActionTargets = newCombatEntityActionTargets;
            _kindIdActionTargets = newKindIdActionTargets;
        }

        public List<KindID> KindIdActionTargets => _kindIdActionTargets;
        public List<string> CombatEntityActionTargets => _combatEntityActionTargets;

        public BleedingActionEffect BleedingActionEffect()
        {
            return ActionEffect as BleedingActionEffect;
        }

        public override void Execute()
        {
            // The kind id list sets the count, and entry i of each list forms one target.
            for (int i = 0; i < KindIdActionTargets.Count; i++)
                GetCombatRules().AddBleeding(KindIdActionTargets[i], CombatEntityActionTargets[i], GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
