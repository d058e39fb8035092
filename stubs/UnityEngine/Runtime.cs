// A stand-in for the Unity engine: clocks, input, the page (Application), downloads, coroutines' yields, logs and prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, P = 112, X = 120, RightArrow = 275, LeftArrow = 276 }

	public sealed class Time
	{
		public static float deltaTime { get; private set; }
		internal static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// This is fixed at 0.02 with no setter here, while Unity lets fixedDeltaTime be changed.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		internal static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			// Here real time moves by the same simulated step, while Unity reads
			// realtimeSinceStartup from the wall clock.
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0f; frameCount = 0; }
	}

	public class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool mouseHeld, mousePressed, mouseReleased, mouseNow, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// This is always zero here, while Unity reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>
		/// Axes come only from the axes table, or for Horizontal straight from the arrow and A/D
		/// keys, giving -1, 0 or 1. Unity instead smooths configured axes.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName, out v) && v != 0f)
				return v;
			if (axisName == "Horizontal")
				return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			return 0f;
		}

		/// <summary>
		/// Only button 0 is tracked here, while Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseNow;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

		internal static void SetKey(KeyCode key, bool value)
		{
			if (value && held.Add(key))
				pressed.Add(key);
			else if (!value)
				held.Remove(key);
		}

		internal static void SetMouse(Vector3 position, bool button0)
		{
			mousePosition = position;
			if (button0 && !mouseHeld)
				mousePressed = true;
			else if (!button0 && mouseHeld)
				mouseReleased = true;
			mouseHeld = button0;
		}

		// A press and release between two frames still reads as down and held in the next frame.
		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(pressed);
			now = new HashSet<KeyCode>(held.Union(pressed));
			pressed.Clear();
			mouseDown = mousePressed;
			mouseUp = mouseReleased;
			mouseNow = mouseHeld || mousePressed;
			mousePressed = mouseReleased = false;
		}

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear();
			axes.Clear();
			now.Clear();
			down.Clear();
			mouseHeld = mousePressed = mouseReleased = mouseNow = mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
		}
	}

	public sealed class Application
	{
		public static string srcValue => EngineHost.SrcValue;
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		public static bool CanStreamedLevelBeLoaded(string levelName) => EngineHost.HasScene(levelName);

		public static AsyncOperation LoadLevelAsync(string levelName) => EngineHost.LoadLater(levelName);

		// The web page is not rebuilt: its calls are printed.
		public static void ExternalCall(string functionName, params object[] args) =>
			EngineHost.Out.WriteLine("[page] " + functionName + "(" + string.Join(", ", args.Select(Arg)) + ")");

		public static void ExternalEval(string script) => EngineHost.Out.WriteLine("[page] " + script);

		static string Arg(object a) =>
			a == null ? "null" : a is string s ? "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture);
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal object wait;
		internal int kind;
		internal long stamp;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	// No server is reached: a request is printed and completes after a frame, empty.
	public sealed class WWW
	{
		readonly int frame;

		public WWW(string url) : this(url, null) { }

		/// <summary>
		/// postData is ignored here, and only the URL is printed.
		/// </summary>
		public WWW(string url, byte[] postData)
		{
			frame = Time.frameCount;
			EngineHost.Out.WriteLine("[www] " + url);
		}

		public bool isDone => Time.frameCount > frame;
		public string text => "";

		public static string UnEscapeURL(string s) => System.Net.WebUtility.UrlDecode(s);
	}

	public sealed class Resources
	{
		/// <summary>
		/// This unloads nothing and is done at once here, while Unity's operation completes on a
		/// later frame.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}

	// Logs go to standard error only when ENGINE_LOG is set, so that the host's output stays readable.
	public sealed class Debug
	{
		static readonly bool on = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ENGINE_LOG"));

		public static void Log(object message) { if (on) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (on) Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) { if (on) Console.Error.WriteLine("[error] " + message); }
	}

	// Kept in the file at EngineHost.PrefsPath as key=value lines, read at first use and written by Save.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string loadedFrom;

		static Dictionary<string, string> Data
		{
			get
			{
				if (data != null && loadedFrom == EngineHost.PrefsPath)
					return data;
				data = new Dictionary<string, string>();
				loadedFrom = EngineHost.PrefsPath;
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						int i = line.IndexOf('=');
						if (i > 0)
							data[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int r;
			return Data.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static void SetInt(string key, int value) => Data[key] = value.ToString(CultureInfo.InvariantCulture);

		public static void DeleteAll() => Data.Clear();

		public static void Save()
		{
			if (data == null)
				return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(loadedFrom, data.Select(p => p.Key + "=" + p.Value));
		}

		internal static void Forget() { data = null; loadedFrom = null; }
	}
}
