/*
 * Resolves the deaths in a list of hits as an after-damage effects state. FindEffects moves each
 * dead entity with MoveToCementary and collects the kill-condition action coordinates. On the
 * first CleanupAndEndState, the rules kill the entities and IsAfterHitEffectResolved is reset.
 * Unless the scenario sets NoCommandPoints, the state then switches to
 * GeneratePotentialCommandPointsByKillState, and the flag set before that switch makes the next
 * call end through the base cleanup.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class DeathResolverCombatState : AfterDamageEffectsResolverCombatState
    {
        /// <summary>
        /// Static, so all instances share this list; each constructor replaces its contents with
        /// the given hits, and that same list is passed on to the kill command-point state.
        /// </summary>
        private static List<Hit> _deadList = new List<Hit>();
        public static List<Hit> DeadList => _deadList;

        private bool _isGeneratePotentialCPProcessed = false;

        public DeathResolverCombatState(List<Hit> newDeadList, FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
            _deadList.Clear();
            _deadList.AddRange(newDeadList);
        }

        protected override void FindEffects()
        {
            for (int i = 0; i < _deadList.Count; i++)
            {
                GetCombatRules().MoveToCementary(_deadList[i].DestinationCoordinate.KindId, _deadList[i].DestinationCoordinate.combatEntityId, GetCombatData());
            }
            s_actionCoordinates = GetCombatRules().GetKillActionConditionCoordinates(_deadList, GetCombatData());
        }

        protected override void CleanupAndEndState()
        {
            if (_isGeneratePotentialCPProcessed)
            {
                base.CleanupAndEndState();
                return;
            }

            GetCombatRules().KillEntities(_deadList, GetCombatData());
            HitResolverCombatState.IsAfterHitEffectResolved = false;
            // The second flag test cannot be false here, because a true flag already returned
            // above.
            if (!GetCampaignManager().IsSetCurrentScenarioConfig(ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioConfig.NoCommandPoints) && !_isGeneratePotentialCPProcessed)
            {
                _isGeneratePotentialCPProcessed = true;
                _fsmDispatcher.ChangeState(new GeneratePotentialCommandPointsByKillState(_fsmDispatcher, _deadList));
                return;
            }
            base.CleanupAndEndState();
        }
    }
}
