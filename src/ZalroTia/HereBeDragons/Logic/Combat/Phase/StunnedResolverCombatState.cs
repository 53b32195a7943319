/*
 * Resolves stunned hits through the after-damage effects flow of its base class. FindEffects asks
 * the rules to resolve the stunned hits into the shared s_actionCoordinates list. At cleanup, the
 * rules first remove instantly stunned actions using those coordinates. Then, unless the scenario
 * sets NoCommandPoints, a GeneratePotentialCommandPointsByKillState runs once with the stunned
 * list, and the base cleanup ends the state after it returns.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class StunnedResolverCombatState : AfterDamageEffectsResolverCombatState
    {
        private bool _isGeneratePotentialCPProcessed;

        /// <summary>
        /// The state's own list; the constructor copies the given hits into it, so later changes to
        /// the caller's list do not reach it.
        /// </summary>
        private List<Hit> _stunnedList = new List<Hit>();

        public StunnedResolverCombatState(
            List<Hit> newStunnedList,
            Evsalor.Fsm.FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
            StunnedList.Clear();
            StunnedList.AddRange(newStunnedList);
        }

        public List<Hit> StunnedList
        {
            get
            {
                return _stunnedList;
            }
        }

        protected override void FindEffects()
        {
            s_actionCoordinates.Clear();
            GetCombatRules().ResolveStunnedHits(
                GetCombatFsm().CombatActionDataFactory,
                StunnedList, s_actionCoordinates,
                GetCombatData());
        }

        protected override void CleanupAndEndState()
        {
            // Second entry, after the command points state has returned: the instant-stun removal
            // has already run, so only the base cleanup is left.
            if (_isGeneratePotentialCPProcessed)
            {
                base.CleanupAndEndState();
                return;
            }

            GetCombatRules().RemoveInstantlyStunnedActions(s_actionCoordinates, GetCombatData());

            if (!GetCampaignManager().IsSetCurrentScenarioConfig(ScenarioConfig.NoCommandPoints) && !_isGeneratePotentialCPProcessed)
            {
                _isGeneratePotentialCPProcessed = true;
                _fsmDispatcher.ChangeState(new GeneratePotentialCommandPointsByKillState(_fsmDispatcher, _stunnedList));
            }
            else
            {
                base.CleanupAndEndState();
            }
        }
    }
}
