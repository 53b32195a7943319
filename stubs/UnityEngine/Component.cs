// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour — the messages Awake,
// OnEnable, Start, Update, OnDisable, OnDestroy (found by reflection, any access level) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;
		[NonSerialized] internal bool _awakeCalled;
		[NonSerialized] internal bool _enabledNow;
		[NonSerialized] internal bool _startCalled;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject?.transform; }
		}

		public override string name
		{
			get { return _gameObject?.name; }
			set
			{
				if (_gameObject != null)
				{
					_gameObject.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return _gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		internal virtual bool IsEnabledSelf
		{
			get { return true; }
		}

		// Awake the first time the GameObject is active in the hierarchy; OnEnable/OnDisable as the
		// enabled-and-active state changes.
		internal void RefreshState()
		{
			if (_destroyed || _gameObject == null)
			{
				return;
			}
			bool active = _gameObject.activeInHierarchy;
			if (active && !_awakeCalled)
			{
				_awakeCalled = true;
				EngineLoop.SendMessage(this, "Awake");
				if (_destroyed || !_gameObject.activeInHierarchy)
				{
					return;
				}
			}
			bool enable = active && IsEnabledSelf;
			if (enable && !_enabledNow)
			{
				_enabledNow = true;
				EngineLoop.SendMessage(this, "OnEnable");
			}
			else if (!enable && _enabledNow)
			{
				_enabledNow = false;
				EngineLoop.SendMessage(this, "OnDisable");
			}
			if (!active)
			{
				EngineLoop.StopCoroutinesOf(this);
			}
		}

		internal override void DestroyInternal()
		{
			if (_destroyed)
			{
				return;
			}
			if (_enabledNow)
			{
				_enabledNow = false;
				EngineLoop.SendMessage(this, "OnDisable");
			}
			EngineLoop.StopCoroutinesOf(this);
			if (_awakeCalled)
			{
				EngineLoop.SendMessage(this, "OnDestroy");
			}
			_destroyed = true;
			_gameObject?._components.Remove(this);
			EngineLoop.Unregister(this);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				if (_awakeCalled)
				{
					RefreshState();
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabledNow; }
		}

		internal override bool IsEnabledSelf
		{
			get { return _enabled; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (_gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutinesOf(this);
		}
	}
}
