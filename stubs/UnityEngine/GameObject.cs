// Stand-in for the game engine's objects and components: hierarchy, activation, components,
// messages, coroutines and invokes. Life-cycle calls are driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> ComponentList = new List<Component>();
		private bool _activeSelf = true;
		internal bool IsPrefab;
		internal bool WasActiveInHierarchy;
		/// <summary>
		/// A plain field that takes any string, unlike Unity, whose tag setter throws for a tag
		/// that is not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			AttachComponentRaw(rect ? new RectTransform() : new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)ComponentList[0]; } }

		public bool activeSelf { get { return _activeSelf; } }

		/// <summary>Active along the whole parent chain, live or not (prefabs included).</summary>
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject._activeSelf) return false;
				return true;
			}
		}

		public bool activeInHierarchy { get { return !_destroyed && ActiveChain && !transform.root.gameObject.IsPrefab; } }

		internal void SetActiveRaw(bool value)
		{
			_activeSelf = value;
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Engine.HierarchyChanged(this);
		}

		internal void AttachComponentRaw(Component c)
		{
			c._gameObject = this;
			if (c is Transform t && ComponentList.Count > 0)
			{
				Transform old = (Transform)ComponentList[0];
				old.MoveTo(t);
				ComponentList[0] = t;
				old._destroyed = true;
				return;
			}
			ComponentList.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is RectTransform && transform is RectTransform) return transform;
			AttachComponentRaw(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in ComponentList)
				if (c is T t && !c._destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in ComponentList)
				if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in ComponentList)
				if (c is T t && !c._destroyed) list.Add(t);
			return list.ToArray();
		}

		/// <summary>
		/// Only the parameterless form exists here; Unity also has an overload taking
		/// includeInactive, so calls that pass it will not compile against this stub.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.ActiveChain) return;
			foreach (Component c in t.gameObject.ComponentList)
				if (c is T x && !c._destroyed) list.Add(x);
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), list, includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in new List<Component>(ComponentList))
					if (c is MonoBehaviour mb && !c._destroyed) received |= Messages.Call(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
				received |= Messages.Call(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name + "!");
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return _gameObject.transform; } }

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_gameObject.SendMessage(methodName, value, options);
		}

		/// <summary>
		/// Only the form with options exists here; Unity's Component.BroadcastMessage also has
		/// overloads taking just a name or a name and a value, so those calls will not compile
		/// against this stub.
		/// </summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			_gameObject.BroadcastMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine
	{
		internal readonly IEnumerator Routine;
		internal readonly MonoBehaviour Owner;
		internal readonly string Name;
		internal object Waiting;
		internal float ResumeAt;
		internal int LastFrame = -1;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Owner = owner;
			Routine = routine;
			Name = name;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Messages.Invoke(this, methodName, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}
	}

	/// <summary>Finds and calls a script's message methods by name, private ones and those of base classes included.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> _cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			MethodInfo found;
			if (_cache.TryGetValue((type, name, withArgument), out found)) return found;
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int count = m.GetParameters().Length;
					if (count == (withArgument ? 1 : 0))
					{
						found = m;
						break;
					}
					if (count == 0 && fallback == null) fallback = m;
				}
			}
			found = found ?? fallback;
			_cache[(type, name, withArgument)] = found;
			return found;
		}

		/// <summary>A message sent by the engine: a missing method is fine, an exception is logged as the engine does.</summary>
		internal static bool CallIfPresent(MonoBehaviour target, string name)
		{
			try
			{
				return Call(target, name, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return true;
			}
		}

		internal static bool Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value != null);
			if (m == null) return false;
			object result = Run(m, target, value);
			if (result is IEnumerator routine) target.StartCoroutine(routine);
			return true;
		}

		internal static object Invoke(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value != null);
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			return Run(m, target, value);
		}

		static object Run(MethodInfo m, MonoBehaviour target, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
