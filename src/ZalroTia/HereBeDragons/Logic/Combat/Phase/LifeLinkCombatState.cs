/*
 * Heals linked entities for each kind key and each entity type listed under it. Pairs that produce
 * no heal are skipped, and the first pair that does is handed to the heal resolver. The indexes
 * persist, so the next visit resumes at the following pair. After the last key it goes back to the
 * previous state.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
	public class LifeLinkCombatState: CombatState
	{
		private Dictionary<KindID, List<CombatEntityType>> _entitiesForTypeAndKind;
		private List<CombatEntityType> _combatEntityTypes;
		/// <summary>
		/// Starts at -1 so the first increment reaches 0 and loads the first key's type list.
		/// </summary>
		private int _currentTypeIndex = -1;
		private int _currentKeyIndex;
		private KindID _kindId;

		public LifeLinkCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher, Dictionary<KindID, List<CombatEntityType>> newEntitiesForTypeAndKind) : base(newFsmDispatcher)
		{
			_entitiesForTypeAndKind = newEntitiesForTypeAndKind;
		}

		public override void Execute()
		{
			do
			{
				_currentTypeIndex++;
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
				// Emptied for each pair so the loop test counts only heals from that pair.
				GetCombatData().Heals.Clear();
				GetCombatRules().HealByLifeLink(_kindId, _combatEntityTypes[_currentTypeIndex], GetCombatData());
			} while (GetCombatData().Heals.Count == 0);

			_fsmDispatcher.ChangeState(new HealResolverCombatState(_fsmDispatcher));
		}
	}
}
