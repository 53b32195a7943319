// The host's scene builder (the host plays the engine's part): it makes a context's installers and the objects in
// their inspector fields, and theirs in turn, blank and inactive, as a scene would hold them with the art left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
	public class SceneBuilder
	{
		private const BindingFlags DeclaredInstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, Type> _concreteTypes = new Dictionary<Type, Type>();

		private readonly GameObject _parent;
		private readonly Dictionary<Type, Object> _sceneObjects = new Dictionary<Type, Object>();
		private readonly HashSet<Type> _path = new HashSet<Type>();
		private readonly List<GameObject> _roots = new List<GameObject>();
		private readonly List<GameObject> _prefabs = new List<GameObject>();

		// parent: the GameObject the scene's objects go under (the project context's), or null for root objects.
		public SceneBuilder(GameObject parent)
		{
			_parent = parent;
		}

		// The scene's root GameObjects, inactive until the host activates them.
		public List<GameObject> Roots
		{
			get { return _roots; }
		}

		// The prefab assets made for prefab fields (EngineLoop.NewPrefab), kept apart from the scene.
		public List<GameObject> Prefabs
		{
			get { return _prefabs; }
		}

		// A GameObject of the scene, inactive: under the parent, else a new root.
		public GameObject NewSceneObject(string name)
		{
			var go = new GameObject(name);
			if (_parent != null)
			{
				go.transform.SetParent(_parent.transform, false);
			}
			else
			{
				go.SetActive(false);
				_roots.Add(go);
			}
			return go;
		}

		// Adds the installer to the (inactive) context object. The objects of its inspector fields are the scene's
		// objects of their exact types: made first, so that every other field of such a type refers to them.
		public MonoInstaller AddInstaller(GameObject contextObject, Type installerType)
		{
			var installer = (MonoInstaller)contextObject.AddComponent(installerType);
			var made = new List<KeyValuePair<Object, GameObject>>();
			foreach (FieldInfo field in InspectorFields(installerType))
			{
				Type type = field.FieldType;
				if (field.GetValue(installer) != null || IsPrefabField(field, true) || !CanMake(type) || !typeof(Component).IsAssignableFrom(type)
					|| typeof(Transform).IsAssignableFrom(type) || _sceneObjects.ContainsKey(type))
				{
					continue;
				}
				GameObject go = NewSceneObject(field.Name);
				Object sceneObject = Create(type, field.Name, go);
				_sceneObjects[type] = sceneObject;
				made.Add(new KeyValuePair<Object, GameObject>(sceneObject, go));
			}
			_path.Add(installerType);
			Fill(installer, contextObject, false, true);
			foreach (KeyValuePair<Object, GameObject> pair in made)
			{
				_path.Add(pair.Key.GetType());
				Fill(pair.Key, pair.Value, false, false);
				_path.Remove(pair.Key.GetType());
			}
			_path.Remove(installerType);
			return installer;
		}

		// A ScriptableObject installer is an asset: what its fields hold are assets too.
		public ScriptableObjectInstaller CreateScriptableObjectInstaller(Type installerType)
		{
			var installer = (ScriptableObjectInstaller)ScriptableObject.CreateInstance(installerType);
			installer.name = installerType.Name;
			_path.Add(installerType);
			Fill(installer, null, true, false);
			_path.Remove(installerType);
			return installer;
		}

		#region Filling

		// Gives each empty inspector field of the target its blank object; [Serializable] plain objects are
		// filled the same way. inAsset: the target belongs to a prefab or an asset (no scene object is reused).
		private void Fill(object target, GameObject owner, bool inAsset, bool isInstaller)
		{
			foreach (FieldInfo field in InspectorFields(target.GetType()))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				if (value == null && typeof(Object).IsAssignableFrom(type))
				{
					Object made = Make(type, field.Name, owner, inAsset, IsPrefabField(field, isInstaller));
					if (made != null)
					{
						field.SetValue(target, made);
					}
				}
				else if (value != null && IsPlainSerializable(type) && _path.Add(type))
				{
					Fill(value, owner, inAsset, false);
					_path.Remove(type);
				}
			}
		}

		// The scene's object of that exact type if there is one, else a new blank one (null where a blank one would
		// make no sense, or where the type is already being built on this path).
		private Object Make(Type type, string name, GameObject owner, bool inAsset, bool isPrefab)
		{
			Object sceneObject;
			if (!inAsset && !isPrefab && _sceneObjects.TryGetValue(type, out sceneObject))
			{
				return sceneObject;
			}
			type = ConcreteType(type);
			if (!CanMake(type) || _path.Contains(type))
			{
				return null;
			}
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				// A ScriptableObject asset.
				Object asset = Create(type, name, null);
				_path.Add(type);
				Fill(asset, null, true, false);
				_path.Remove(type);
				return asset;
			}
			GameObject go;
			if (isPrefab || owner == null)
			{
				go = EngineLoop.NewPrefab(name);
				_prefabs.Add(go);
			}
			else
			{
				go = new GameObject(name);
				go.transform.SetParent(owner.transform, false);
			}
			Object made = Create(type, name, go);
			_path.Add(type);
			Fill(made, go, inAsset || isPrefab, false);
			_path.Remove(type);
			return made;
		}

		// The object itself, its fields not filled yet: the GameObject, its transform, a component added to it, or a
		// ScriptableObject.
		private static Object Create(Type type, string name, GameObject go)
		{
			if (type == typeof(GameObject))
			{
				return go;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return go.transform;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return go.AddComponent(type);
			}
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			asset.name = name;
			return asset;
		}

		#endregion

		#region Fields and types

		// Public instance fields and [SerializeField] non-public ones, as Unity serializes them; not [NonSerialized],
		// not readonly, not [Inject] (Zenject fills those).
		private static IEnumerable<FieldInfo> InspectorFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(DeclaredInstanceFields))
				{
					if (field.IsNotSerialized || field.IsInitOnly || field.IsDefined(typeof(InjectAttribute), true))
					{
						continue;
					}
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
					{
						yield return field;
					}
				}
			}
		}

		// A prefab field: named so, or an installer's GameObject field (the installers hand those to factories).
		private static bool IsPrefabField(FieldInfo field, bool isInstaller)
		{
			return field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
				|| (isInstaller && field.FieldType == typeof(GameObject));
		}

		// GameObjects, concrete components and ScriptableObjects; other assets (sprites, clips, materials, ...) are
		// missing art and stay null, as do the general types Object, Component, Behaviour and MonoBehaviour.
		private static bool CanMake(Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
			{
				return false;
			}
			if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				return false;
			}
			return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type);
		}

		// An abstract engine type (TMP_Text) stands for its one concrete engine subclass (TextMeshProUGUI), as in the
		// scene; other types stand for themselves.
		private static Type ConcreteType(Type type)
		{
			if (!type.IsAbstract || !IsEngineType(type))
			{
				return type;
			}
			Type concrete;
			if (!_concreteTypes.TryGetValue(type, out concrete))
			{
				Type[] subclasses = type.Assembly.GetTypes().Where(t => !t.IsAbstract && !t.ContainsGenericParameters && IsEngineType(t) && type.IsAssignableFrom(t)).ToArray();
				concrete = subclasses.Length == 1 ? subclasses[0] : type;
				_concreteTypes[type] = concrete;
			}
			return concrete;
		}

		private static bool IsEngineType(Type type)
		{
			string ns = type.Namespace ?? "";
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal) || ns == "TMPro";
		}

		private static bool IsPlainSerializable(Type type)
		{
			return type.IsClass && type.IsSerializable && !type.IsArray && !type.IsGenericType && type != typeof(string)
				&& !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
		}

		#endregion
	}
}
