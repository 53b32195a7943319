/*
 * Applies a damage action effect to a list of targets in two passes. The first Execute clears the
 * recorded hits, damages each target with a value computed from the effect and action coordinate,
 * and pushes a hit resolver. When control comes back, the next Execute returns to the previous
 * state.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class TakeDamageEffectCombatState : DamageEffectCombatState
    {            
        private List<InteractionCoordinate> _targets;

        public TakeDamageEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate, List<InteractionCoordinate> newTargets, DamageActionEffect newDamageActionEffect) : base(newFsmDispatcher, newActionCoordinate, newDamageActionEffect)
        {
            _targets = newTargets;
        }
    
        public override void Execute()
        {
            if (!_isStarted)
            {
                _isStarted = true;

                // Clearing Hits before the loop means whatever DamageOne records there during this
                // pass is what the hit resolver starts from.
                GetCombatData().Hits.Clear();
                for (int i = 0; i < _targets.Count; i++)
                    GetCombatRules().DamageOne(_targets[i], GetCombatData().DamagesValue(DamageActionEffect(), ActionCoordinate), GetCombatData());

                _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
            }
            else
            {         

                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
