// Base of every FSM state: the dispatcher calls Execute on each step, and ExecuteWithResponse once
// the handlers have answered the request the state sent.
using Evsalor.Fsm.Request;

namespace Evsalor.Fsm.State
{
	public abstract class BaseState
	{
		protected FsmDispatcher _fsmDispatcher;

		public BaseState(FsmDispatcher newFsmDispatcher)
		{
			_fsmDispatcher = newFsmDispatcher;
		}

		public virtual void Execute()
		{
		}

		public virtual void ExecuteWithResponse(BaseRequest request)
		{
		}
	}
}
