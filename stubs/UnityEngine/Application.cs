// Stand-in for the Unity engine (UnityEngine): Application, Time, Debug, Screen, QualitySettings, PlayerPrefs,
// Cursor and Input (no input devices: the host presses keys and mouse buttons) on a desktop machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer,
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public enum SystemLanguage
	{
		English,
		Polish
	}

	public static class Application
	{
		// The folder for saves: $HBD_DATA_PATH if set, else SeaCampaignGame under the user's local application data.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("HBD_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SeaCampaignGame");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static string version
		{
			get { return "0.5"; }
		}

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// Asks the host to stop (EngineLoop.QuitRequested); player prefs are saved, as Unity does on quitting.
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineLoop.QuitRequested = true;
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString()
		{
			return width + " x " + height;
		}
	}

	// A 1920x1080 desktop; SetResolution records what was asked.
	public static class Screen
	{
		private static readonly Resolution[] _resolutions =
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1366, height = 768 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 }
		};

		public static Resolution[] resolutions
		{
			get { return (Resolution[])_resolutions.Clone(); }
		}

		public static Resolution currentResolution
		{
			get { return _resolutions[_resolutions.Length - 1]; }
		}

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	// Integer prefs kept in memory, read lazily from and saved to PlayerPrefs.txt in persistentDataPath.
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, int> _values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, int>();
					string path = Path.Combine(Application.persistentDataPath, FileName);
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int eq = line.LastIndexOf('=');
							int value;
							if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
							{
								_values[line.Substring(0, eq)] = value;
							}
						}
					}
				}
				return _values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			if (_values == null)
			{
				return;
			}
			var lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in _values)
			{
				lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, FileName), lines);
		}

		internal static void Reset()
		{
			_values = null;
		}
	}

	public enum CursorMode
	{
		Auto
	}

	public static class Cursor
	{
		public static Texture2D CurrentTexture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			CurrentTexture = texture;
		}
	}

	public enum KeyCode
	{
		Space = 32,
		Escape = 27,
		A = 97,
		S = 115
	}

	// A key or mouse button the host presses (the stand-in's own Press methods) is down during the next frame only, and
	// released (up) during the frame after; the mouse stays where the host last moved it (MoveMouse, in screen pixels).
	public static class Input
	{
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
		private static readonly HashSet<int> _mouseButtonsDown = new HashSet<int>();
		private static readonly HashSet<int> _mouseButtonsUp = new HashSet<int>();
		private static Vector3 _mousePosition;

		public static Vector3 mousePosition
		{
			get { return _mousePosition; }
		}

		public static void MoveMouse(Vector3 position) { _mousePosition = position; }
		public static void PressKey(KeyCode key) { _keysDown.Add(key); }
		public static void PressMouseButton(int button) { _mouseButtonsDown.Add(button); }

		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return _mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return _mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return _mouseButtonsUp.Contains(button); }

		// At the end of a frame: its presses are released, the releases before them over.
		internal static void EndFrame()
		{
			_keysUp.Clear();
			_keysUp.UnionWith(_keysDown);
			_keysDown.Clear();
			_mouseButtonsUp.Clear();
			_mouseButtonsUp.UnionWith(_mouseButtonsDown);
			_mouseButtonsDown.Clear();
		}

		// On reset: two frame ends leave no key or button down or released.
		internal static void Reset()
		{
			EndFrame();
			EndFrame();
		}
	}
}
