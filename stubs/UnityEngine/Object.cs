// Stand-in for the Unity engine (UnityEngine): Object — names, Unity's null semantics (a destroyed object
// equals null), Instantiate (hierarchy clone with reference remapping), Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] private string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		#region Instantiate

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)CloneObject(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)CloneObject(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, true, position, rotation);
		}

		private static Object CloneObject(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				// An asset (ScriptableObject, Sprite, ...): a copy of its serialized state.
				var assetMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
				assetMap[original] = asset;
				CopySerializedFields(original, asset, assetMap, 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject cloneGo = CreateCloneTree(sourceGo, map);
			cloneGo.name = sourceGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				CopySerializedFields(pair.Key, pair.Value, map, 0);
			}

			// Placed where asked (world space), else at the original's local place under the parent, or at the
			// original's world place without one; Awake/OnEnable then run if the copy is active.
			Transform t = cloneGo.transform;
			t.SetParentRaw(parent);
			if (placed || parent == null)
			{
				t.position = placed ? position : sourceGo.transform.position;
				t.rotation = placed ? rotation : sourceGo.transform.rotation;
			}
			cloneGo.RefreshActivation();
			return (Object)map[original];
		}

		// A new GameObject per original, each component a new instance of its type (field initializers run, as
		// Unity's serializer does); the engine's own Transform of the new GameObject stands for the original's.
		private static GameObject CreateCloneTree(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name);
			clone._activeSelf = source._activeSelf;
			clone.layer = source.layer;
			map[source] = clone;
			foreach (Component c in source._components)
			{
				if (c is Transform)
				{
					map[c] = clone.transform;
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.AttachComponent(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childClone = CreateCloneTree(child.gameObject, map);
				childClone.transform.SetParentRaw(clone.transform);
			}
			return clone;
		}

		private static readonly Dictionary<Type, FieldInfo[]> _serializedFields = new Dictionary<Type, FieldInfo[]>();
		private const int MaxSerializationDepth = 7;

		// What Unity's serializer keeps: public fields and [SerializeField] ones (every field of the stand-in's own
		// engine types), neither [NonSerialized], static nor readonly, of a type it can serialize.
		private static FieldInfo[] GetSerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (_serializedFields.TryGetValue(type, out fields))
			{
				return fields;
			}
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !IsSerializableType(f.FieldType))
					{
						continue;
					}
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || IsEngineType(t))
					{
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			_serializedFields[type] = fields;
			return fields;
		}

		private static bool IsEngineType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal) || ns == "TMPro";
		}

		// Primitives, enums, strings, engine objects and value types, the project's own [Serializable]
		// non-generic classes and structs, and arrays and lists of these.
		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.Assembly != typeof(Object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			return t.IsSerializable || (t.IsValueType && IsEngineType(t));
		}

		private static object CreateSerializable(Type type)
		{
			object instance = RuntimeHelpers.GetUninitializedObject(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				ctor.Invoke(instance, null);
			}
			return instance;
		}

		// As Unity's serializer leaves a new object: no null string, list, array or serializable class field.
		internal static void InitSerializedFields(object target, int depth)
		{
			foreach (FieldInfo f in GetSerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null)
				{
					continue;
				}
				Type t = f.FieldType;
				if (t == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (t.IsGenericType)
				{
					f.SetValue(target, Activator.CreateInstance(t));
				}
				else if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && depth < MaxSerializationDepth)
				{
					object value = CreateSerializable(t);
					InitSerializedFields(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		private static void CopySerializedFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in GetSerializedFields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		// Unity's copy of a serialized value: references into the cloned hierarchy remapped, lists, arrays and
		// serializable classes copied deeply.
		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (depth >= MaxSerializationDepth)
			{
				return null;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				var array = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			object clone = CreateSerializable(type);
			CopySerializedFields(value, clone, map, depth + 1);
			return clone;
		}

		#endregion

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject._dontDestroyOnLoad = true;
			}
		}

		// Marks this object dead; GameObject and Component extend it with their messages.
		internal virtual void DestroyInternal()
		{
			_destroyed = true;
		}

		#endregion
	}
}
