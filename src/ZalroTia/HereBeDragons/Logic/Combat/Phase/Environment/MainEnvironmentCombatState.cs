/*
 * Walks the environment kinds through the combat rules, one per visit, and opens a
 * KindEnvironmentCombatState for each. When the rules return None, the walk ends and control goes
 * back to the previous state. Because _kindId persists, each return from a kind's state resumes
 * after that kind.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
	/// <summary>
	/// This state that iterate all kind and do the impact of the environment.
	/// </summary>
	public class MainEnvironmentCombatState: CombatState
	{
		private bool _isStarted;
		private KindID _kindId;

		public MainEnvironmentCombatState(Evsalor.Fsm.FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
		{
		}

		public override void Execute()
		{
			if (!_isStarted)
			{
				_isStarted = true;
				_kindId = KindID.None;
			}

			_kindId = GetCombatRules().NextKindIdForEnvironmentKinds(_kindId, GetCombatData());
			if (_kindId == KindID.None)
			{
				_fsmDispatcher.BackToPreviousState();
			}
			else
			{
				_fsmDispatcher.ChangeState(new KindEnvironmentCombatState(_fsmDispatcher, _kindId));
			}
		}
	}
}
