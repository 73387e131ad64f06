// Stand-in for the game engine's player loop, driven by the host: scenes by name, life-cycle
// calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, invokes, end-of-frame
// destruction and scene loading. Not part of the engine's API; the host and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances time by this fixed step, whereas in Unity the frame time follows the
		/// real clock.
		/// </summary>
		public const float FrameTime = 0.02f;

		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static List<GameObject> _roots = new List<GameObject>();
		static readonly List<GameObject> _persistent = new List<GameObject>();
		static readonly List<GameObject> _prefabs = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Invocation> _invokes = new List<Invocation>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static List<GameObject> _deferred;
		static int _deferDepth;
		static string _sceneToLoad;

		class Invocation
		{
			public Component Target;
			public string Method;
			public Action<Animator> Action;
			public float At;
		}

		public static string LoadedScene { get; private set; }
		public static bool QuitRequested { get; internal set; }

		/// <summary>Registers a scene: build creates its objects as they are saved in the scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			_scenes[name] = build;
		}

		/// <summary>Forgets every object, scene, time and input state (a fresh start of the player).</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllObjectsWithPrefabs())
			{
				foreach (Component c in go.ComponentList) c._destroyed = true;
				go._destroyed = true;
			}
			_roots = new List<GameObject>();
			_persistent.Clear();
			_prefabs.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_deferred = null;
			_deferDepth = 0;
			_sceneToLoad = null;
			LoadedScene = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Application.Reset();
			Debug.Reset();
		}

		/// <summary>Makes an object an asset (a prefab): it takes no part in the frames until it is instantiated.</summary>
		public static T MakePrefab<T>(T obj) where T : Object
		{
			GameObject go = obj as GameObject ?? ((Component)(object)obj).gameObject;
			go.IsPrefab = true;
			_roots.Remove(go);
			_persistent.Remove(go);
			if (!_prefabs.Contains(go)) _prefabs.Add(go);
			if (_deferred != null) _deferred.Remove(go);
			return obj;
		}

		/// <summary>Loads a scene at once (the player's first scene, or a test's).</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!_scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene named " + name);
			List<GameObject> old = _roots;
			_roots = new List<GameObject>();
			using (Defer()) build();
			LoadedScene = name;
			foreach (GameObject go in old)
				if (!go._destroyed && !_persistent.Contains(go)) DestroyNow(go);
		}

		internal static void RequestLoad(string name)
		{
			// An unknown name throws here, whereas Unity, asked to load a scene it does not have,
			// logs an error instead of throwing.
			if (!_scenes.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
			_sceneToLoad = name;
		}

		internal static bool HasScene(string name)
		{
			return _scenes.ContainsKey(name);
		}

		/// <summary>Runs one frame: starts, updates, coroutines, invokes, then destruction and scene loading.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			Application.StepAsync();
			RunStarts();
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._destroyed || !mb._started || !mb.isActiveAndEnabled) continue;
				Messages.CallIfPresent(mb, "Update");
			}
			RunStarts();
			StepCoroutines();
			RunInvokes();
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._destroyed || !mb._started || !mb.isActiveAndEnabled) continue;
				Messages.CallIfPresent(mb, "LateUpdate");
			}
			EndOfFrame();
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given time has passed.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds - FrameTime / 2f;
			do Frame(); while (Time.time < end && !QuitRequested);
		}

		static void EndOfFrame()
		{
			while (_destroyQueue.Count > 0)
			{
				Object[] queue = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in queue) DestroyNow(o);
			}
			if (_sceneToLoad != null)
			{
				string scene = _sceneToLoad;
				_sceneToLoad = null;
				LoadScene(scene);
			}
		}

		static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb._destroyed || mb._started || !mb._awoken || !mb.isActiveAndEnabled) continue;
					mb._started = true;
					again = true;
					Messages.CallIfPresent(mb, "Start");
				}
			}
		}

		// ----- objects -----

		internal static void Register(GameObject go)
		{
			_roots.Add(go);
			if (_deferred != null) _deferred.Add(go);
		}

		internal static void AddRoot(GameObject go)
		{
			if (!go.IsPrefab && !_roots.Contains(go) && !_persistent.Contains(go)) _roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			_roots.Remove(go);
			_persistent.Remove(go);
		}

		internal static void MakePersistent(GameObject root)
		{
			if (root.IsPrefab || _persistent.Contains(root)) return;
			_roots.Remove(root);
			_persistent.Add(root);
		}

		public static IEnumerable<GameObject> LiveRoots()
		{
			var list = new List<GameObject>(_roots);
			list.AddRange(_persistent);
			return list;
		}

		/// <summary>Every live object, depth first in sibling order.</summary>
		public static List<GameObject> AllLiveObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in LiveRoots()) Walk(root.transform, list);
			return list;
		}

		static void Walk(Transform t, List<GameObject> list)
		{
			if (t._destroyed) return;
			list.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), list);
		}

		internal static List<GameObject> AllObjectsWithPrefabs()
		{
			List<GameObject> list = AllLiveObjects();
			foreach (GameObject p in _prefabs) Walk(p.transform, list);
			return list;
		}

		/// <summary>Defers the life-cycle calls of the objects made in the block until it ends.</summary>
		internal static IDisposable Defer()
		{
			if (_deferDepth++ == 0) _deferred = new List<GameObject>();
			return new DeferScope();
		}

		class DeferScope : IDisposable
		{
			public void Dispose()
			{
				if (--_deferDepth > 0) return;
				List<GameObject> made = _deferred;
				_deferred = null;
				foreach (GameObject go in made)
				{
					if (go._destroyed || go.IsPrefab) continue;
					if (go.transform.parent != null && made.Contains(go.transform.parent.gameObject)) continue;
					Activate(go.transform);
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (!(c is MonoBehaviour mb)) return;
			_behaviours.Add(mb);
			if (_deferred != null || !go.activeInHierarchy) return;
			Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Messages.CallIfPresent(mb, "Awake");
			}
			if (mb.enabled && !mb._onEnableCalled && !mb._destroyed && mb.gameObject.activeInHierarchy)
			{
				mb._onEnableCalled = true;
				Messages.CallIfPresent(mb, "OnEnable");
			}
		}

		/// <summary>Life-cycle calls for a hierarchy that became active: Awake and OnEnable, parents first.</summary>
		static void Activate(Transform t)
		{
			GameObject go = t.gameObject;
			if (go._destroyed || !go.activeInHierarchy) return;
			go.WasActiveInHierarchy = true;
			foreach (Component c in go.ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb && !mb._destroyed)
				{
					if (!_behaviours.Contains(mb)) _behaviours.Add(mb);
					Awaken(mb);
				}
			}
			foreach (Transform child in t.Children.ToArray()) Activate(child);
		}

		static void Deactivate(Transform t)
		{
			GameObject go = t.gameObject;
			if (!go.WasActiveInHierarchy) return;
			go.WasActiveInHierarchy = false;
			foreach (Component c in go.ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb && mb._onEnableCalled)
				{
					mb._onEnableCalled = false;
					StopCoroutines(mb, null);
					Messages.CallIfPresent(mb, "OnDisable");
				}
			}
			foreach (Transform child in t.Children.ToArray()) Deactivate(child);
		}

		internal static void HierarchyChanged(GameObject go)
		{
			if (_deferred != null) return;
			if (go.activeInHierarchy) Activate(go.transform);
			else Deactivate(go.transform);
		}

		internal static void ParentChanged(GameObject go, bool wasActive)
		{
			if (_deferred != null || wasActive == go.activeInHierarchy) return;
			HierarchyChanged(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || _deferred != null || !mb.gameObject.activeInHierarchy || !mb._awoken) return;
			if (mb.enabled && !mb._onEnableCalled)
			{
				mb._onEnableCalled = true;
				Messages.CallIfPresent(mb, "OnEnable");
			}
			else if (!mb.enabled && mb._onEnableCalled)
			{
				mb._onEnableCalled = false;
				Messages.CallIfPresent(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj._pendingDestroy) return;
			obj._pendingDestroy = true;
			_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject go)
			{
				Deactivate(go.transform);
				DestroyHierarchy(go.transform);
				go.transform.AttachRaw(null);
				_roots.Remove(go);
				_persistent.Remove(go);
				_prefabs.Remove(go);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb._onEnableCalled)
					{
						mb._onEnableCalled = false;
						Messages.CallIfPresent(mb, "OnDisable");
					}
					if (mb._awoken) Messages.CallIfPresent(mb, "OnDestroy");
					Forget(mb);
				}
				c.gameObject.ComponentList.Remove(c);
				c._destroyed = true;
			}
			else
			{
				obj._destroyed = true;
			}
		}

		static void DestroyHierarchy(Transform t)
		{
			foreach (Transform child in t.Children.ToArray()) DestroyHierarchy(child);
			GameObject go = t.gameObject;
			foreach (Component c in go.ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb._awoken) Messages.CallIfPresent(mb, "OnDestroy");
					Forget(mb);
				}
				c._destroyed = true;
			}
			go._destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			_behaviours.Remove(mb);
			StopCoroutines(mb, null);
			CancelInvoke(mb, null);
		}

		// ----- coroutines and invokes -----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine(owner, routine, name);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.Done = true;
				return co;
			}
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in _coroutines)
				if (co.Owner == (object)owner && (name == null || co.Name == name)) co.Done = true;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.Done || co.Owner._destroyed || co.LastFrame == Time.frameCount) continue;
				if (Ready(co)) Step(co);
			}
			_coroutines.RemoveAll(c => c.Done || c.Owner._destroyed);
		}

		static bool Ready(Coroutine co)
		{
			object w = co.Waiting;
			if (w is WaitForSeconds) return Time.time >= co.ResumeAt;
			if (w is AsyncOperation op) return op.isDone;
			if (w is Coroutine inner) return inner.Done;
			return true;
		}

		static void Step(Coroutine co)
		{
			bool more;
			co.LastFrame = Time.frameCount;
			try
			{
				more = co.Routine.MoveNext();
			}
			catch (Exception e)
			{
				co.Done = true;
				Debug.LogException(e);
				return;
			}
			if (!more)
			{
				co.Done = true;
				return;
			}
			object w = co.Routine.Current;
			if (w is IEnumerator nested) w = StartCoroutine(co.Owner, nested, null);
			co.Waiting = w;
			if (w is WaitForSeconds ws) co.ResumeAt = Time.time + ws.Seconds;
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			_invokes.Add(new Invocation { Target = target, Method = method, At = Time.time + delay });
		}

		/// <summary>Runs an animation clip's end event after its length.</summary>
		internal static void After(Animator animator, float delay, Action<Animator> action)
		{
			_invokes.Add(new Invocation { Target = animator, Action = action, At = Time.time + delay });
		}

		internal static void CancelAfter(Animator animator)
		{
			_invokes.RemoveAll(i => i.Target == (object)animator);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			_invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in _invokes.ToArray())
			{
				if (Time.time + FrameTime / 2f < i.At) continue;
				_invokes.Remove(i);
				if (i.Target._destroyed) continue;
				try
				{
					if (i.Action != null && i.Target.gameObject.activeInHierarchy) i.Action((Animator)i.Target);
					else if (i.Action != null) continue;
					else Messages.Invoke((MonoBehaviour)i.Target, i.Method, null);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
