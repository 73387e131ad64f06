// Stand-in for the game engine's runtime services: time advanced by the host's frames, the
// application and its scenes, logging, PlayerPrefs kept in a file under the user's local data
// folder, Resources read from the shipped Resources folder, input fed by the host, and the
// platform services (screen, movie player, social) with nobody signed in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			realtimeSinceStartup = 0;
			frameCount = 0;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer,
		WP8Player, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM
	}

	public enum SystemLanguage { English, French, German, Russian, Spanish, Unknown }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string Scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		static readonly List<AsyncOperation> _loading = new List<AsyncOperation>();

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); } }
		public static string LastOpenedURL { get; private set; }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}

		/// <summary>Loads over a few frames; the scene replaces the current one once allowed.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (!Engine.HasScene(name)) throw new ArgumentException("No scene named " + name);
			var op = new AsyncOperation { Scene = name };
			_loading.Add(op);
			return op;
		}

		internal static void StepAsync()
		{
			foreach (AsyncOperation op in _loading.ToArray())
			{
				if (op.progress < 0.9f)
				{
					op.progress = Math.Min(0.9f, op.progress + 0.15f);
				}
				else if (op.allowSceneActivation)
				{
					_loading.Remove(op);
					op.progress = 1f;
					op.isDone = true;
					Engine.RequestLoad(op.Scene);
				}
			}
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}

		/// <summary>Records the address; nothing is fetched.</summary>
		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
		}

		internal static void Reset()
		{
			_loading.Clear();
			LastOpenedURL = null;
		}
	}

	public static class Debug
	{
		static readonly List<string> _errors = new List<string>();

		/// <summary>The errors and exceptions logged since the last reset.</summary>
		public static IReadOnlyList<string> Errors { get { return _errors; } }

		/// <summary>A development build: the stand-in is built in Debug configuration.</summary>
		public static bool isDebugBuild
		{
#if DEBUG
			get { return true; }
#else
			get { return false; }
#endif
		}

		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			_errors.Add(Convert.ToString(message));
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception e)
		{
			_errors.Add(e.ToString());
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void Reset()
		{
			_errors.Clear();
		}
	}

	/// <summary>Preferences kept in memory and written by Save() to a file under the user's local data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _values;

		public static string FilePath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "PlayerPrefs.json"); }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (_values == null)
				{
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		/// <summary>Forgets what is in memory; the next read takes the file again.</summary>
		internal static void Reload()
		{
			_values = null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		/// <summary>The shipped Resources folder, beside the program.</summary>
		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(TextAsset)) return null;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			return null;
		}

		/// <summary>Every object of the type: live ones, inactive ones and the prefabs.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject go in Engine.AllObjectsWithPrefabs())
				foreach (Component c in go.ComponentList)
					if (c is T t) list.Add(t);
			return list.ToArray();
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0, Mouse1, Mouse2
	}

	/// <summary>Keys are fed by the host: a pressed key is down for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();

		/// <summary>Virtual buttons of the input settings and their keys.</summary>
		static readonly Dictionary<string, KeyCode[]> _buttons = new Dictionary<string, KeyCode[]>
		{
			{ "Validation", new[] { KeyCode.Return, KeyCode.Space } },
		};

		/// <summary>The key goes down at the next frame and is released after it.</summary>
		public static void Press(KeyCode key)
		{
			_down.Add(key);
			_held.Add(key);
		}

		internal static void EndFrame()
		{
			_down.Clear();
			_held.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
		}

		public static bool anyKey { get { return _held.Count > 0; } }
		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }

		public static bool GetButton(string name)
		{
			KeyCode[] keys;
			if (!_buttons.TryGetValue(name, out keys)) throw new ArgumentException("Input Button " + name + " is not setup.");
			return Array.Exists(keys, k => _held.Contains(k));
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>The movie last asked for; nothing is played.</summary>
		public static string LastMovie { get; private set; }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			LastMovie = path;
			return true;
		}
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	/// <summary>The platform's social services: nobody is signed in.</summary>
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ShowLeaderboardUI() { }
	}
}
