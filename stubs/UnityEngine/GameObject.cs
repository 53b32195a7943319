// Stand-in for the Unity engine (UnityEngine): GameObject — components, activation (Awake/OnEnable/OnDisable
// as Unity calls them) and the component lookups. Every GameObject's transform is a RectTransform. A prefab
// (EngineLoop.NewPrefab) is outside the scene: never active in the hierarchy, so its components never run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] private readonly RectTransform _transform;
		[NonSerialized] internal bool _dontDestroyOnLoad;
		[NonSerialized] internal bool _isPrefab;
		internal bool _activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			// Every new GameObject gets a RectTransform here; Unity gives a plain Transform unless
			// a RectTransform is asked for.
			_transform = new RectTransform();
			AttachComponent(_transform);
			EngineLoop.Register(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		// The object's layer (see LayerMask.NameToLayer), "Default" (0) unless set; the 2D physics queries filter by it.
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t.gameObject._activeSelf || t.gameObject._isPrefab)
					{
						return false;
					}
				}
				// A destroyed GameObject reads here as inactive in the hierarchy, whereas Unity
				// throws a MissingReferenceException when a destroyed object is used.
				return !_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			RefreshActivation();
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			var component = (Component)Activator.CreateInstance(componentType, true);
			InitSerializedFields(component, 0);
			AttachComponent(component);
			component.RefreshState();
			return component;
		}

		internal void AttachComponent(Component component)
		{
			component._gameObject = this;
			_components.Add(component);
			EngineLoop.Register(component);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in _components)
			{
				if (c is T found)
				{
					list.Add(found);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null)
			{
				return found;
			}
			foreach (Transform child in _transform._children)
			{
				found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		private void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in _transform._children)
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		#endregion

		#region Lifecycle

		// Brings every component of this hierarchy in line with its active state: Awake once when first active,
		// OnEnable/OnDisable when its enabled-and-active state changes; a hierarchy going inactive stops its coroutines.
		internal void RefreshActivation()
		{
			foreach (Component c in _components.ToArray())
			{
				c.RefreshState();
			}
			foreach (Transform child in _transform._children.ToArray())
			{
				child.gameObject.RefreshActivation();
			}
		}

		internal override void DestroyInternal()
		{
			if (_destroyed)
			{
				return;
			}
			foreach (Transform child in _transform._children.ToArray())
			{
				child.gameObject.DestroyInternal();
			}
			foreach (Component c in _components.ToArray())
			{
				c.DestroyInternal();
			}
			_transform.SetParentRaw(null);
			_destroyed = true;
			EngineLoop.Unregister(this);
		}

		#endregion
	}
}
