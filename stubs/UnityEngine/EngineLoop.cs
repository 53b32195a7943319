// The stand-in's own frame driver (not Unity API): it plays the part of the Unity player loop for a host program.
//
// The host:
//   - sets EngineLoop.SceneLoader = sceneName => { ...build that scene's objects... } once, and starts the first
//     scene as the game does any other: SceneManager.LoadScene(name), carried out by the next RunFrame, or at once
//     with EngineLoop.LoadSceneNow(name);
//   - calls EngineLoop.RunFrame(deltaTime) for each frame, and stops when EngineLoop.QuitRequested is true;
//   - makes prefabs (the objects in prefab fields) with EngineLoop.NewPrefab(name), so that they never run;
//   - may read EngineLoop.GameObjects (the live GameObjects, in creation order) and EngineLoop.Exceptions
//     (exceptions thrown by messages and coroutines: logged to stderr and collected here, as Unity logs them
//     and goes on);
//   - calls EngineLoop.Reset() to get back to a blank world (between tests; SceneLoader is kept).
//
// RunFrame(dt): advances Time (frameCount + 1, unscaledDeltaTime = dt, deltaTime = dt * timeScale, time += deltaTime),
// calls Start on the enabled behaviours that have not started, Update on the enabled started ones, moves the
// animators' clips on (Animator), resumes the coroutines whose wait is over, then those waiting for
// WaitForEndOfFrame, destroys what Object.Destroy asked for (due by now), ends the key and button presses of the
// frame, releasing them (Input) and last carries out a SceneManager.LoadScene
// asked for during the frame: in Single mode every root GameObject not marked DontDestroyOnLoad is destroyed, the
// active scene takes the new name, SceneLoader is called with it, then SceneManager.sceneLoaded is raised.
// Between Start and Update, the physics step sends the 2D trigger contacts (TriggerContacts).
// Awake/OnEnable are not frame-driven: they run at once when a component is added, instantiated or activated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<GameObject> _gameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string, Type), MethodInfo> _messages = new Dictionary<(Type, string, Type), MethodInfo>();
		private static string _pendingScene;
		private static LoadSceneMode _pendingSceneMode;

		// Builds the named scene's objects when a scene load is carried out.
		public static Action<string> SceneLoader;

		// Set by Application.Quit().
		public static bool QuitRequested { get; internal set; }

		public static IReadOnlyList<GameObject> GameObjects
		{
			get { return _gameObjects; }
		}

		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);

			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (!b._destroyed && b._enabledNow && !b._startCalled)
				{
					b._startCalled = true;
					if (SendMessage(b, "Start") is IEnumerator routine && !b._destroyed && b._enabledNow)
					{
						b.StartCoroutine(routine);
					}
				}
			}
			TriggerContacts.Step();
			foreach (MonoBehaviour b in _behaviours.ToArray())
			{
				if (!b._destroyed && b._enabledNow && b._startCalled)
				{
					SendMessage(b, "Update");
				}
			}

			Animator.Step(Time.deltaTime);
			RunCoroutines(false);
			RunCoroutines(true);

			foreach (KeyValuePair<Object, float> pending in _pendingDestroys.ToArray())
			{
				if (pending.Value <= Time.time)
				{
					_pendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}

			Input.EndFrame();
			if (_pendingScene != null)
			{
				LoadPendingScene();
			}
		}

		// A prefab asset: a GameObject outside the scene (active itself, never in the hierarchy, kept across scene
		// loads), so the components added to it never run while the copies Instantiate makes of it do.
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name) { _isPrefab = true, _dontDestroyOnLoad = true };
		}

		// Destroys every object and forgets all engine state (time, coroutines, requests, prefs cache, input).
		public static void Reset()
		{
			foreach (GameObject go in _gameObjects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			_gameObjects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_pendingDestroys.Clear();
			_pendingScene = null;
			QuitRequested = false;
			Exceptions.Clear();
			Time.Reset();
			SceneManager.Reset();
			PlayerPrefs.Reset();
			Animator.StopAll();
			Input.Reset();
		}

		#region Scenes

		// Loads the named scene at once, outside a frame, as the player loads the first scene of the build.
		public static void LoadSceneNow(string sceneName)
		{
			RequestSceneLoad(sceneName, LoadSceneMode.Single);
			LoadPendingScene();
		}

		internal static void RequestSceneLoad(string sceneName, LoadSceneMode mode)
		{
			_pendingScene = sceneName;
			_pendingSceneMode = mode;
		}

		private static void LoadPendingScene()
		{
			string sceneName = _pendingScene;
			LoadSceneMode mode = _pendingSceneMode;
			_pendingScene = null;
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in _gameObjects.ToArray())
				{
					if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad)
					{
						DestroyNow(go);
					}
				}
			}
			SceneManager.SetActiveSceneName(sceneName);
			try
			{
				SceneLoader?.Invoke(sceneName);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			SceneManager.RaiseSceneLoaded(mode);
		}

		#endregion

		#region Objects and messages

		internal static void Register(GameObject go)
		{
			_gameObjects.Add(go);
		}

		internal static void Register(Component component)
		{
			if (component is MonoBehaviour b)
			{
				_behaviours.Add(b);
			}
		}

		internal static void Unregister(GameObject go)
		{
			_gameObjects.Remove(go);
		}

		internal static void Unregister(Component component)
		{
			if (component is MonoBehaviour b)
			{
				_behaviours.Remove(b);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			obj.DestroyInternal();
		}

		// Calls the parameterless method of that name declared on the behaviour's type or a base (any access level).
		internal static object SendMessage(Component component, string message)
		{
			return SendMessage(component, message, null, null);
		}

		// Calls the method of that name taking one parameter of that type (none: parameterless) with the argument.
		internal static object SendMessage(Component component, string message, Type parameterType, object argument)
		{
			MethodInfo method = component is MonoBehaviour ? FindMessage(component.GetType(), message, parameterType) : null;
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(component, parameterType == null ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		// The method of that name, declared on the type or a base below MonoBehaviour (any access level), taking one
		// parameter of that type (none: parameterless); null if there is none.
		internal static MethodInfo FindMessage(Type type, string message, Type parameterType)
		{
			MethodInfo method;
			if (!_messages.TryGetValue((type, message, parameterType), out method))
			{
				Type[] parameters = parameterType == null ? Type.EmptyTypes : new[] { parameterType };
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				}
				_messages[(type, message, parameterType)] = method;
			}
			return method;
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			_coroutines.Add(coroutine);
			coroutine.Step();
			if (coroutine._done)
			{
				_coroutines.Remove(coroutine);
			}
			return coroutine;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in _coroutines)
			{
				if (ReferenceEquals(c._owner, owner) && ReferenceEquals(c._routine, routine))
				{
					c.Stop();
				}
			}
		}

		internal static void StopCoroutinesOf(Component owner)
		{
			foreach (Coroutine c in _coroutines)
			{
				if (ReferenceEquals(c._owner, owner))
				{
					c.Stop();
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && c.IsReady(endOfFrame))
				{
					c.Step();
				}
			}
			_coroutines.RemoveAll(c => c._done);
		}

		#endregion
	}
}
