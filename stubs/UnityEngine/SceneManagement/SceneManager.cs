// Stand-in for the Unity engine (UnityEngine.SceneManagement): LoadScene only records the request; EngineLoop
// carries it out at the end of the frame (see EngineLoop), then raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public class SceneManager
	{
		private static string _activeSceneName = "";

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene(_activeSceneName);
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineLoop.RequestSceneLoad(sceneName, mode);
		}

		internal static void SetActiveSceneName(string sceneName)
		{
			_activeSceneName = sceneName;
		}

		internal static void RaiseSceneLoaded(LoadSceneMode mode)
		{
			sceneLoaded?.Invoke(new Scene(_activeSceneName), mode);
		}

		internal static void Reset()
		{
			_activeSceneName = "";
			sceneLoaded = null;
		}
	}
}
