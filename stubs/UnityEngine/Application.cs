// Stand-in for Unity's player services (UnityEngine): Application, Time, Screen, Input, PlayerPrefs, SystemInfo,
// Handheld, Debug, Profiler. The host sets the screen, frame time, data folder and input; the rest is plain state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android = 11 }

	public static class Application
	{
		public static bool isLoadingLevel;
		public static string loadedLevelName = "";
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = "/data/data/com.chip.daisy/files";
		public static string dataPath = "/data/app/com.chip.daisy.apk";
		public static string streamingAssetsPath = "jar:file:///data/app/com.chip.daisy.apk!/assets";
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0.0";

		internal static void Reset()
		{
			isLoadingLevel = false;
			loadedLevelName = "";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static void OpenURL(string url) { Engine.Print("browser", url); }
		public static void Quit()
		{
			Engine.Print("app", "quit");
			Engine.Broadcast("OnApplicationQuit", null);
			Engine.QuitRequested = true;
		}
	}

	public static class Time
	{
		/// <summary>The host's fixed frame time.</summary>
		public static float FixedFrameTime = 1f / 30f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1f;
		public static int frameCount { get { return Engine.FrameCount; } }
		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
		internal static void Advance() { deltaTime = FixedFrameTime * timeScale; time += deltaTime; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 320f;
		private static int s_sleepTimeout = SleepTimeout.SystemSetting;
		public static int sleepTimeout
		{
			get { return s_sleepTimeout; }
			set
			{
				if (s_sleepTimeout == value) return;
				s_sleepTimeout = value;
				Engine.Print("screen", value == SleepTimeout.NeverSleep ? "never sleep" : "sleep as the system says");
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, A = 97, Menu = 319, Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly Queue<Touch> s_pending = new Queue<Touch>();
		private static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
		private static Touch[] s_touches = new Touch[0];
		private static readonly List<KeyCode> s_keysDown = new List<KeyCode>();
		private static Vector3 s_mouse;

		/// <summary>The host queues a touch state; each frame takes the next one.</summary>
		public static void QueueTouch(float x, float y, TouchPhase phase)
		{
			Vector2 prev = s_pending.Count > 0 ? LastQueued() : (s_touches.Length > 0 ? s_touches[0].position : new Vector2(x, y));
			s_pending.Enqueue(new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(x, y) - prev, phase = phase, tapCount = 1, deltaTime = Time.FixedFrameTime });
		}
		private static Vector2 LastQueued() { Vector2 p = Vector2.zero; foreach (Touch t in s_pending) p = t.position; return p; }
		public static void QueueKey(KeyCode key) { s_pendingKeys.Add(key); }
		public static bool Idle { get { return s_pending.Count == 0 && s_touches.Length == 0 && s_pendingKeys.Count == 0; } }
		internal static void Reset() { s_pending.Clear(); s_pendingKeys.Clear(); s_touches = new Touch[0]; s_keysDown.Clear(); }

		internal static void BeginFrame()
		{
			s_keysDown.Clear();
			s_keysDown.AddRange(s_pendingKeys);
			s_pendingKeys.Clear();
			if (s_pending.Count > 0)
			{
				Touch t = s_pending.Dequeue();
				s_touches = new[] { t };
				s_mouse = new Vector3(t.position.x, t.position.y, 0);
			}
			else s_touches = new Touch[0];
		}

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase != TouchPhase.Ended; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keysDown.Contains(key); }
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_values;
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "shared_prefs.txt"); } }
		internal static void Reset() { s_values = null; }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return s_values;
			}
		}

		private static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value ?? ""));
			File.WriteAllLines(FilePath, lines.ToArray(), Encoding.UTF8);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Write(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int i; return int.TryParse(GetString(key, null), out i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
		public static void DeleteAll() { Values.Clear(); Write(); }
		public static void Save() { Write(); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "standin-device-0001";
		public static string deviceModel = "StandIn Phone";
		public static string deviceName = "standin";
		public static string operatingSystem = "Android OS 4.4.2 / API-19";
		public static int systemMemorySize = 2048;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>Game seconds a full-screen movie plays before the app resumes, unless a tap cancels it.</summary>
		public static float MovieSeconds = 3f;

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Engine.Print("movie", "fullscreen " + path);
			float end = Time.time + MovieSeconds;
			bool cancel = controlMode == FullScreenMovieControlMode.CancelOnInput;
			Action tick = null;
			tick = () =>
			{
				bool tapped = cancel && Input.touchCount > 0;
				if (Time.time < end && !tapped) return;
				Engine.Ticked -= tick;
				Engine.Print("movie", (tapped ? "skipped " : "ended ") + path);
				Engine.Broadcast("OnApplicationPause", false);
			};
			Engine.Broadcast("OnApplicationPause", true);
			Engine.Ticked += tick;
			return true;
		}
		public static void Vibrate() { Engine.Print("vibrate", "on"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log", message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print("warning", message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Print("error", message == null ? "Null" : message.ToString()); }
		public static void LogException(Exception e) { Engine.Report(e); }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}
}
