// Stand-in for the game engine's base object: null semantics of destroyed objects, Instantiate
// (a deep clone that remaps inner references) and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		internal bool _pendingDestroy;
		private string _name = string.Empty;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			// Gives the short type name, as "Cube (GameObject)", where Unity gives the full one,
			// as "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Cloner.Instantiate(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Cloner.Instantiate(original, null, null, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Cloner.Instantiate(original, position, rotation, null);
		}

		/// <summary>Takes effect at the end of the frame; until then the object still compares unequal to null.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) Engine.MakePersistent(go.transform.root.gameObject);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.AllLiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				T c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
	}

	/// <summary>
	/// Copies a hierarchy the way the engine's serializer does: every serialized field (public or
	/// [SerializeField], of a serializable type) is copied, references to objects inside the copied
	/// hierarchy point at their copies, [Serializable] classes, lists and arrays are copied deeply.
	/// </summary>
	internal static class Cloner
	{
		internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
		{
			// Only a GameObject or a Component can be cloned in this stub. A null original throws
			// NullReferenceException, and any other Object, such as a ScriptableObject or
			// Material, throws InvalidCastException. Unity clones any Object and throws
			// ArgumentException on null.
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			using (Engine.Defer())
			{
				clone = CloneObject(source, null, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, (Component)pair.Value, map);
				}
				clone.name = source.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, false);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			}
			return (T)map[original];
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform);
			map[source] = go;
			go.tag = source.tag;
			go.SetActiveRaw(source.activeSelf);
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			if (parent != null) t.AttachRaw(parent);
			st.CopyTo(t);
			foreach (Component c in source.ComponentList)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponentRaw(copy);
				map[c] = copy;
			}
			for (int i = 0; i < st.childCount; i++)
				CloneObject(st.GetChild(i).gameObject, t, map);
			return go;
		}

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				if (type == typeof(Object) || type == typeof(Component) || type == typeof(MonoBehaviour)) continue;
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineType && !IsSerializable(f.FieldType)) continue;
					f.SetValue(target, CloneValue(f.GetValue(source), map, engineType));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly) return true;
			return t.GetCustomAttribute<SerializableAttribute>() != null && !t.IsAbstract && !t.IsInterface;
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool shallowPlain)
		{
			if (value == null) return null;
			if (value is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CloneValue(src.GetValue(i), map, shallowPlain), i);
				return dst;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CloneValue(item, map, shallowPlain));
				return copy;
			}
			if (t.IsValueType) return value;
			if (shallowPlain && t.Assembly != typeof(Object).Assembly) return value;
			object target = Activator.CreateInstance(t, true);
			CopyFields(value, target, map);
			return target;
		}
	}
}
