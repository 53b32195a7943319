/*
 * Applies a stat change to every entity chosen by the effect's scope and range. The constructor
 * marks the combat subphase as StatsEffect and clears the shared target list. Execute then
 * collects targets through the combat rules, adds a salvo modifier carrying the given source type
 * to each, and records each nullable result in StatTypesResult before returning to the previous
 * state.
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
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    
    public class StatsEffectCombatState : Action.EffectCombatState
    {

        /// <summary>
        /// Both lists are static and shared by all instances; after Execute, StatTypesResult[i]
        /// belongs to Targets[i].
        /// </summary>
        private static List<InteractionCoordinate> _targets = new List<InteractionCoordinate>();
        private static List<bool?> _statTypesResult = new List<bool?>();

        /// <summary>
        /// Passed unchanged to every AddSalvoModifierToEntity call.
        /// </summary>
        private ModifierSourceType _modifierSourceType;

        public StatsEffectCombatState(FsmDispatcher newFsmDispatcher,
            ModifierSourceType newModifierSourceType,
            ActionCoordinate newActionCoordinate, StatsActionEffect newStatsActionEffect) : base(
            newFsmDispatcher,
            newActionCoordinate, newStatsActionEffect)
        {
            GetCombatData().CombatSubphase = CombatSubphaseType.StatsEffect;

            _modifierSourceType = newModifierSourceType;
            
            _targets.Clear();
        }

        public List<InteractionCoordinate> Targets
        {
            get { return _targets; }
        }

        public List<bool?> StatTypesResult
        {
            get { return _statTypesResult; }
        }

        public StatsActionEffect StatsActionEffect()
        {
            return ActionEffect as StatsActionEffect;
        }

        public override void Execute()
        {
            // Results are cleared on each run so they stay index-aligned with the targets gathered
            // next.
            _statTypesResult.Clear();
            
            GetCombatRules().GetEffectEntitiesTargets(ActionCoordinate, StatsActionEffect().Scope,
                StatsActionEffect().Range, _targets , GetCombatData());
            
            for ( int i = 0; i < _targets.Count; i++) 
            {
                bool? result = 
                    GetCombatRules().AddSalvoModifierToEntity( _targets[i].DestinationKindId, 
                        _targets[i].DestinationCombatId, StatsActionEffect().ChangeStatsValue,
                        StatsActionEffect().StatsActionType, _modifierSourceType, 
                        GetCombatData());
                    
                // Adding in loop order keeps the results in target order; each entry is whatever
                // nullable value the rules returned.
                _statTypesResult.Add( result);
            } 
            
             _fsmDispatcher.BackToPreviousState();
        }

       
    }
}
