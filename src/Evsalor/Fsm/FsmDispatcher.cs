/*
 * Drives a game flow as a stack of states fed by a logged sequence of requests, and can rebuild
 * its position by replaying that log. Each frame, Update calls FsmLoop, which acts on the pending
 * result that SendRequest and SendRequestResponse set. Every live request is appended to Requests,
 * which Save writes with the random seed through FsmSerializer. Load reads the log back, reseeds
 * Random and restarts with StartFsm while _isLoading is set, so each SendRequest from the states
 * is answered from the log until it runs out. Initialize must run first, since it creates every
 * collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Evsalor.Fsm.State;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;

namespace Evsalor.Fsm
{
	/**
	 * Finite State Machine
	 */
	public class FsmDispatcher : MonoBehaviour, IFsmDispatcher
	{
		/// <summary>
		/// Stack of entered states: ChangeState pushes, BackToPreviousState pops, and the top entry
		/// is _currentState.
		/// </summary>
		private List<BaseState> _states;
		private List<BasePlayer> _players;
		/// <summary>
		/// Ordered log of sent requests; Save writes it and loading replays it from
		/// _currentLoadingRequestIndex.
		/// </summary>
		protected List<BaseRequest> _requests;
		private System.Random _random;
		/// <summary>
		/// Kept so a save can store it and a load can rebuild the same Random sequence for replay.
		/// </summary>
		private int _randomSeed;
		
		protected BaseState _currentState;
		/// <summary>
		/// Pending work for the next FsmLoop: SendRequest, SendRequestResponse, or None to run the
		/// state plainly.
		/// </summary>
		protected StateResult _currentStateResult;
		protected BaseRequest _currentRequest;
		protected BasePlayer _currentPlayer;

		private FmsDispatcherMode _mode;

		private FsmSerializer _fsmSerializer;
		protected bool _isLoading;
		/// <summary>
		/// Index in Requests of the next saved request to replay; once it reaches Requests.Count,
		/// the next SendRequest ends loading.
		/// </summary>
		protected int _currentLoadingRequestIndex;
		/// <summary>
		/// Read from the save: true when the state active at save time was in _reactiveStates and
		/// must be re-entered instead of waiting for input.
		/// </summary>
		protected bool _isReactivateState;
		/// <summary>
		/// State types that run without waiting for a request; Save keeps the whole log for them,
		/// and a replay ending in one stores it for Reactivate.
		/// </summary>
		private List<Type> _reactiveStates;

		/// <summary>
		/// Maps the type of the last request to the earlier request types an undo may roll back to.
		/// </summary>
		private Dictionary<Type, List<Type>> _undoMap;

		/// <summary>
		/// Reactive state caught by ChangeState at the end of a replay, entered later by
		/// Reactivate.
		/// </summary>
		private BaseState _stateToReactivate;
		private bool _isDebugVerbose;
		protected string _name;
		protected string _debugPrefix;

		/**
		 * dispatch when the current state is switched
		 * 
		 */
		public event SwitchStateDelegate WillSwitchStateEvent;
		public event SwitchStateDelegate DidSwitchStateEvent;

		/**
		 * dispatch when state has been executed
		 * 
		 */
		public event ExecuteStateDelegate DidExecuteStateEvent;

		/**
		 * dispatch when state with response has been executed
		 * 
		 */
		public event ExecuteStateDelegate DidExecuteWithResponseStateEvent;

		/**
		 * dispatch when sendRequest has been called
		 * 
		 */
		public event SendRequestDelegate WillSendRequestEvent;
		public event SendRequestDelegate DidSendRequestEvent;

		public event SendRequestDelegate DidSendResponseEvent;

		public FsmDispatcher()
		{
		}
		
		/// <summary>
		/// A seed of -1 takes the clock's millisecond (0 to 999); any other value is used as is.
		/// _name must be set before this call, because the debug prefix is built from it only here.
		/// </summary>
		public virtual void Initialize(int newRandomSeed = -1)
		{
			_reactiveStates = new List<Type>();
			_undoMap = new Dictionary<Type, List<Type>>();
			_mode = FmsDispatcherMode.Synchronous;
			_states = new List<BaseState>();
			_players = new List<BasePlayer>();
			_requests = new List<BaseRequest>();

			// An empty name makes the serializer use its default file name.
			_fsmSerializer = new FsmSerializer(string.Empty);

			if(newRandomSeed == -1)
				_randomSeed = DateTime.Now.Millisecond;
			else
				_randomSeed = newRandomSeed;
			
			_random = new System.Random(RandomSeed);
			_debugPrefix = "[" + _name + "] ";
		}

		public bool IsSaveFileExists
		{
			get { return _fsmSerializer.IsSaveFileExists; }
		}

		public void DeleteSaveFile()
		{
			_fsmSerializer.DeleteSaveFile();
		}

		public void AddReactiveState(Type stateType)
		{
			_reactiveStates.Add(stateType);
		}

		/// <summary>
		/// Adding the same pair twice stores the target type twice; FindUndoRequestIndex only tests
		/// membership, so the result is unchanged.
		/// </summary>
		public void AddUndoMapEntry(Type from, Type to)
		{
			List<Type> listTo = null;
			if (!_undoMap.ContainsKey(from))
			{
				listTo = new List<Type>();
				_undoMap[from] = listTo;
			}
			else
			{
				listTo = _undoMap[from];
			}
			listTo.Add(to);
		}

		/// <summary>
		/// Hook for subclasses to enter the first state; Load and LoadBegin call it with _isLoading
		/// already true, so its SendRequest calls are answered from the log.
		/// </summary>
		public virtual void StartFsm()
		{
		}

		/// Properties...
		///
		public BaseState CurrentState
		{
			get { return _currentState; }
		}
		public List<BasePlayer> Players
		{
			get { return _players; }
		}
		public System.Random Random
		{
			get { return _random; }
		}
		public bool IsDebugVerbose
		{
			get { return _isDebugVerbose; }
			set { _isDebugVerbose = value; }
		}

		public List<BaseRequest> Requests
		{
			get { return _requests; }
		}

		public int RandomSeed
		{
			get { return _randomSeed; }
		}
		
		public BasePlayer CurrentPlayer
		{
			get { return _currentPlayer; }
		}
		
		public BaseRequest CurrentRequest
		{
			get { return _currentRequest; }
		}	
		
		public string GetName()
		{
			return _name;
		}
		
		public void AddPlayer(BasePlayer player)
		{
			player.Initialize(this);
			_players.Add(player);
		}

		public void ClearPlayers()
		{
			_players.Clear();
		}
		
		public virtual void ChangeState(BaseState newState)
		{
			if (_isDebugVerbose)
				DebugLogStates(_currentState, newState);

			// Reactivation case: while replaying a save made in a reactive state, once every saved
			// request is consumed, a reactive state is stored instead of entered, and loading ends
			// so Reactivate can enter it with events live.
			if (_isLoading && _isReactivateState && Requests.Count <= _currentLoadingRequestIndex && _reactiveStates.Contains(newState.GetType()))
			{
				// Next request will be reactivated
				///
				_stateToReactivate = newState;
				_isLoading = false; // Quit loading mode for save current state
			}
			else
			{
				BaseState previousState = _currentState;
				// Switch events fire only outside loading, so a replay changes states silently.
				if (!_isLoading && WillSwitchStateEvent != null)
					WillSwitchStateEvent(previousState, newState);

				_states.Add(newState);
				_currentState = newState;
				if (!_isLoading && DidSwitchStateEvent != null)
					DidSwitchStateEvent(previousState, newState);
			}
		}

		/// <summary>
		/// Pops the top state and returns to the one beneath it. The stack must hold at least one
		/// state, since RemoveAt(-1) throws; popping the last one leaves no current state and
		/// forces loading off.
		/// </summary>
		public virtual void BackToPreviousState()
		{
			BaseState previousState = _currentState;
			if (!_isLoading && WillSwitchStateEvent != null)
			{
				if (_states.Count > 1)
					WillSwitchStateEvent(previousState, _states[_states.Count - 2]);
				else
					WillSwitchStateEvent(previousState, null);
			}
			// The player tied to the popped state's request is dropped; the next SendRequest sets
			// a new one.
			_currentPlayer = null;

			_states.RemoveAt(_states.Count - 1);
			
			if (_states.Count > 0)
			{
				_currentState = _states[_states.Count - 1];
			}
			else
			{
				_currentState = null;
				_isLoading = false; // Force exit loading mode (desynch Requests and States)
			}
			
			if (_isDebugVerbose)
				DebugLogStates(previousState, _currentState);
			
			if (!_isLoading && DidSwitchStateEvent != null)
				DidSwitchStateEvent(previousState, _currentState);
		}

		public virtual void SendRequest(BaseRequest request, BasePlayer player)
		{
			if (_isLoading)
			{
				// Log exhausted: this is the first live request, so loading ends and it is logged
				// for the next save, but no events fire and no handlers are set here.
				if (Requests.Count <= _currentLoadingRequestIndex)
				{
					_isLoading = false;

					request.FsmOwnerName = this.GetType().FullName; // Check the owner of request for Requests synchronisation
					Requests.Add(request);
					_currentRequest = request;
					_currentPlayer = player;
				}
				else
				{
					// The saved request replaces the argument and is answered at once, so the next
					// FsmLoop runs ExecuteWithResponse without player input. Example: with 3 saved
					// requests, the first three calls replay indexes 0, 1 and 2, and the fourth
					// ends loading.
					_currentRequest = Requests[_currentLoadingRequestIndex];
					_currentLoadingRequestIndex++;
					_currentPlayer = player;
					SendRequestResponse();
				}
			}
			else
			{
				if (WillSendRequestEvent != null)
					WillSendRequestEvent(request);

				request.FsmOwnerName = this.GetType().FullName; // Check the owner of request for Requests synchronisation
				Requests.Add(request);
				_currentRequest = request;
				_currentPlayer = player;
				
				// Handlers are set and activated only when a state is active, and CurrentPlayer
				// must then be non-null.
				if (_currentState != null)
					CurrentPlayer.SetHandlers(request);
				
				// Handlers have been Set, player can activate them
				// No important resolution by handlers can be done on SetHandlers, they don't have "request" result...
				//
				if (_currentState != null)
					CurrentPlayer.ActivateHandlers();
				
				// The next FsmLoop hands the request to the player's handlers and fires
				// DidSendRequestEvent.
				_currentStateResult = StateResult.SendRequest;
			}
		}
		
		/// <summary>
		/// Marks the current request as answered, so the next FsmLoop passes it to the state's
		/// ExecuteWithResponse. The response event fires only outside loading, and the player's
		/// handlers are deactivated.
		/// </summary>
		public virtual void SendRequestResponse()
		{
			// Anytime, state must be executed with a response (looping system)
			//
			_currentStateResult = StateResult.SendRequestResponse;

			if (!_isLoading && DidSendResponseEvent != null)
				DidSendResponseEvent(CurrentRequest);

			if(_currentState != null && CurrentPlayer != null)
				CurrentPlayer.DeactivateHandlers();
		}
		
		/// <summary>
		/// Resumes after a load. If the save flagged a reactive state, it enters the state caught
		/// at the end of the replay; otherwise it re-arms the player's handlers for the pending
		/// request without logging it again.
		/// </summary>
		public virtual void Reactivate()
		{
			if (_isReactivateState)
			{
				// With saved reactivation state
				///
				_isReactivateState = false;
				ChangeState(_stateToReactivate);
			}
			else
			{
				// Without saved reactivation state
				///
				if (WillSendRequestEvent != null)
					WillSendRequestEvent(CurrentRequest);
				
				if (_currentState != null)
					CurrentPlayer.SetHandlers(CurrentRequest);
				
				// Handlers have been Set, player can activate them
				// No important resolution by handlers can be done on SetHandlers, they don't have "request" result...
				//
				if (_currentState != null)
					CurrentPlayer.ActivateHandlers();
				
				_currentStateResult = StateResult.SendRequest;	// Anytime, send request to fsm for security
			}
		}
		
		/// <summary>
		/// Pausing only stops Update from driving FsmLoop; the load methods run their own loops.
		/// </summary>
		public virtual void Pause()
		{
			if (_isDebugVerbose)
				Debug.Log(_debugPrefix + "Pause");
			_mode = FmsDispatcherMode.Asynchronous;
		}
		
		public virtual void Unpause()
		{
			if (_isDebugVerbose)
				Debug.Log(_debugPrefix + "Unpause");
			_mode = FmsDispatcherMode.Synchronous;
		}

		/// <summary>
		/// A non-reactive current state is waiting for a request, so the pending last request is
		/// dropped, while reactive states keep the whole log. Example: 5 logged requests in a
		/// waiting state save 4; in a reactive state, all 5 are saved with the reactivate flag.
		/// _currentState must not be null.
		/// </summary>
		public virtual void Save()
		{
			int requestToSaveCount = 0;
			if (_reactiveStates.Contains(_currentState.GetType()))
				requestToSaveCount = 0; // Actually triggered. Will be reactivated after load
			else
				requestToSaveCount = 1; // Actually waiting for a request

			if (requestToSaveCount != 0)
			{
				// Caps the removal at the log size, so an empty log removes nothing.
				int removeCount = Requests.Count > requestToSaveCount ? requestToSaveCount : Requests.Count;
				Requests.RemoveRange(Requests.Count - removeCount, removeCount);
			}
			
			SaveCore(_reactiveStates.Contains(_currentState.GetType()));
		}

		/// <summary>
		/// Returns false and changes nothing when no undo point exists; otherwise it trims and
		/// saves the log, leaving the in-memory states as they are.
		/// </summary>
		public bool Undo()
		{
			int undoRequestIndex = FindUndoRequestIndex();
			if (undoRequestIndex != -1)
			{
				RemoveProcess(undoRequestIndex, Requests.Count - undoRequestIndex);
				SaveCore(false);
			}
			return (undoRequestIndex != -1);
		}

		protected virtual void RemoveProcess(int start, int count)
		{
			Requests.RemoveRange(start, count);
		}

		public virtual bool IsUndoAllowed()
		{
			return (FindUndoRequestIndex() != -1);
		}

		/// <summary>
		/// Keyed on the last request's type, it scans backward from the request before it for the
		/// nearest request whose type is mapped and allowed by the subclass. Example: with log [A,
		/// B, C, D] and D mapped to {B}, it checks C, then B, and returns 1, so Undo removes B, C
		/// and D.
		/// </summary>
		protected virtual int FindUndoRequestIndex()
		{
			if (Requests.Count == 0)
			{
				return -1;
			}
			Type fromType = Requests[Requests.Count - 1].GetType();
			if (!_undoMap.ContainsKey(fromType))
			{
				// fromType is not undoable
				return -1;
			}
			List<Type> toType = _undoMap[fromType];
			
			if (!IsUndoFromToAllowed(fromType, toType))
			{
				// No request in fromType and toType are allowed to be undone
				return -1;
			}

			// Find the stop request (the last toType request)
			for (int i = Requests.Count - 2; i >= 0; i--)
			{
				if (toType.Contains(Requests[i].GetType()) && IsUndoSituationAllowed(fromType, toType, i))
				{
					return i;
				}
			}

			// Not a toType request found : not undoable
			return -1;
		}
		/// <summary>
		/// Subclass hooks that can veto an undo; here both allow everything.
		/// </summary>
		protected virtual bool IsUndoFromToAllowed(Type from, List<Type> listTo)
		{
			return true;
		}
		protected virtual bool IsUndoSituationAllowed(Type from, List<Type> listTo, int currentRequestIndex)
		{
			return true;
		}

		protected virtual void SaveCore(bool isReactivateState)
		{
			Debug.Log(_debugPrefix + "Save requests begin: " + Requests.Count);
			_fsmSerializer.Save(Requests, RandomSeed, isReactivateState);
			Debug.Log(_debugPrefix + "Save requests end.");
		}

		/// <summary>
		/// Order matters: states are reset, the log and seed are read, Random is rebuilt so the
		/// replay draws the same numbers, and only then does StartFsm run with _isLoading set.
		/// </summary>
		public virtual void Load()
		{		
			Debug.Log(_debugPrefix + "Load requests begin.");
			LoadInitialize();
			Requests.Clear();
			_fsmSerializer.Load(Requests, out _randomSeed, out _isReactivateState);
			_random = new System.Random(RandomSeed);
			_isLoading = true;
			StartFsm();
			_currentLoadingRequestIndex = 0;
			Debug.Log(_debugPrefix + "Load requests end: " + Requests.Count);
			// Runs synchronously until SendRequest passes the end of the log, ChangeState catches
			// a reactive state, or the state stack empties.
			while (_isLoading)
			{
				FsmLoop();
			}
			Debug.Log(_debugPrefix + "Current request: " + CurrentRequest);
		}

		/// <summary>
		/// Starts a load without a file: the caller supplies the seed and flag, and requests follow
		/// through LoadByRequests, which runs the loop.
		/// </summary>
		public virtual void LoadBegin(int randomSeed, bool isReactivateState)
		{
			Debug.Log(_debugPrefix + "Load begin.");
			LoadInitialize();
			Requests.Clear();
			_randomSeed = randomSeed;
			_random = new System.Random(RandomSeed);
			_isReactivateState = isReactivateState;
			_isLoading = true;
			StartFsm();
			_currentLoadingRequestIndex = 0;
			Debug.Log(_debugPrefix + "Current request: " + CurrentRequest);
		}

		/// <summary>
		/// Appends requests to replay and loops until loading ends again; a null list only resumes
		/// the loop.
		/// </summary>
		public virtual void LoadByRequests(List<BaseRequest> newRequests)
		{
			Debug.Log(_debugPrefix + "LoadByRequests.");
			_isLoading = true;
			if (newRequests != null)
			{
				// A non-empty log here ends with the live request recorded when the previous
				// replay ran out. It is swapped for the new requests and the first is replayed at
				// once, since SendRequest reads Requests at the loading index, not its argument.
				if (Requests.Count > 0)
				{
					// Current request is a real waiting trigger but requested.
					// We must register it for save!
					///
					Requests.RemoveAt(Requests.Count - 1);
					Requests.AddRange(newRequests);
					
					SendRequest(newRequests[0], _currentPlayer);
				}
				else
				{
					// Current state is not waiting for a request, no must be registered.
					///
					Requests.AddRange(newRequests);
				}
			}
			
			while (_isLoading)
			{
				FsmLoop();
			}

			Debug.Log(_debugPrefix + "Current request: " + CurrentRequest);
		}

		/// <summary>
		/// Clears the runtime position and resets the mode to Synchronous, so a load also unpauses.
		/// It leaves Requests, the seed and _currentLoadingRequestIndex to the callers.
		/// </summary>
		public virtual void LoadInitialize()
		{
			_states.Clear();
			_currentState = null;
			_currentStateResult = StateResult.None;
			_currentRequest = null;
			_currentPlayer = null;
			
			_mode = FmsDispatcherMode.Synchronous;
		}
		
		protected virtual void ExecuteState()
		{
			if (_isDebugVerbose)
				Debug.Log(_debugPrefix + "Execute: " + _currentState);
			_currentState.Execute();
			if (!_isLoading && DidExecuteStateEvent != null)
				DidExecuteStateEvent(_currentState);
		}
		
		protected virtual void ExecuteStateWithResponse()
		{
			if (_isDebugVerbose)
				Debug.Log(_debugPrefix + "ExecuteWithResponse: " + _currentState);
			_currentState.ExecuteWithResponse(CurrentRequest);
			if (!_isLoading && DidExecuteWithResponseStateEvent != null)
				DidExecuteWithResponseStateEvent(_currentState);
		}
		
		/// <summary>
		/// Stops while paused, or while a load drives FsmLoop itself.
		/// </summary>
		protected void Update()
		{
			if (_mode == FmsDispatcherMode.Asynchronous)
				return;
			
			if (_isLoading)
				return;

			FsmLoop();
		}
		
		/// <summary>
		/// Runs one step per call. A pending request goes to the handlers, an answered one runs
		/// ExecuteWithResponse, and with nothing pending the current state's Execute runs, so a
		/// waiting state executes every frame. Each result is reset to None before acting, so it is
		/// handled once.
		/// </summary>
		protected void FsmLoop()
		{
			if (_currentStateResult == StateResult.SendRequest)
			{
				_currentStateResult = StateResult.None;
				if (_currentState != null && CurrentPlayer != null)
				CurrentPlayer.SendRequestToHandlers();
				if (!_isLoading && DidSendRequestEvent != null)
					DidSendRequestEvent(CurrentRequest);
			}
			else if (_currentStateResult == StateResult.SendRequestResponse)
			{
				_currentStateResult = StateResult.None;
				if (_currentState != null)
					ExecuteStateWithResponse();
			}
			else if (_currentState != null)
			{
				// currentStateResult == StateResult.None
				ExecuteState();
			}
		}
		
		/// <summary>
		/// Logs the switch by short type name, cutting up to the last dot, so "Game.States.Idle"
		/// becomes "Idle"; a null state shows as empty.
		/// </summary>
		private void DebugLogStates(BaseState oldState, BaseState newState)
		{
			String oldStateStr = String.Empty, newStateStr = String.Empty;
			
			if (oldState != null)
				oldStateStr = oldState.ToString();
			if (newState != null)
				newStateStr = newState.ToString();
			
			int oldIndexof = oldStateStr.LastIndexOf(".");
			if (oldIndexof != -1)
				oldStateStr = oldStateStr.Substring(oldIndexof + 1);
			
			int newIndexof = newStateStr.LastIndexOf(".");
			if (newIndexof != -1)
				newStateStr = newStateStr.Substring(newIndexof + 1);
			
			Debug.Log(_debugPrefix + oldStateStr + "->" + newStateStr);
		}
		
		public delegate void SwitchStateDelegate(BaseState previousState, BaseState nextState);
		public delegate void ExecuteStateDelegate(BaseState state);
		public delegate void SendRequestDelegate(BaseRequest request);
	}
}
