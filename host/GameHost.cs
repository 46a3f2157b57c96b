// The start: does Unity's and the phone's part and no more. Sets up the engine stand-in (data folder, frame time,
// screen), registers the scene and prefab tables, loads the first scene "Init" and runs frames, following an input
// script. Every visible effect is a printed line; a frame that throws or an `until` that times out fails the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class GameHost
{
	/// <summary>The phone's data folder (CFileManager names it), used as persistentDataPath.</summary>
	public const string DataFolder = "/data/data/com.chip.daisy/files";
	public const int DefaultFrames = 600;

	/// <summary>The game server's base URL, ending in '/'.</summary>
	public static string ServerUrl = "http://127.0.0.1:1/";
	/// <summary>The game-server stand-in, started once a process; it keeps its players in a file beside the phone's data.</summary>
	public static GameServer Server;
	public const string ServerStateFile = "/data/gameserver/players.dat";
	public static int Frames { get { return Engine.FrameCount; } }

	/// <summary>Sets up the engine stand-in for a new process. freshData clears the phone's data folder first.</summary>
	public static void Setup(bool freshData)
	{
		Engine.Reset();
		ResetGameStatics();
		if (freshData && Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
		Directory.CreateDirectory(DataFolder);
		Application.persistentDataPath = DataFolder;
		Screen.width = 720;
		Screen.height = 1280;
		Time.FixedFrameTime = 1f / 30f;
		Engine.ResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
		Engine.SceneBuilder = Scenes.Build;
		Engine.PrefabBuilder = Scenes.Prefab;
		Engine.Inspector = Scenes.Inspect;
		Engine.BeforeUpdate -= UICamera.ProcessInput;
		Engine.BeforeUpdate += UICamera.ProcessInput;
		if (Server == null)
		{
			Server = GameServer.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServerData"), ServerStateFile);
			ServerUrl = Server.Url;
		}
		Engine.Print("host", "server " + ServerUrl);
	}

	/// <summary>The game's static fields as a new process has them (a test may start the game more than once).</summary>
	private static void ResetGameStatics()
	{
		foreach (Type t in Scenes.GameType("CSceneInit").Assembly.GetTypes())
		{
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
	}

	/// <summary>Loads the first scene and runs the script (null: DefaultFrames frames). False when the run failed.
	/// A first line "start SCENE" starts that development scene instead of Init, as the editor plays an open scene.</summary>
	public static bool Run(IEnumerable<string> script)
	{
		string first = "Init";
		if (script != null)
		{
			List<string> lines = new List<string>(script);
			if (lines.Count > 0 && lines[0].StartsWith("start ")) { first = lines[0].Substring(6).Trim(); lines.RemoveAt(0); }
			script = lines;
		}
		Engine.Print("host", "start " + first);
		// CSceneBase loads the config after the common menu, which reads it first: give a development scene its config.
		if (first != "Init") Application.LoadLevelAdditive("GlobalConfig");
		Application.LoadLevel(first);
		bool ok = script == null ? Step(DefaultFrames) : RunScript(script);
		Engine.Print("host", (ok ? "done" : "failed") + " after " + Engine.FrameCount + " frames in scene " + Application.loadedLevelName);
		return ok;
	}

	/// <summary>Runs n frames; false when one throws.</summary>
	public static bool Step(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
		{
			int errors = Engine.Errors.Count;
			Engine.Frame();
			if (Engine.Errors.Count > errors) return Fail("frame " + Engine.FrameCount + " threw");
		}
		return true;
	}

	private static bool Fail(string why)
	{
		Engine.Print("host", "error: " + why);
		return false;
	}

	public static bool RunScript(IEnumerable<string> lines)
	{
		foreach (string raw in lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (Engine.QuitRequested) break;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Engine.Print("host", "> " + line);
			if (!Do(cmd, rest, args)) return false;
		}
		return true;
	}

	private static bool Do(string cmd, string rest, string[] args)
	{
		switch (cmd)
		{
			case "wait":
				// "wait 2s": real seconds pass (the phone's clock is the real one), then a frame.
				if (args.Length > 0 && args[0].EndsWith("s")) { System.Threading.Thread.Sleep((int)(1000 * float.Parse(args[0].TrimEnd('s'), CultureInfo.InvariantCulture))); return Step(1); }
				return Step(args.Length > 0 ? int.Parse(args[0]) : 1);
			case "until":
			{
				int max = args.Length > 1 ? int.Parse(args[1]) : DefaultFrames;
				for (int i = 0; i < max; i++)
				{
					if (Application.loadedLevelName == args[0] && !Application.isLoadingLevel) return true;
					if (!Step(1)) return false;
					if (Engine.QuitRequested) return Fail("quit before scene " + args[0]);
				}
				return Fail("scene " + args[0] + " not reached in " + max + " frames (now " + Application.loadedLevelName + ")");
			}
			case "tap":
			{
				float x = args.Length > 1 ? float.Parse(args[0], CultureInfo.InvariantCulture) : Screen.width / 2f;
				float y = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : Screen.height / 2f;
				Input.QueueTouch(x, y, TouchPhase.Began);
				Input.QueueTouch(x, y, TouchPhase.Ended);
				return Step(2);
			}
			case "swipe":
			{
				// A drag: the touch begins at x1 y1, moves evenly for the given frames (10) and ends at x2 y2.
				float[] p = Array.ConvertAll(args, a => float.Parse(a, CultureInfo.InvariantCulture));
				int frames = args.Length > 4 ? (int)p[4] : 10;
				Input.QueueTouch(p[0], p[1], TouchPhase.Began);
				for (int i = 1; i < frames; i++) Input.QueueTouch(p[0] + (p[2] - p[0]) * i / frames, p[1] + (p[3] - p[1]) * i / frames, TouchPhase.Moved);
				Input.QueueTouch(p[2], p[3], TouchPhase.Ended);
				return Step(frames + 1);
			}
			case "press":
			{
				GameObject target = GameObject.Find(rest);
				if (target == null) return Fail("no object " + rest + " to press");
				UICamera.Press(target);
				return Step(1);
			}
			case "page":
				// $SERVER/ stands for the server's base URL, which the page would write out.
				if (!WebViewObject.Page(rest.Replace("$SERVER/", ServerUrl))) return Fail("no web page is shown");
				return Step(1);
			case "link":
				if (!WebViewObject.Link(rest)) return Fail("no web page is shown");
				return Step(1);
			case "popup":
				if (!AndroidPlugins.Popup.Press(int.Parse(args[0]))) return Fail("no popup is open");
				return Step(1);
			case "key":
			{
				KeyCode key;
				if (!Enum.TryParse(args[0], true, out key)) return Fail("no key " + args[0]);
				Input.QueueKey(key);
				return Step(1);
			}
			case "type":
				if (!TouchScreenKeyboard.Type(rest)) return Fail("no keyboard is open");
				return Step(1);
			case "slide":
			{
				// A finger moves a slider (NGUI's UISlider) to VALUE (0..1), which calls its On Value Change.
				GameObject target = GameObject.Find(args[0]);
				if (target == null || target.GetComponent<UISlider>() == null) return Fail("no slider " + args[0]);
				target.GetComponent<UISlider>().Set(float.Parse(args[1], CultureInfo.InvariantCulture));
				return Step(1);
			}
			case "gui":
				// The debug GUI's button with that label is pressed on the next OnGUI.
				GUI.PressedButton = rest;
				if (!Step(1)) return false;
				if (GUI.PressedButton == null) return true;
				GUI.PressedButton = null;
				return Fail("no GUI button " + rest);
			case "clock":
			{
				// The server's clock jumps to MINUTES minutes from its next day change at 04:00 and runs on from there.
				DateTime change = DateTime.Today.AddHours(DateTime.Now.Hour < 4 ? 4 : 28);
				Server.ClockOffset = change.AddMinutes(double.Parse(args[0], CultureInfo.InvariantCulture)) - DateTime.Now;
				return true;
			}
			case "offline":
				// The phone loses (on) or gets back (off) its network.
				Application.internetReachability = args[0] == "on" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				return true;
			case "quit":
				Application.Quit();
				return true;
			case "device":
				// Which phone runs the game (its id, as SystemInfo and the Android id report it); first in a script.
				SystemInfo.deviceUniqueIdentifier = rest;
				return true;
			case "nobilling":
				// A phone without Google Play billing (the store's init reports billing not supported); first in a script.
				GoogleIAB.BillingSupported = false;
				return true;
			default:
				return Fail("unknown script command " + cmd);
		}
	}
}
