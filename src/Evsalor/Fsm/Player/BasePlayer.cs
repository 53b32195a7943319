// A player of an FSM: a component whose handler components answer the requests sent to it.
using System;
using System.Collections.Generic;
using UnityEngine;

using Evsalor.Fsm.Handler;
using Evsalor.Fsm.Request;

namespace Evsalor.Fsm.Player
{
	public class BasePlayer : MonoBehaviour
	{
		protected FsmDispatcher _fsmDispatcher;

		private List<BaseHandler> _handlers = new List<BaseHandler>();

		/// <summary>
		/// The handlers that can handle the current request.
		/// </summary>
		private List<BaseHandler> _currentHandlers = new List<BaseHandler>();

		/// <summary>
		/// Takes the handler components already on the player's game object.
		/// </summary>
		public virtual void Initialize(FsmDispatcher newFsmDispatcher)
		{
			_fsmDispatcher = newFsmDispatcher;
			_handlers.Clear();
			_handlers.AddRange(GetComponents<BaseHandler>());
			for (int i = 0; i < _handlers.Count; i++)
				_handlers[i].Initialize(_fsmDispatcher, this);
		}

		/// <summary>
		/// A request sent again to the player finds its handlers still active: they are deactivated first.
		/// </summary>
		public void SetHandlers(BaseRequest request)
		{
			DeactivateHandlers();
			for (int i = 0; i < _handlers.Count; i++)
			{
				if (_handlers[i].CanHandleRequest(request))
				{
					_handlers[i].Request = request;
					_currentHandlers.Add(_handlers[i]);
				}
			}
		}

		public void ActivateHandlers()
		{
			for (int i = 0; i < _currentHandlers.Count; i++)
				_currentHandlers[i].Activate();
		}

		/// <summary>
		/// A handler may answer at once; the answer deactivates the handlers and ends the loop.
		/// </summary>
		public void SendRequestToHandlers()
		{
			for (int i = 0; i < _currentHandlers.Count; i++)
				_currentHandlers[i].ProcessRequest();
		}

		public void DeactivateHandlers()
		{
			for (int i = 0; i < _currentHandlers.Count; i++)
				_currentHandlers[i].Deactivate();
			_currentHandlers.Clear();
		}

		public bool DoHandlerExist(Type handlerType)
		{
			return _handlers.Exists(handler => handler.GetType() == handlerType);
		}

		public void CreateHandler(Type handlerType)
		{
			BaseHandler handler = InstantiateHandlerComponent(handlerType) as BaseHandler;
			handler.Initialize(_fsmDispatcher, this);
			_handlers.Add(handler);
		}

		public void DeleteHandler(Type handlerType)
		{
			BaseHandler handler = _handlers.Find(h => h.GetType() == handlerType);
			if (handler == null)
				return;

			_handlers.Remove(handler);
			_currentHandlers.Remove(handler);
			Destroy(handler);
		}

		protected virtual Component InstantiateHandlerComponent(Type handlerType)
		{
			return gameObject.AddComponent(handlerType);
		}
	}
}
