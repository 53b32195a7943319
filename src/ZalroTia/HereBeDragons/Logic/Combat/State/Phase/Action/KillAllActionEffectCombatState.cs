/*
 * Resolves a kill-all effect as a resumable sequence spread over Execute calls. The first step
 * clears the combat data's heal and hit lists and lets the combat rules refill them by killing
 * entities of the effect's type and, when the effect allows it, healing the acting entity. The
 * next steps hand control to a hit resolver state and then a heal resolver state, each only if its
 * list is non-empty. The final step returns to the previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
    public class KillAllActionEffectCombatState : EffectCombatState
    {
        /// <summary>
        /// These flags record which steps are done and are never reset, so each step runs at most
        /// once per instance.
        /// </summary>
        private bool isStarted;
        private bool isHitsProcessed;
        private bool isHealsProcessed;

        public KillAllActionEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            KillAllActionEffect newKillAllActionEffect) : base(newFsmDispatcher, newActionCoordinate,
            newKillAllActionEffect)
        {
        }

        public KillAllActionEffect KillAllActionEffect()
        {
            return ActionEffect as KillAllActionEffect;
        }

        public override void Execute()
        {
            if (!isStarted)
            {
                isStarted = true;
                // Cleared first so the counts checked below only show what KillAllAndHealMyself
                // adds.
                GetCombatData().Heals.Clear();
                GetCombatData().Hits.Clear();

                GetCombatRules().KillAllAndHealMyself(ActionCoordinate.KindId, ActionCoordinate.CombatEntityId, KillAllActionEffect().CombatEntityType, KillAllActionEffect().IsHealByKill, GetCombatData());
            }

            if (!isHitsProcessed)
            {
                // The flag is set before the hand-off, so if Execute runs again after the resolver
                // this step is skipped. Example: with 3 hits the hit resolver takes over, and a
                // later call goes on to the heals.
                isHitsProcessed = true;
                if (GetCombatData().Hits.Count > 0)
                {
                    _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
                    return;
                }
            }

            if (!isHealsProcessed)
            {
                isHealsProcessed = true;
                if (GetCombatData().Heals.Count > 0)
                {
                    _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
                    return;
                }
            }

            // Reached only in a call where no resolver state was started.
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
