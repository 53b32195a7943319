// The host's scene builder (the host plays the engine's part): it makes a context's installers and the objects in
// their inspector fields, and theirs in turn, blank and inactive, as a scene would hold them with the art left out;
// the scene's facts (SceneFacts) add what a blank build can't tell.
using System;
using System.Collections;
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
		private readonly SceneFacts _facts;
		private readonly Dictionary<Type, Object> _sceneObjects = new Dictionary<Type, Object>();
		private readonly HashSet<Type> _path = new HashSet<Type>();
		private readonly List<GameObject> _roots = new List<GameObject>();
		private readonly List<GameObject> _prefabs = new List<GameObject>();

		// parent: the GameObject the scene's objects go under (the project context's), or null for root objects.
		public SceneBuilder(GameObject parent, SceneFacts facts)
		{
			_parent = parent;
			_facts = facts;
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
				Type[] parts = _facts.PartsOf(installerType, field);
				Type type = FieldObjectType(field, parts);
				if (field.GetValue(installer) != null || IsPrefabField(field, true) || !CanMake(type) || !typeof(Component).IsAssignableFrom(type)
					|| typeof(Transform).IsAssignableFrom(type) || _sceneObjects.ContainsKey(type))
				{
					continue;
				}
				GameObject go = SiblingObject(made, type) ?? NewSceneObject(field.Name);
				Object sceneObject = Create(type, field.Name, go);
				AddParts(go, parts, false);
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

		// The GameObject of an installer's scene object that the scene's facts put beside one of this type, or null.
		private GameObject SiblingObject(List<KeyValuePair<Object, GameObject>> made, Type type)
		{
			foreach (KeyValuePair<Object, GameObject> pair in made)
			{
				Type madeType = pair.Key.GetType();
				if (Array.IndexOf(_facts.SiblingsOf(madeType), type) >= 0 || Array.IndexOf(_facts.SiblingsOf(type), madeType) >= 0)
				{
					return pair.Value;
				}
			}
			return null;
		}

		// The scene's objects that no field refers to (SceneFacts.Object), made after the installers; then the clicks
		// of its root objects' buttons are wired.
		public void AddFactObjects()
		{
			foreach (KeyValuePair<string, Type[]> sceneObject in _facts.Objects)
			{
				AddParts(NewSceneObject(sceneObject.Key), sceneObject.Value, false);
			}
			_facts.WireClicks(_roots.SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Select(part => part.gameObject).ToList());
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
		// A component gets the scene's inspector values and sibling components for its type first.
		private void Fill(object target, GameObject owner, bool inAsset, bool isInstaller)
		{
			if (target is Object unityObject)
			{
				_facts.SetValues(unityObject);
			}
			if (target is Component component)
			{
				AddParts(component.gameObject, _facts.SiblingsOf(target.GetType()), inAsset);
			}
			foreach (FieldInfo field in InspectorFields(target.GetType()))
			{
				Type[] parts = _facts.PartsOf(target.GetType(), field);
				Type type = FieldObjectType(field, parts);
				object value = field.GetValue(target);
				KeyValuePair<string[], Type[]> entries = _facts.EntriesOf(target.GetType(), field);
				if (entries.Key != null && (value == null || ((ICollection)value).Count == 0))
				{
					field.SetValue(target, MakeEntries(type, entries.Key, entries.Value, owner, inAsset, IsPrefabField(field, isInstaller)));
				}
				else if (value == null && typeof(Object).IsAssignableFrom(type) && (parts == null || parts.Length > 0))
				{
					Object made = Make(type, field.Name, owner, inAsset, IsPrefabField(field, isInstaller), parts);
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
		private Object Make(Type type, string name, GameObject owner, bool inAsset, bool isPrefab, Type[] parts)
		{
			Object sceneObject;
			if (!inAsset && !isPrefab && _sceneObjects.TryGetValue(type, out sceneObject))
			{
				return sceneObject;
			}
			return Build(ConcreteType(type), name, owner, inAsset, isPrefab, parts);
		}

		// A new blank object of that type (null where a blank one would make no sense, or where the type is already
		// being built on this path): an asset, or a component on a child of the owner or on a prefab.
		private Object Build(Type type, string name, GameObject owner, bool inAsset, bool isPrefab, Type[] parts)
		{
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
			AddParts(go, parts, inAsset || isPrefab);
			return made;
		}

		// The blank entries of an array or list the scene fills (SceneFacts.Entries): strings are the names themselves;
		// GameObjects and components are built like other objects, with the parts given; art is a blank asset.
		private object MakeEntries(Type collectionType, string[] names, Type[] parts, GameObject owner, bool inAsset, bool isPrefab)
		{
			Type elementType = collectionType.IsArray ? collectionType.GetElementType() : collectionType.GetGenericArguments()[0];
			Array entries = Array.CreateInstance(elementType, names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				object entry = names[i];
				if (elementType != typeof(string))
				{
					Type type = ConcreteType(elementType);
					entry = CanMake(type) ? Build(type, names[i], owner, inAsset, isPrefab, parts) : Create(type, names[i], null);
				}
				entries.SetValue(entry, i);
			}
			return collectionType.IsArray ? entries : Activator.CreateInstance(collectionType, entries);
		}

		// Adds the components the GameObject lacks of those given (none for null), each filled as a made object.
		private void AddParts(GameObject go, Type[] components, bool inAsset)
		{
			if (components == null)
			{
				return;
			}
			foreach (Type type in components)
			{
				if (go.GetComponent(type) == null)
				{
					Component part = go.AddComponent(type);
					bool added = _path.Add(type);
					Fill(part, go, inAsset, false);
					if (added)
					{
						_path.Remove(type);
					}
				}
			}
		}

		// The object itself, its fields not filled yet: the GameObject, its transform, a component added to it, or a
		// blank asset (a ScriptableObject, or art).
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
			Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		#endregion

		#region Fields and types

		// The type of object a field holds: its own, or the concrete component the scene's facts give it first.
		private static Type FieldObjectType(FieldInfo field, Type[] parts)
		{
			return parts != null && parts.Length > 0 && field.FieldType.IsAssignableFrom(parts[0]) ? parts[0] : field.FieldType;
		}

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
