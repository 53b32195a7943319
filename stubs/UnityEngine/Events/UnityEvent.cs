// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime listeners
// (AddListener/RemoveListener/RemoveAllListeners/Invoke). Listeners are not serialized, so clones start empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

		private List<Delegate> Listeners
		{
			get { return _listeners ?? (_listeners = new List<Delegate>()); }
		}

		protected void Add(Delegate call)
		{
			Listeners.Add(call);
		}

		// Removes every registration equal to the call (same method and target).
		protected void Remove(Delegate call)
		{
			Listeners.RemoveAll(d => d.Equals(call));
		}

		public void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		// A copy, so listeners added or removed while invoking take effect next time.
		protected Delegate[] Calls
		{
			get { return Listeners.ToArray(); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate d in Calls)
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Calls)
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Calls)
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}
}
