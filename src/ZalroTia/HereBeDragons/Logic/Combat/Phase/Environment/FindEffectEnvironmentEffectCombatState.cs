/*
 * Abstract state that walks the combat entities of one kind. For each entity, it loads the action
 * effects whose dice requirements the rules consider fulfilled and hands the search result to
 * ChangeStateBasedOnEffect. The action coordinate keeps the current entity ID and effect index
 * between Execute calls, and each Execute advances the index before looking. When the current
 * entity's effects are used up, NextCombatEntityId supplies the next entity and its effects are
 * loaded. An empty ID ends the walk through BackToPreviousState, which subclasses may override
 * along with ChangeStateBasedOnEffect.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public abstract class FindEffectEnvironmentEffectCombatState : EnvironmentEffectCombatState
    {
        /// <summary>
        /// An instance field, cleared by the constructor, that carries kind, entity ID and effect
        /// index across calls.
        /// </summary>
        protected ActionCoordinate s_actionCoordinate = new ActionCoordinate();

        protected List<BaseActionEffect> _effects = new List<BaseActionEffect>();
        public ActionCoordinate ActionCoordinate => s_actionCoordinate;

        public FindEffectEnvironmentEffectCombatState(FsmDispatcher newFsmDispatcher, Data.Kind.KindID newKindId, BaseEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId, newEnvironmentEffectData)
        {
            s_actionCoordinate.Clear();
        }

        public override void Execute()
        {
            FindNewEffect();
        }

        private void FindNewEffect()
        {
            s_actionCoordinate.EffectIndex++;
            // Once the incremented effect index reaches the number of loaded effects, the walk
            // moves on to the next entity; for example, with 2 effects loaded, index 2 triggers
            // the move.
            if (s_actionCoordinate.CombatEntityId == string.Empty || _effects.Count <= s_actionCoordinate.EffectIndex)
            {
                s_actionCoordinate.KindId = KindId;
                string newCombatEntityId = GetCombatData().NextCombatEntityId(s_actionCoordinate.KindId, s_actionCoordinate.CombatEntityId);
                if (newCombatEntityId == string.Empty)
                {
                    // No entity follows the current one, so the search ends without calling
                    // ChangeStateBasedOnEffect.
                    BackToPreviousState();
                    return;
                }
                s_actionCoordinate.CombatEntityId = newCombatEntityId;
                CombatEntityData sourceCombatEntityData = GetCombatData().KindDataForID(KindId).CombatEntityForId(s_actionCoordinate.CombatEntityId);
                // The replacement list becomes the set the index is checked against on later
                // calls.
                _effects = GetCombatRules().GetActionEffectsForFulfiledDiceRequirement(sourceCombatEntityData, s_actionCoordinate, GetCombatData(), true);
            }
            if (_effects.Count > 0)
            {
                ChangeStateBasedOnEffect();
            }
            else
            {
                // An entity with no qualifying effects is skipped by recursing, which advances the
                // index again and looks for the next entity.
                FindNewEffect();
            }
        }

        /// <summary>
        /// Empty in the base; subclasses decide which state the found effect leads to.
        /// </summary>
        protected virtual void ChangeStateBasedOnEffect()
        {
        }

        protected virtual void BackToPreviousState()
        {
            _fsmDispatcher.BackToPreviousState();
        }
    }

}
