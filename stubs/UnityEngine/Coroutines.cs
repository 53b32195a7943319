// Stand-in for the Unity engine (UnityEngine): what a coroutine may yield — WaitForSeconds (scaled game time),
// WaitForEndOfFrame, another Coroutine, an AsyncOperation (waits until done) — and the Coroutine handle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested, in place) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _resumeTime;
		internal bool _done;
		internal int _lastStepFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
			_stack.Push(routine);
		}

		internal void Stop()
		{
			_done = true;
			_stack.Clear();
		}

		// Whether it may go on now; WaitForEndOfFrame waits for the end-of-frame pass.
		internal bool IsReady(bool endOfFrame)
		{
			if (_waitFor is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || _lastStepFrame == Time.frameCount)
			{
				return false;
			}
			if (_waitFor is WaitForSeconds)
			{
				return Time.time >= _resumeTime;
			}
			if (_waitFor is Coroutine other)
			{
				return other._done;
			}
			if (_waitFor is AsyncOperation operation)
			{
				return operation.isDone;
			}
			return true;
		}

		// Runs to the next yield that waits (or to the end).
		internal void Step()
		{
			_lastStepFrame = Time.frameCount;
			while (!_done && _stack.Count > 0)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineLoop.LogException(e);
					Stop();
					return;
				}
				if (_done)
				{
					return;
				}
				if (!more)
				{
					_stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}
				_waitFor = yielded;
				if (yielded is WaitForSeconds wait)
				{
					_resumeTime = Time.time + wait._seconds;
				}
				return;
			}
			_done = true;
		}
	}
}
