// Tests of the FSM framework (FsmDispatcher with BaseState/BaseRequest/BasePlayer/BaseHandler), driven by the engine
// stand-in's frame loop: requests and answers, state changes, pause, undo rules, save and load replay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Evsalor.Fsm;
using Evsalor.Fsm.Handler;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using Evsalor.Fsm.State;
using _Game.Scripts.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Request;

/// <summary>
/// xUnit builds a new instance for each test, so each test gets its own data folder and a reset
/// engine loop before and after it runs.
/// </summary>
public class FsmDispatcherTests : IDisposable
{
	/// <summary>
	/// A GUID in the "N" format (32 hex digits, no dashes) keeps each instance's folder distinct.
	/// </summary>
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "fsm-tests-" + Guid.NewGuid().ToString("N"));

	public FsmDispatcherTests()
	{
		// Set before any FSM is created in the test, so the FSMs it builds see this instance's
		// folder as their data path.
		Environment.SetEnvironmentVariable("HBD_DATA_PATH", _dataPath);
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Environment.SetEnvironmentVariable("HBD_DATA_PATH", null);
		// A test that never saved may leave the folder uncreated; the recursive delete removes any
		// save files inside it.
		if (Directory.Exists(_dataPath))
		{
			Directory.Delete(_dataPath, true);
		}
	}

	[Fact]
	public void StateRequest_IsAnsweredByThePlayersHandler_ThenTheStateExecutesWithTheResponse()
	{
		(ScriptFsm fsm, AnswerHandler handler) = NewFsm(7, "C");
		// Queued before any frame runs and with Deferred false, so the first ProcessRequest
		// answers at once with Heal.
		handler.Answers.Enqueue(OperationInAssignDiceType.Heal);
		List<string> events = new List<string>();
		fsm.DidSendRequestEvent += request => events.Add("request");
		fsm.DidSendResponseEvent += request => events.Add("response");
		fsm.DidExecuteWithResponseStateEvent += state => events.Add("executed");

		// After three frames the round trip is expected to be done: the state sends the request,
		// the handler answers, the state executes with the response.
		RunFrames(3);

		// The single response is the very object that was sent: AnswerHandler writes the choice
		// onto the request itself.
		ChooseOperationInAssignDiceRequest answered = Assert.IsType<ChooseOperationInAssignDiceRequest>(Assert.Single(fsm.State.Responses));
		Assert.Equal(OperationInAssignDiceType.Heal, answered.OperationInAssignDiceType);
		Assert.Same(answered, Assert.Single(fsm.Requests));
		// The dispatcher stamps each sent request with its owner's full type name, here the nested
		// ScriptFsm.
		Assert.Equal(typeof(ScriptFsm).FullName, answered.FsmOwnerName);
		// One request gives exactly one activation, one ProcessRequest and one deactivation of the
		// handler.
		Assert.Equal((1, 1, 1), (handler.Activations, handler.Processed, handler.Deactivations));
		// Sorted alphabetically, so the check is that each event fired once, whatever order the
		// dispatcher raises them in.
		Assert.Equal(new[] { "executed", "request", "response" }, events.OrderBy(e => e));
	}

	[Fact]
	public void ChangeStateAndBackToPreviousState_SwitchTheExecutedState_AndRaiseTheSwitchEvents()
	{
		// Built by hand: no player, no script, and StartFsm is never called, so the only states
		// are the two below.
		ScriptFsm fsm = new GameObject("fsm").AddComponent<ScriptFsm>();
		fsm.Initialize(7);
		// Frame trace: frame 1 runs parent (Executions 1), which switches to child; frame 2 runs
		// child, which goes back; frame 3 runs parent again (Executions 2), which does nothing,
		// giving (2, 1).
		StepState child = new StepState(fsm, "child", state => fsm.BackToPreviousState());
		StepState parent = new StepState(fsm, "parent", state =>
		{
			if (state.Executions == 1)
			{
				fsm.ChangeState(child);
			}
		});
		fsm.ChangeState(parent);
		// The handlers attach after the switch into parent, so that first switch is not recorded.
		List<string> willSwitch = new List<string>();
		List<string> didSwitch = new List<string>();
		fsm.WillSwitchStateEvent += (previous, next) => willSwitch.Add(previous + ">" + next);
		fsm.DidSwitchStateEvent += (previous, next) => didSwitch.Add(previous + ">" + next);

		RunFrames(3);

		Assert.Equal((2, 1), (parent.Executions, child.Executions));
		Assert.Same(parent, fsm.CurrentState);
		Assert.Equal(new[] { "parent>child", "child>parent" }, willSwitch);
		Assert.Equal(willSwitch, didSwitch);
	}

	[Fact]
	public void PausedFsm_DoesNotStep_UntilTheHandlerAnswersAndUnpauses()
	{
		(ScriptFsm fsm, AnswerHandler handler) = NewFsm(7, "C");
		handler.Answers.Enqueue(OperationInAssignDiceType.End);
		// Deferred makes ProcessRequest pause the FSM and keep End queued until Answer() is
		// called.
		handler.Deferred = true;

		RunFrames(2);
		// Taken once the request is out and the FSM paused; five more frames must not run Execute
		// again.
		int executions = fsm.State.Executions;
		RunFrames(5);

		Assert.Equal(executions, fsm.State.Executions);
		Assert.Empty(fsm.State.Responses);

		// Answer dequeues End, sends the response and unpauses; one more frame runs before the
		// response is checked.
		handler.Answer();
		RunFrames(1);

		Assert.Single(fsm.State.Responses);
	}

	// Requests: C = ChooseOperationInAssignDiceRequest, R = RevalueDiceByCommandPointsRequest, K = CollectCommandPointsRequest,
	// ":Op" the choice the player answers with; the last request is left waiting for the player. Undo entries like
	// HBDFsmGroupDispatcher's: C back to C; R back to C or R.
	[Theory]
	[InlineData("R C:Heal R C:None C", false, 1)]
	[InlineData("C:Heal R R", false, 1)]
	[InlineData("C:Heal K", false, -1)]
	[InlineData("R K C", false, -1)]
	[InlineData("C:Heal C", true, -1)]
	public void Undo_RewindsToTheLatestAllowedRequestOfAnUndoEntry(string script, bool isUndoRefused, int keptRequests)
	{
		// Trace of the expected counts: in "C:Heal R R" the waiting R rewinds onto the R at index
		// 1, keeping one request; in "R C:Heal R C:None C" ScriptFsm's None rule passes over the
		// C:None, so the waiting C lands on C:Heal at index 1; "C:Heal K" has no entry for K and
		// "R K C" has no earlier C, so neither can undo.
		string[] tokens = script.Split(' ');
		(ScriptFsm fsm, AnswerHandler handler) = NewFsm(7, tokens);
		fsm.AddUndoMapEntry(typeof(ChooseOperationInAssignDiceRequest), typeof(ChooseOperationInAssignDiceRequest));
		fsm.AddUndoMapEntry(typeof(RevalueDiceByCommandPointsRequest), typeof(ChooseOperationInAssignDiceRequest));
		fsm.AddUndoMapEntry(typeof(RevalueDiceByCommandPointsRequest), typeof(RevalueDiceByCommandPointsRequest));
		fsm.IsUndoRefused = isUndoRefused;
		foreach (string token in tokens.Take(tokens.Length - 1))
		{
			// Every token but the last queues an answer; a token without ":" queues None, which
			// Answer sets only on choice requests; the last token gets none, so its request stays
			// open.
			handler.Answers.Enqueue(token.Contains(':') ? Enum.Parse<OperationInAssignDiceType>(token.Split(':')[1]) : OperationInAssignDiceType.None);
		}
		// Three frames per token; the count check that follows confirms every token's request was
		// sent by then, the waiting one included.
		RunFrames(3 * tokens.Length);
		Assert.Equal(tokens.Length, fsm.Requests.Count);

		bool isUndoable = keptRequests != -1;
		Assert.Equal(isUndoable, fsm.IsUndoAllowed());
		Assert.Equal(isUndoable, fsm.Undo());
		Assert.Equal(isUndoable ? keptRequests : tokens.Length, fsm.Requests.Count);
		// A successful undo leaves a save file in the test's folder; a refused one writes none.
		Assert.Equal(isUndoable, fsm.IsSaveFileExists);
	}

	[Fact]
	public void SavedRequests_AreReplayedOnLoad_WithoutTheHandlers_ThenThePlayerIsAskedAgain()
	{
		(ScriptFsm fsm, AnswerHandler handler) = NewFsm(7, "C", "R", "C", "C");
		// The first C gets Heal and the R takes None (ignored for it); the third C is left waiting
		// and the fourth is never sent.
		handler.Answers.Enqueue(OperationInAssignDiceType.Heal);
		handler.Answers.Enqueue(OperationInAssignDiceType.None);
		RunFrames(9);
		fsm.Save();
		// The first FSM's world is reset before loading, as a restart would.
		EngineLoop.Reset();

		(ScriptFsm loaded, AnswerHandler loadedHandler) = NewFsm(99, "C", "R", "C", "C");
		// Load replays the two answered requests into the state without the handler (Processed
		// stays 0) and leaves the waiting C as CurrentRequest.
		loaded.Load();

		Assert.Equal(7, loaded.RandomSeed);
		Assert.Equal(2, loaded.State.Responses.Count);
		Assert.Equal(OperationInAssignDiceType.Heal, ((ChooseOperationInAssignDiceRequest)loaded.State.Responses[0]).OperationInAssignDiceType);
		Assert.IsType<RevalueDiceByCommandPointsRequest>(loaded.State.Responses[1]);
		Assert.Equal(0, loadedHandler.Processed);
		Assert.Equal(3, loaded.Requests.Count);
		Assert.Same(loaded.Requests[2], loaded.CurrentRequest);

		// Reactivate activates the handler once for the waiting request; End, queued next, answers
		// it within two frames.
		loaded.Reactivate();
		loadedHandler.Answers.Enqueue(OperationInAssignDiceType.End);
		RunFrames(2);

		Assert.Equal(1, loadedHandler.Activations);
		Assert.Equal(OperationInAssignDiceType.End, ((ChooseOperationInAssignDiceRequest)loaded.State.Responses[2]).OperationInAssignDiceType);
	}

	/// <summary>
	/// Script is set before StartFsm because StartFsm turns it into the state's request queue; the
	/// handler sits on the player's GameObject beside BasePlayer.
	/// </summary>
	private static (ScriptFsm, AnswerHandler) NewFsm(int randomSeed, params string[] script)
	{
		ScriptFsm fsm = new GameObject("fsm").AddComponent<ScriptFsm>();
		fsm.Initialize(randomSeed);
		fsm.Script = script;
		BasePlayer player = new GameObject("player").AddComponent<BasePlayer>();
		AnswerHandler handler = player.gameObject.AddComponent<AnswerHandler>();
		fsm.AddPlayer(player);
		fsm.StartFsm();
		return (fsm, handler);
	}

	private static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineLoop.RunFrame(0.02f);
		}
	}

	// Starts in a ScriptState sending the script's requests; its undo hooks are the project's kind: a refusal switch
	// (IsUndoFromToAllowed) and HBDFsmGroupDispatcher's rule that a None choice is no rewind point for a choice.
	public class ScriptFsm : FsmDispatcher
	{
		/// <summary>
		/// One token per request; only its first character is read.
		/// </summary>
		public string[] Script = new string[0];
		public bool IsUndoRefused;

		public ScriptState State
		{
			get { return (ScriptState)CurrentState; }
		}

		public override void StartFsm()
		{
			// 'C' gives a choice for KindID.First, 'R' a revalue request, any other first
			// character a collect request; an empty token throws IndexOutOfRangeException on
			// token[0].
			ChangeState(new ScriptState(this, Script.Select(token => token[0] == 'C' ? new ChooseOperationInAssignDiceRequest(KindID.First)
				: token[0] == 'R' ? new RevalueDiceByCommandPointsRequest(true) : (BaseRequest)new CollectCommandPointsRequest())));
		}

		protected override bool IsUndoFromToAllowed(Type from, List<Type> listTo)
		{
			// Ignores the types: with IsUndoRefused set every undo entry is refused.
			return !IsUndoRefused;
		}

		protected override bool IsUndoSituationAllowed(Type from, List<Type> listTo, int currentRequestIndex)
		{
			// Refuses only a choice-to-choice rewind where the request at that index is a choice
			// answered None; every other case is allowed.
			return !(from == typeof(ChooseOperationInAssignDiceRequest) && Requests[currentRequestIndex] is ChooseOperationInAssignDiceRequest choice
				&& choice.OperationInAssignDiceType == OperationInAssignDiceType.None);
		}
	}

	// Sends its requests one at a time to the first player, each once the previous one is answered, and keeps the answers.
	public class ScriptState : BaseState
	{
		private readonly Queue<BaseRequest> _toSend;
		/// <summary>
		/// Keeps at most one request outstanding: set when one is sent, cleared when its response
		/// arrives.
		/// </summary>
		private bool _isWaiting;
		public readonly List<BaseRequest> Responses = new List<BaseRequest>();
		public int Executions;

		public ScriptState(FsmDispatcher fsm, IEnumerable<BaseRequest> toSend) : base(fsm)
		{
			_toSend = new Queue<BaseRequest>(toSend);
		}

		public override void Execute()
		{
			// Counted on every call, waiting or not, which the pause test uses to see that a
			// paused FSM does not execute.
			Executions++;
			if (!_isWaiting && _toSend.Count > 0)
			{
				_isWaiting = true;
				// Always addressed to the first player.
				_fsmDispatcher.SendRequest(_toSend.Dequeue(), _fsmDispatcher.Players[0]);
			}
		}

		public override void ExecuteWithResponse(BaseRequest request)
		{
			_isWaiting = false;
			Responses.Add(request);
		}
	}

	public class StepState : BaseState
	{
		private readonly string _name;
		private readonly Action<StepState> _onExecute;
		public int Executions;

		public StepState(FsmDispatcher fsm, string name, Action<StepState> onExecute) : base(fsm)
		{
			_name = name;
			_onExecute = onExecute;
		}

		public override void Execute()
		{
			Executions++;
			_onExecute(this);
		}

		public override string ToString()
		{
			return _name;
		}
	}

	// The player's answers, given at once or (Deferred) later through Answer() while the FSM is paused, as the
	// project's dice-rolling handlers do; with no answer queued the player has not answered yet.
	public class AnswerHandler : BaseHandler
	{
		/// <summary>
		/// One answer per ProcessRequest; an empty queue means the player has not answered, leaving
		/// the request open.
		/// </summary>
		public readonly Queue<OperationInAssignDiceType> Answers = new Queue<OperationInAssignDiceType>();
		public bool Deferred;
		public int Activations;
		public int Processed;
		public int Deactivations;

		public override bool CanHandleRequest(BaseRequest request)
		{
			return true;
		}

		public override void Activate()
		{
			Activations++;
		}

		public override void Deactivate()
		{
			Deactivations++;
		}

		public override void ProcessRequest()
		{
			// Counted on every call, even when no answer is given or it is deferred.
			Processed++;
			if (Answers.Count == 0)
			{
				return;
			}
			if (Deferred)
			{
				// Pauses without dequeuing, so the answer stays queued for a later Answer().
				_fsmDispatcher.Pause();
				return;
			}
			Answer();
		}

		public void Answer()
		{
			// Dequeue throws InvalidOperationException if Answer() is called with nothing queued.
			OperationInAssignDiceType answer = Answers.Dequeue();
			// Only choice requests carry the answer; other requests are just acknowledged.
			if (Request is ChooseOperationInAssignDiceRequest choice)
			{
				choice.OperationInAssignDiceType = answer;
			}
			// Response first, then unpause, so the FSM resumes with the request already answered.
			_fsmDispatcher.SendRequestResponse();
			_fsmDispatcher.Unpause();
		}
	}
}
