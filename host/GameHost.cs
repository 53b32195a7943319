// The host that plays the engine's part: it starts the project context (ApplicationInstaller), loads scenes the way
// Unity and Zenject do (objects built inactive, Install, activate, Initialize) and runs frames through EngineLoop.
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalroTia.HereBeDragons;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.Main.Menu;
using ZalroTia.HereBeDragons.Main.StartApp;
using ZalroTia.HereBeDragons.Main.Trailer.Annoucement;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
	public class GameHost
	{
		public const string FirstScene = "scn_intro";
		public const float FrameTime = 1f / 60f;

		// Each scene's installers, in the order its context installs them (ScriptableObject installers go first anyway).
		// The intro and the trailer are named here only: no code loads them by name.
		private static readonly Dictionary<string, Type[]> SceneInstallers = new Dictionary<string, Type[]>
		{
			{ "scn_intro", new[] { typeof(StartAppInstaller) } },
			{ "scn_menu", new[] { typeof(MenuInstaller) } },
			{ "scn_game", new[] { typeof(GameSettingsInstaller), typeof(GameInstaller) } },
			{ "scn_combat", new[] { typeof(CombatSettingsInstaller), typeof(CombatInstaller) } },
			{ "scn_trailer", new[] { typeof(TrailerInstaller) } }
		};

		// Each scene's facts (Scenes/): what its scene file holds beyond the blank objects of its installers.
		private static readonly Dictionary<string, SceneFacts> SceneFactsByName = new Dictionary<string, SceneFacts>
		{
			{ "scn_intro", IntroScene.Facts },
			{ "scn_menu", MenuScene.Facts },
			{ "scn_game", GameScene.Facts },
			{ "scn_combat", CombatScene.Facts },
			{ "scn_trailer", TrailerScene.Facts }
		};

		private readonly List<GameObject> _scenePrefabs = new List<GameObject>();

		public GameHost()
		{
			EngineLoop.SceneLoader = LoadScene;
		}

		public ProjectContext ProjectContext { get; private set; }

		// The loaded scene's context; null for a scene without installers here.
		public SceneContext SceneContext { get; private set; }

		public string SceneName { get; private set; }

		// The scene's container (its parent is the project's), or the project's in an empty scene.
		public DiContainer Container
		{
			get { return SceneContext != null ? SceneContext.Container : ProjectContext.Container; }
		}

		public T Resolve<T>()
		{
			return (T)Container.Resolve(typeof(T));
		}

		// Starts the project context, then loads the first scene.
		public void Start(string firstScene = FirstScene)
		{
			Guard(StartProjectContext);
			EngineLoop.LoadSceneNow(firstScene);
		}

		// Runs frames until the count is reached or the game asked to quit.
		public void RunFrames(int count, float deltaTime = FrameTime)
		{
			for (int i = 0; i < count && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.RunFrame(deltaTime);
			}
		}

		// Runs frames until the condition holds (checked before each frame); false if it still doesn't after
		// maxFrames, or the game asked to quit first.
		public bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = FrameTime)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				if (EngineLoop.QuitRequested)
				{
					return false;
				}
				EngineLoop.RunFrame(deltaTime);
			}
			return condition();
		}

		private void StartProjectContext()
		{
			var projectObject = new GameObject("ProjectContext");
			projectObject.SetActive(false);
			ProjectContext = projectObject.AddComponent<ProjectContext>();
			var builder = new SceneBuilder(projectObject, ProjectScene.Facts);
			ProjectContext.Installers.Add(builder.AddInstaller(projectObject, typeof(ApplicationInstaller)));
			builder.AddFactObjects();
			ProjectContext.Install(new Object[] { projectObject });
			projectObject.SetActive(true);
			ProjectContext.Initialize();
		}

		// The scene loader (EngineLoop.SceneLoader): the previous scene's objects are gone already, its prefabs go now.
		private void LoadScene(string sceneName)
		{
			SceneName = sceneName;
			SceneContext = null;
			foreach (GameObject prefab in _scenePrefabs)
			{
				Object.DestroyImmediate(prefab);
			}
			_scenePrefabs.Clear();

			Type[] installers;
			if (!SceneInstallers.TryGetValue(sceneName, out installers))
			{
				Debug.LogWarning("The host has no installer for scene '" + sceneName + "': it loads as an empty scene.");
				return;
			}

			var builder = new SceneBuilder(null, SceneFactsByName[sceneName]);
			GameObject contextObject = builder.NewSceneObject("SceneContext");
			SceneContext context = contextObject.AddComponent<SceneContext>();
			foreach (Type installerType in installers)
			{
				if (typeof(ScriptableObjectInstaller).IsAssignableFrom(installerType))
				{
					context.ScriptableObjectInstallers.Add(builder.CreateScriptableObjectInstaller(installerType));
				}
				else
				{
					context.Installers.Add(builder.AddInstaller(contextObject, installerType));
				}
			}
			builder.AddFactObjects();
			_scenePrefabs.AddRange(builder.Prefabs);
			SceneContext = context;

			context.Install(builder.Roots);
			foreach (GameObject root in builder.Roots)
			{
				root.SetActive(true);
			}
			context.Initialize();
		}

		// As the engine logs an exception and goes on.
		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				EngineLoop.Exceptions.Add(e);
				Console.Error.WriteLine(e);
			}
		}
	}
}
