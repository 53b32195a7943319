// A scene's facts (the host plays the engine's part): the little that its scene file holds and a blank build of its
// installers can't tell: components beside a component, the parts of an object in a field, the blank entries of
// lists the code indexes, inspector values the code can't run without, objects that nothing refers to, and the clicks
// its buttons are wired to. One file a scene under Scenes/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Data.Animation;
using Object = UnityEngine.Object;

namespace Host
{
	public class SceneFacts
	{
		private readonly Dictionary<Type, Type[]> _siblings = new Dictionary<Type, Type[]>();
		private readonly Dictionary<(Type, string), Type[]> _fieldParts = new Dictionary<(Type, string), Type[]>();
		private readonly Dictionary<(Type, string), KeyValuePair<string[], Type[]>> _entries = new Dictionary<(Type, string), KeyValuePair<string[], Type[]>>();
		private readonly Dictionary<Type, Action<Object>> _values = new Dictionary<Type, Action<Object>>();
		private readonly List<KeyValuePair<string, Type[]>> _objects = new List<KeyValuePair<string, Type[]>>();
		private readonly List<Action<List<GameObject>>> _clicks = new List<Action<List<GameObject>>>();

		// The scene's root objects that no field refers to (found by name or through a registry): name and components.
		public IEnumerable<KeyValuePair<string, Type[]>> Objects
		{
			get { return _objects; }
		}

		// Every T of the scene (or of a subclass without siblings of its own) carries these components on its
		// GameObject too.
		public SceneFacts Siblings<T>(params Type[] components) where T : Component
		{
			_siblings[typeof(T)] = components;
			return this;
		}

		// The object in the field of each T (T or a base declares it) carries these components; a component field whose
		// type the first one is holds that one (its concrete type). None: the field is empty. A fact for a subclass
		// wins over one for its base.
		public SceneFacts Field<T>(string fieldName, params Type[] components)
		{
			_fieldParts[(typeof(T), fieldName)] = components;
			return this;
		}

		// The array or list in the field of each T holds one blank entry a name (see NamesOf, Positions), built
		// by the host: an object for GameObjects and components (a prefab in a prefab field, else a child), carrying
		// the parts given too, a blank asset for art, the name for strings.
		public SceneFacts Entries<T>(string fieldName, string[] names, params Type[] parts)
		{
			_entries[(typeof(T), fieldName)] = new KeyValuePair<string[], Type[]>(names, parts);
			return this;
		}

		// Sets inspector values of each T (a component or an asset) before its empty object fields are filled.
		public SceneFacts Values<T>(Action<T> setValues) where T : Object
		{
			_values[typeof(T)] = target => setValues((T)target);
			return this;
		}

		// A root object of the scene that nothing refers to, with its components.
		public SceneFacts Object(string name, params Type[] components)
		{
			_objects.Add(new KeyValuePair<string, Type[]>(name, components));
			return this;
		}

		// A click on the Button of the scene's object of that name (the object in a field is named after the field)
		// calls the listener on the scene's first T, as the scene file wires it.
		public SceneFacts Click<T>(string buttonName, Func<T, UnityAction> listener) where T : Component
		{
			_clicks.Add(objects =>
			{
				T target = objects.Select(go => go.GetComponent<T>()).First(found => found != null);
				objects.First(go => go.name == buttonName).GetComponentsInChildren<Button>(true)[0].onClick.AddListener(listener(target));
			});
			return this;
		}

		// Wires the scene's clicks (Click) once all its objects are made.
		public void WireClicks(List<GameObject> objects)
		{
			foreach (Action<List<GameObject>> click in _clicks)
			{
				click(objects);
			}
		}

		// The siblings of a type's objects: those of the type, else of its nearest base that has any.
		public Type[] SiblingsOf(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				Type[] components;
				if (_siblings.TryGetValue(t, out components))
				{
					return components;
				}
			}
			return Type.EmptyTypes;
		}

		// The parts of the owner's field's object, or null when the scene says nothing about it.
		public Type[] PartsOf(Type ownerType, FieldInfo field)
		{
			return Find(_fieldParts, ownerType, field);
		}

		// The names of the owner's field's blank entries and the parts each carries, or null names when the scene says
		// nothing about it.
		public KeyValuePair<string[], Type[]> EntriesOf(Type ownerType, FieldInfo field)
		{
			return Find(_entries, ownerType, field);
		}

		private static TFact Find<TFact>(Dictionary<(Type, string), TFact> facts, Type ownerType, FieldInfo field)
		{
			for (Type t = ownerType; t != null; t = t.BaseType)
			{
				TFact fact;
				if (facts.TryGetValue((t, field.Name), out fact))
				{
					return fact;
				}
				if (t == field.DeclaringType)
				{
					break;
				}
			}
			return default(TFact);
		}

		public void SetValues(Object target)
		{
			Action<Object> setValues;
			if (_values.TryGetValue(target.GetType(), out setValues))
			{
				setValues(target);
			}
		}

		// Sets the target's field (of any access level, declared by its type or a base) to the value.
		public static void Set(object target, string fieldName, object value)
		{
			for (Type type = target.GetType(); ; type = type.BaseType)
			{
				FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null)
				{
					field.SetValue(target, value);
					return;
				}
			}
		}

		// A blank child object of the component's.
		public static GameObject Child(Component owner, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			return go;
		}

		// The object, hidden (inactive) till the code shows it.
		public static GameObject Hidden(GameObject gameObject)
		{
			gameObject.SetActive(false);
			return gameObject;
		}

		// The owner's GameObject field holds a child of the owner's, named after the field, hidden till the code shows it.
		public static GameObject HiddenChild(Component owner, string fieldName)
		{
			GameObject child = Hidden(Child(owner, fieldName));
			Set(owner, fieldName, child);
			return child;
		}

		// A skeleton's data read from its Spine file (placeholder art, Resources/Spine/name.json).
		public static SkeletonDataAsset SpineFile(string name)
		{
			var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			asset.skeletonJSON = Resources.Load<TextAsset>("Spine/" + name);
			return asset;
		}

		// An HBDAnimation's animations of those types, each played by the skeleton's animation of the type's name.
		public static AnimationDescriptionData[] Animations(params AnimationType[] types)
		{
			return types.Select(type => new AnimationDescriptionData { Type = type, Name = type.ToString() }).ToArray();
		}

		// The names of the enum's values, in its order: an array or list the code indexes by that enum.
		public static string[] NamesOf<TEnum>() where TEnum : struct, Enum
		{
			return Enum.GetNames(typeof(TEnum));
		}

		// count names "0", "1", ...: an array or list the code indexes at fixed positions, up to count - 1.
		public static string[] Positions(int count)
		{
			var names = new string[count];
			for (int i = 0; i < count; i++)
			{
				names[i] = i.ToString();
			}
			return names;
		}
	}
}
