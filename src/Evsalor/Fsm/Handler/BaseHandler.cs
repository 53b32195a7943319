// A component of a player that answers the FSM requests it can handle.
using UnityEngine;

using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;

namespace Evsalor.Fsm.Handler
{
	public class BaseHandler : MonoBehaviour
	{
		protected FsmDispatcher _fsmDispatcher;

		private BasePlayer _player;
		private BaseRequest _request;

		public BasePlayer Player
		{
			get { return _player; }
		}

		/// <summary>
		/// The last request the player gave this handler; still set while it is deactivated.
		/// </summary>
		public BaseRequest Request
		{
			get { return _request; }
			internal set { _request = value; }
		}

		public void Initialize(FsmDispatcher newFsmDispatcher, BasePlayer newPlayer)
		{
			_fsmDispatcher = newFsmDispatcher;
			_player = newPlayer;
		}

		public virtual bool CanHandleRequest(BaseRequest request)
		{
			return false;
		}

		/// <summary>
		/// Called when the request is sent, before ProcessRequest.
		/// </summary>
		public virtual void Activate()
		{
		}

		/// <summary>
		/// Called once a response to the request is sent.
		/// </summary>
		public virtual void Deactivate()
		{
		}

		/// <summary>
		/// Answers the request, now or later, with _fsmDispatcher.SendRequestResponse().
		/// </summary>
		public virtual void ProcessRequest()
		{
		}
	}
}
