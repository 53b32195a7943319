/*
 * Applies poison for one kind and then expires it, over several calls of Execute. The first call
 * clears the hits and asks the rules to apply poison. If any poison was applied, a
 * HitResolverCombatState resolves the hits, and the next call starts a PoisonExpiredCombatState.
 * When nothing was applied, both of those steps are skipped and the state returns at once.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects
{
    public class ApplyPoisonSkillEffectState : CombatState
    {
        private bool _isResolved;

        /// <summary>
        /// Set once the expiry step has been reached, whether or not an expiry state was started.
        /// </summary>
        private bool _isExpaired;

        private bool _isApplied;

        private KindID _kindId;

        public ApplyPoisonSkillEffectState(
            FsmDispatcher newFsmDispatcher,
            KindID newKindId)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            if (!_isResolved)
            {
                _isResolved = true;
                GetCombatData().Hits.Clear();
                // The rules' result decides whether the hit resolver and the expiry step run at
                // all.
                _isApplied = GetCombatRules().ApplyPoison(_kindId, GetCombatData());

                if (_isApplied)
                {
                    _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
                    return;
                }
            }

            if (!_isExpaired)
            {
                _isExpaired = true;
                if (_isApplied)
                {
                    _fsmDispatcher.ChangeState(new PoisonExpiredCombatState(_fsmDispatcher, _kindId, null));
                    return;
                }
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
