// Whether the FSM steps every frame (Synchronous) or waits, paused, for a handler (Asynchronous).
namespace Evsalor.Fsm
{
	public enum FmsDispatcherMode
	{
		Synchronous,
		Asynchronous
	}
}
