// Stand-in for Unity: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, WWW and
// the touch-screen keyboard. Host drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27 }

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool pendingDown, pendingUp, pendingRightDown;
		internal static string pendingString = "";
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; private set; } = "";

		/// <summary>
		/// Only button 0 is ever held here, so GetMouseButton(1), GetMouseButton(2) and every up
		/// state except button 0's stay false, unlike Unity, which tracks all three buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// A name that matches no KeyCode just gives false here, where Unity throws an
		/// ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKeyDown(string name) { return keys.Any(k => k.ToString().Equals(name, StringComparison.OrdinalIgnoreCase)); }

		internal static void BeginFrame()
		{
			down[0] = pendingDown; up[0] = pendingUp; down[1] = pendingRightDown; pendingRightDown = false;
			if (pendingDown) held[0] = true;
			if (pendingUp) held[0] = false;
			pendingDown = pendingUp = false;
			inputString = pendingString; pendingString = "";
			keys.Clear(); keys.UnionWith(pendingKeys); pendingKeys.Clear();
		}

		internal static void EndFrame() { down[0] = up[0] = down[1] = false; inputString = ""; keys.Clear(); }

		internal static void Reset()
		{
			EndFrame(); held[0] = pendingDown = pendingUp = false; pendingString = ""; pendingKeys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1024 by 768 pixels here, while in Unity its size follows the
		/// window or device.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout { get; set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string name;
		internal int index;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool runInBackground { get; set; }
		public static string dataPath { get { return Host.ResourcesPath; } }

		public static void LoadLevel(int index) { Host.RequestLoad(index < Host.Levels.Count ? Host.Levels[index] : "", index, false); }
		public static void LoadLevel(string name) { Host.RequestLoad(name, Host.Levels.IndexOf(name), false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name, Host.Levels.IndexOf(name), true); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + ": " + message;
			Host.Log.Add(line);
			if (Host.Echo) Console.WriteLine(line);
		}

		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception e) { Write("Error", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	// Keys and values in memory, written to a plain file (Host.PrefsPath) on Save.
	public static class PlayerPrefs
	{
		internal static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "PlayerPrefs.txt");
		internal static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[0]), v = Unescape(p[2]);
						values[key] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		// Like Unity, a null string is kept as an empty one.
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ Escape(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Text data comes from the files under Host.ResourcesPath; missing art is a blank placeholder.
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".csv", ".bytes" };

		/// <summary>
		/// Where Unity gives null for a path with no asset, these loads give a placeholder, and
		/// null only when the requested type is one Placeholder cannot make.
		/// </summary>
		public static Object Load(string path) { return Find(path) ?? Placeholder(path, null); }

		public static T Load<T>(string path) where T : Object { return Find(path) as T ?? Placeholder(path, typeof(T)) as T; }

		internal static Object Load(string path, Type type) { var o = Find(path); return type.IsInstanceOfType(o) ? o : Placeholder(path, type); }

		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Host.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
				.Select(f => Find(Path.Combine(path, Path.GetFileNameWithoutExtension(f))) ?? Placeholder(path + "/" + Path.GetFileNameWithoutExtension(f), null))
				.ToArray();
		}

		static Object Find(string path)
		{
			string full = Path.Combine(Host.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()) || f.EndsWith(".prefab"));
			if (file != null && file.EndsWith(".prefab")) return Prefab.Read(File.ReadAllText(file));
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		// Art that isn't there: the asked type, or one guessed from the folder.
		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path), p = path.ToLowerInvariant();
			if (type == typeof(AudioClip) || (type == null && p.StartsWith("sound"))) return new AudioClip { name = name };
			if (type == typeof(Font) || (type == null && p.StartsWith("font"))) return new Font { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			if (type == null || type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100) { name = name };
			return null;
		}
	}

	// A real HTTP GET.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		long received, total = -1;

		public WWW(string url) { this.url = url; task = Task.Run(() => Get(url)); }

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1 : total > 0 ? (float)received / total : 0; } }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		async Task Get(string address)
		{
			try
			{
				using (var response = await client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
					total = response.Content.Headers.ContentLength ?? -1;
					var data = new MemoryStream();
					using (var stream = await response.Content.ReadAsStreamAsync())
					{
						var buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) { data.Write(buffer, 0, n); received += n; }
					}
					bytes = data.ToArray();
				}
			}
			catch (Exception e) { error = e.Message; }
		}
	}

	public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4 }

	// The on-screen keyboard; Host.Type writes into the open one.
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		public static bool hideInput { get; set; }
		public string text { get; set; } = "";
		public bool active { get; set; } = true;
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			// Open ignores every argument except the text and shows nothing; it only replaces
			// current, which Host.Type writes into, while Unity opens a keyboard of the requested
			// type.
			return current = new TouchScreenKeyboard { text = text ?? "" };
		}
	}
}
