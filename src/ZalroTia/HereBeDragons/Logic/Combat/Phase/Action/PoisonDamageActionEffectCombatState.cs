/*
 * Applies poison to every entity chosen by the effect's scope and range. Execute fills the static
 * Targets list through the combat rules, gives each target the effect's damage and duration as
 * poison, and returns to the previous state. Targets keeps that list until the next instance is
 * constructed, because the constructor clears it.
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

    public class PoisonDamageActionEffectCombatState : EffectCombatState
    {
        
        /// <summary>
        /// Static, so all instances share one list.
        /// </summary>
        private static List<InteractionCoordinate> _targets = new List<InteractionCoordinate>();
        
        public PoisonDamageActionEffectCombatState( FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            PoisonDamageActionEffect newPoisonDamageActionEffect ) : base(newFsmDispatcher, newActionCoordinate,
            newPoisonDamageActionEffect )
        {
            Targets.Clear();
        }
        
        public List<InteractionCoordinate> Targets
        {
            get
            {
                return _targets;
            }
        }

        public PoisonDamageActionEffect PoisonDamageActionEffect()
        {
            return ActionEffect as PoisonDamageActionEffect;
        }
        
        public override void Execute()
        {
             GetCombatRules().GetEffectEntitiesTargets( ActionCoordinate, PoisonDamageActionEffect().Scope,
                 PoisonDamageActionEffect().Range, Targets, GetCombatData());

             // Each target receives the same Damages and Duration; an empty target list adds no
             // poison.
             for (int i = 0; i < Targets.Count; i++)
             {
                 GetCombatRules().AddPoison( Targets[i].DestinationKindId, Targets[i].DestinationCombatId,
                     PoisonDamageActionEffect().Damages, PoisonDamageActionEffect().Duration ,GetCombatData());
             }

             _fsmDispatcher.BackToPreviousState();
        }
    }
}
