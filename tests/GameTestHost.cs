// Test helper: a fresh game world driven by the host, as the program runs it: a new HBD_DATA_PATH folder, a reset
// engine, a GameHost to start at a scene, and lookups of the live scene's components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.View.Utils;

public sealed class GameTestHost : IDisposable
{
	public const int DefaultMaxFrames = 60 * 60;

	// A fresh world: saves go to a new empty folder (put files there before Start to test loading them).
	public GameTestHost() : this(Path.Combine(Path.GetTempPath(), "hbd-test-" + Guid.NewGuid().ToString("N")))
	{
	}

	private GameTestHost(string dataPath)
	{
		DataPath = dataPath;
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("HBD_DATA_PATH", DataPath);
		EngineLoop.Reset();
		Host = new GameHost();
	}

	public GameHost Host { get; }

	private bool _isDataKept;

	public string DataPath { get; }

	// Starts the project context and loads the scene (the intro by default), as the program does.
	public void Start(string firstScene = GameHost.FirstScene)
	{
		Host.Start(firstScene);
	}

	// Runs frames until the named scene is loaded; false if it still isn't after maxFrames.
	public bool RunUntilScene(string sceneName, int maxFrames = DefaultMaxFrames)
	{
		return Host.RunUntil(() => Host.SceneName == sceneName, maxFrames);
	}

	// The first live component of the type (active or not, in the scene or the project context; prefabs excluded),
	// or null.
	public T Find<T>() where T : class
	{
		return FindAll<T>().FirstOrDefault();
	}

	public List<T> FindAll<T>() where T : class
	{
		return EngineLoop.GameObjects
			.Where(go => go.transform.root.gameObject.activeInHierarchy)
			.SelectMany(go => go.GetComponents<T>())
			.ToList();
	}

	// The live button of that name (an object in a field is named after the field).
	public GenericButton Button(string name)
	{
		return FindAll<GenericButton>().Single(button => button.name == name);
	}

	// The player clicks the view's button (the view's own, or its first) on its own Button (a child of its object), as the engine does.
	public static void Click(Component view)
	{
		GenericButton button = view as GenericButton ?? view.gameObject.GetComponentsInChildren<GenericButton>(true)[0];
		button.transform.Cast<Transform>().Select(child => child.GetComponent<Button>()).First(part => part != null).onClick.Invoke();
	}

	// The game's next start: a fresh world on this one's saves (its Dispose leaves them to the new one).
	public GameTestHost NextStart()
	{
		_isDataKept = true;
		return new GameTestHost(DataPath);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		if (!_isDataKept)
		{
			Directory.Delete(DataPath, true);
		}
	}
}
