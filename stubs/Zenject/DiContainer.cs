// Stand-in for Zenject (Extenject): the container, its binders, [Inject] and the lifecycle interfaces, in the
// forms the project uses. Every binding is a single instance per concrete type and container (AsSingle).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
	public class InjectAttribute : Attribute
	{
	}

	public interface IInitializable
	{
		void Initialize();
	}

	public interface ITickable
	{
		void Tick();
	}

	public interface IFactory<TValue>
	{
		TValue Create();
	}

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}

	public class DiContainer
	{
		// One binding statement: the types it answers for, what it makes, and the values given to it.
		private class BindInfo
		{
			public readonly List<Type> Contracts = new List<Type>();
			public Type ConcreteType;
			public bool HasInstance;
			public object Instance;
			public readonly List<KeyValuePair<Type, object>> Arguments = new List<KeyValuePair<Type, object>>();
			public bool NonLazy;
		}

		// The [Inject] members of one type, base class first.
		private class InjectInfo
		{
			public readonly List<FieldInfo> Fields = new List<FieldInfo>();
			public readonly List<MethodInfo> Methods = new List<MethodInfo>();
		}

		private static readonly Dictionary<Type, InjectInfo> _injectInfos = new Dictionary<Type, InjectInfo>();

		private readonly DiContainer _parent;
		private readonly List<BindInfo> _bindings = new List<BindInfo>();
		private readonly Dictionary<Type, List<BindInfo>> _bindingsByContract = new Dictionary<Type, List<BindInfo>>();
		private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
		private readonly HashSet<Type> _constructing = new HashSet<Type>();
		private readonly List<KeyValuePair<Type, int>> _initializableOrders = new List<KeyValuePair<Type, int>>();
		private readonly HashSet<object> _injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
		private readonly List<object> _injectQueue = new List<object>();

		public DiContainer(DiContainer parent = null)
		{
			_parent = parent;
		}

		#region Binding

		public ConcreteBinderGeneric<TContract> Bind<TContract>()
		{
			BindInfo info = AddBinding(typeof(TContract), new[] { typeof(TContract) });
			return new ConcreteBinderGeneric<TContract>(concrete => info.ConcreteType = concrete, new ArgNonLazyBinder(info.Arguments, () => info.NonLazy = true));
		}

		public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
		{
			BindInfo info = AddBinding(typeof(T), new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()));
			return new FromBinderNonGeneric(new ArgNonLazyBinder(info.Arguments, () => info.NonLazy = true));
		}

		public NonLazyBinder BindInstance<TContract>(TContract instance)
		{
			BindInfo info = AddBinding(typeof(TContract), new[] { typeof(TContract) });
			info.HasInstance = true;
			info.Instance = instance;
			if (instance != null)
			{
				_injectQueue.Add(instance);
			}
			return new NonLazyBinder(() => { });
		}

		public void BindInitializableExecutionOrder<T>(int order)
		{
			_initializableOrders.Add(new KeyValuePair<Type, int>(typeof(T), order));
		}

		private BindInfo AddBinding(Type concreteType, IEnumerable<Type> contracts)
		{
			var info = new BindInfo { ConcreteType = concreteType };
			info.Contracts.AddRange(contracts);
			_bindings.Add(info);
			foreach (Type contract in info.Contracts)
			{
				List<BindInfo> list;
				if (!_bindingsByContract.TryGetValue(contract, out list))
				{
					list = new List<BindInfo>();
					_bindingsByContract[contract] = list;
				}
				list.Add(info);
			}
			return info;
		}

		#endregion

		#region Resolving

		// The instance bound to this type here, else in the parent containers.
		public object Resolve(Type contractType)
		{
			object value;
			if (!TryResolve(contractType, out value))
			{
				throw new ZenjectException("Unable to resolve '" + contractType + "': nothing is bound to it.");
			}
			return value;
		}

		private bool TryResolve(Type contractType, out object value)
		{
			if (contractType == typeof(DiContainer))
			{
				value = this;
				return true;
			}
			List<BindInfo> list;
			if (_bindingsByContract.TryGetValue(contractType, out list))
			{
				value = GetInstance(list[0]);
				return true;
			}
			if (_parent != null)
			{
				return _parent.TryResolve(contractType, out value);
			}
			value = null;
			return false;
		}

		private object GetInstance(BindInfo info)
		{
			if (info.HasInstance)
			{
				return info.Instance;
			}
			object instance;
			if (_singletons.TryGetValue(info.ConcreteType, out instance))
			{
				return instance;
			}
			return Create(info.ConcreteType, info.Arguments);
		}

		// Constructor injection (the only constructor, else the one with the fewest parameters), then the
		// [Inject] fields and methods. The instance is kept before its members are filled, so two singletons
		// may refer to each other through fields.
		private object Create(Type type, List<KeyValuePair<Type, object>> arguments)
		{
			if (!_constructing.Add(type))
			{
				throw new ZenjectException("Circular constructor dependency on '" + type + "'.");
			}
			var args = new List<KeyValuePair<Type, object>>(arguments);
			object instance;
			try
			{
				ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
				if (ctor == null)
				{
					throw new ZenjectException("'" + type + "' has no constructor to inject.");
				}
				instance = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveParameters(ctor.GetParameters(), args, type), null);
			}
			finally
			{
				_constructing.Remove(type);
			}
			_singletons[type] = instance;
			_injected.Add(instance);
			InjectMembers(instance, args);
			return instance;
		}

		// A value given with WithArguments whose type fits is used (each once, in order), else the container's.
		private object ResolveValue(Type type, List<KeyValuePair<Type, object>> args, Type owner, ParameterInfo parameter)
		{
			for (int i = 0; i < args.Count; i++)
			{
				if (type.IsAssignableFrom(args[i].Key))
				{
					object arg = args[i].Value;
					args.RemoveAt(i);
					return arg;
				}
			}
			object value;
			if (TryResolve(type, out value))
			{
				return value;
			}
			if (parameter != null && parameter.HasDefaultValue)
			{
				return parameter.DefaultValue;
			}
			throw new ZenjectException("Unable to resolve '" + type + "' while injecting '" + owner + "'.");
		}

		private object[] ResolveParameters(ParameterInfo[] parameters, List<KeyValuePair<Type, object>> args, Type owner)
		{
			var values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				values[i] = ResolveValue(parameters[i].ParameterType, args, owner, parameters[i]);
			}
			return values;
		}

		#endregion

		#region Injecting

		// Fills the [Inject] fields and calls the [Inject] methods of an existing object; an object already
		// injected by this container (a scene object handed over twice, an installer) is left as it is.
		public void Inject(object injectable)
		{
			if (injectable == null || (injectable is Object unityObject && unityObject == null) || !_injected.Add(injectable))
			{
				return;
			}
			InjectMembers(injectable, new List<KeyValuePair<Type, object>>());
		}

		// Injects every component of the GameObject and of its children, active or not.
		public void InjectGameObject(GameObject gameObject)
		{
			foreach (Component component in gameObject.GetComponentsInChildren<Component>(true))
			{
				Inject(component);
			}
		}

		// A new object is injected without being remembered, so destroyed copies are not kept alive.
		private void InjectNew(Component component)
		{
			InjectMembers(component, new List<KeyValuePair<Type, object>>());
		}

		private void InjectMembers(object instance, List<KeyValuePair<Type, object>> args)
		{
			Type type = instance.GetType();
			InjectInfo info = GetInjectInfo(type);
			foreach (FieldInfo field in info.Fields)
			{
				field.SetValue(instance, ResolveValue(field.FieldType, args, type, null));
			}
			foreach (MethodInfo method in info.Methods)
			{
				method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, ResolveParameters(method.GetParameters(), args, type), null);
			}
		}

		private static InjectInfo GetInjectInfo(Type type)
		{
			InjectInfo info;
			if (_injectInfos.TryGetValue(type, out info))
			{
				return info;
			}
			info = new InjectInfo();
			var hierarchy = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				hierarchy.Insert(0, t);
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in hierarchy)
			{
				info.Fields.AddRange(t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
				info.Methods.AddRange(t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
			}
			_injectInfos[type] = info;
			return info;
		}

		#endregion

		#region Instantiating

		public T InstantiateComponent<T>(GameObject gameObject) where T : Component
		{
			return (T)InstantiateComponent(typeof(T), gameObject);
		}

		public Component InstantiateComponent(Type componentType, GameObject gameObject)
		{
			Component component = gameObject.AddComponent(componentType);
			InjectNew(component);
			return component;
		}

		public GameObject InstantiatePrefab(Object prefab)
		{
			return InstantiatePrefab(prefab, null);
		}

		// Clones the prefab (a GameObject or a component of one) and injects every component of the copy. As in
		// Zenject the copy is made inactive, so it is injected before its Awake and OnEnable.
		public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
		{
			GameObject prefabObject = prefab as GameObject ?? ((Component)prefab).gameObject;
			var inactiveHolder = new GameObject("Zenject inactive holder");
			inactiveHolder.SetActive(false);
			GameObject clone = Object.Instantiate(prefabObject, inactiveHolder.transform);
			foreach (Component component in clone.GetComponentsInChildren<Component>(true))
			{
				InjectNew(component);
			}
			clone.transform.SetParent(parentTransform, false);
			Object.DestroyImmediate(inactiveHolder);
			return clone;
		}

		#endregion

		#region Context

		// Called by the contexts once every installer ran: injects the bound instances and the objects queued
		// by the host, then creates the NonLazy singletons.
		internal void ResolveRoots()
		{
			foreach (object injectable in _injectQueue.ToList())
			{
				Inject(injectable);
			}
			_injectQueue.Clear();
			foreach (BindInfo info in _bindings.Where(b => b.NonLazy).ToList())
			{
				GetInstance(info);
			}
		}

		internal void QueueForInject(object injectable)
		{
			_injectQueue.Add(injectable);
		}

		// Every instance bound here (not in the parents) to the contract, in binding order, each once.
		internal List<T> ResolveAllLocal<T>() where T : class
		{
			return _bindings.Where(b => b.Contracts.Contains(typeof(T)))
				.Select(b => GetInstance(b) as T).Where(x => x != null).Distinct().ToList();
		}

		internal int GetInitializableOrder(object initializable)
		{
			foreach (KeyValuePair<Type, int> pair in _initializableOrders)
			{
				if (pair.Key.IsInstanceOfType(initializable))
				{
					return pair.Value;
				}
			}
			return 0;
		}

		#endregion
	}

	#region Binders

	// Bind<T>(): To<TConcrete>() or straight to the scope.
	public class ConcreteBinderGeneric<TContract> : FromBinderNonGeneric
	{
		private readonly Action<Type> _setConcrete;

		internal ConcreteBinderGeneric(Action<Type> setConcrete, ArgNonLazyBinder next) : base(next)
		{
			_setConcrete = setConcrete;
		}

		public FromBinderNonGeneric To<TConcrete>() where TConcrete : TContract
		{
			_setConcrete(typeof(TConcrete));
			return this;
		}
	}

	public class FromBinderNonGeneric
	{
		private readonly ArgNonLazyBinder _next;

		internal FromBinderNonGeneric(ArgNonLazyBinder next)
		{
			_next = next;
		}

		public ArgNonLazyBinder AsSingle()
		{
			return _next;
		}
	}

	// WithArguments: values handed to the constructor and [Inject] members, matched by type.
	public class ArgNonLazyBinder : NonLazyBinder
	{
		private readonly List<KeyValuePair<Type, object>> _arguments;

		internal ArgNonLazyBinder(List<KeyValuePair<Type, object>> arguments, Action setNonLazy) : base(setNonLazy)
		{
			_arguments = arguments;
		}

		public NonLazyBinder WithArguments<TParam1>(TParam1 param1)
		{
			_arguments.Add(new KeyValuePair<Type, object>(typeof(TParam1), param1));
			return this;
		}

		public NonLazyBinder WithArguments<TParam1, TParam2>(TParam1 param1, TParam2 param2)
		{
			WithArguments(param1);
			return WithArguments(param2);
		}

		public NonLazyBinder WithArguments(params object[] args)
		{
			foreach (object arg in args)
			{
				_arguments.Add(new KeyValuePair<Type, object>(arg.GetType(), arg));
			}
			return this;
		}
	}

	public class NonLazyBinder
	{
		private readonly Action _setNonLazy;

		internal NonLazyBinder(Action setNonLazy)
		{
			_setNonLazy = setNonLazy;
		}

		// Creates the instance when the context resolves its roots instead of on first use.
		public void NonLazy()
		{
			_setNonLazy();
		}
	}

	#endregion
}
