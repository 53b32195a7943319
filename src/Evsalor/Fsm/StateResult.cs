// What the FSM does on its next step: execute the current state, hand the request to the
// player's handlers, or execute the state with the handlers' response.
namespace Evsalor.Fsm
{
	public enum StateResult
	{
		None,
		SendRequest,
		SendRequestResponse
	}
}
