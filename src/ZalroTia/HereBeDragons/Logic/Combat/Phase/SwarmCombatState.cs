/*
 * Heals by swarm for each pair of kind and combat entity type in a map, one pair at a time. Each
 * call walks forward through the pairs, clearing heals and hits and asking the rules to heal,
 * until a pair yields at least one heal. It then runs a HitResolverCombatState and, on the
 * following call, a HealResolverCombatState, before moving on to the next pair. When the pairs run
 * out, control goes back to the previous state.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using System.Collections.Generic;
using System.Linq;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class SwarmCombatState : CombatState
    {
        private bool _isProcessHeals;

        /// <summary>
        /// Entries are visited by position with ElementAt, in the dictionary's enumeration order.
        /// </summary>
        private Dictionary<KindID, List<CombatEntityType>> _entitiesForTypeAndKind;

        private List<CombatEntityType> _combatEntityTypes = null;

        private KindID _kindId;

        private int _currentKeyIndex = 0;

        /// <summary>
        /// Starts at -1 so that the first increment selects type 0 of the first kind.
        /// </summary>
        private int _currentTypeIndex = -1;

        public SwarmCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, Dictionary<KindID, List<CombatEntityType>> newEntitiesForTypeAndKind)
            : base(newFsmDispatcher)
        {
            _entitiesForTypeAndKind = newEntitiesForTypeAndKind;
        }

        public override void Execute()
        {
            if (_isProcessHeals)
            {
                _isProcessHeals = false;
                _fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
                return;
            }

            // find next
            do
            {
                _currentTypeIndex++;

                // Example: if the first kind holds two types, the (kind, type) indices go (0,0),
                // (0,1) and then (1,0) for the next kind; the null check skips this step before
                // any list has been loaded.
                if (_combatEntityTypes != null && _currentTypeIndex >= _combatEntityTypes.Count)
                {
                    _currentKeyIndex++;
                    _currentTypeIndex = 0;
                }

                if (_currentKeyIndex >= _entitiesForTypeAndKind.Count)
                {
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }

                if (_currentTypeIndex == 0)
                {
                    _combatEntityTypes = _entitiesForTypeAndKind.ElementAt(_currentKeyIndex).Value;
                    _kindId = _entitiesForTypeAndKind.ElementAt(_currentKeyIndex).Key;
                }

                // clean combat data
                GetCombatData().Heals.Clear();
                GetCombatData().Hits.Clear();

                // process swarm
                GetCombatRules().HealBySwarm(_kindId, _combatEntityTypes[_currentTypeIndex], GetCombatData());
            } while (GetCombatData().Heals.Count == 0);

            // Marks the heal resolver as due on the next call, which comes after the hit resolver
            // returns.
            _isProcessHeals = true;
            _fsmDispatcher.ChangeState(new HitResolverCombatState(_fsmDispatcher, false));
        }
    }
}
