// What states and handlers ask of a finite state machine.
using Evsalor.Fsm.State;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;

namespace Evsalor.Fsm
{
	public interface IFsmDispatcher
	{
		void ChangeState(BaseState newState);
		void BackToPreviousState();
		void SendRequest(BaseRequest request, BasePlayer player);
		void SendRequestResponse();
		void Pause();
		void Unpause();
	}
}
