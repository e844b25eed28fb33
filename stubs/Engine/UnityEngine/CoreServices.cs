// Stand-in for the Unity engine's services: Debug to stdout, Input driven by the host, Screen,
// SystemInfo, Application (a desktop player), PlayerPrefs and persistentDataPath under
// UNITY_DATA_PATH, Resources from src/Resources (copied to the output) with placeholders for
// missing prefabs and blank art, and the SerializeField attribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object s_lock = new object();
		static void Write(string prefix, object message)
		{
			lock (s_lock) Console.Out.WriteLine(prefix + (message ?? "Null"));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		/// <summary>
		/// The context object is ignored in this stub, whereas Unity uses it to link the log entry
		/// to that object.
		/// </summary>
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
	}

	public enum KeyCode
	{
		Escape = 27, F9 = 290, Mouse0 = 323
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	// The player's input as the host gives it: the mouse (also the first touch on a touch screen is
	// not simulated: the desktop player has no touches) and keys.
	public static class Input
	{
		static Vector2 s_pos, s_nextPos;
		static bool s_down, s_nextDown, s_pressed, s_released;
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_nextKeys = new HashSet<KeyCode>();

		internal static void Reset()
		{
			s_pos = s_nextPos = Vector2.zero;
			s_down = s_nextDown = s_pressed = s_released = false;
			s_keys.Clear(); s_keysDown.Clear(); s_nextKeys.Clear();
		}

		// The host sets the state that the next frame sees.
		public static void SetMouse(Vector2 position, bool down) { s_nextPos = position; s_nextDown = down; }
		public static void PressKey(KeyCode key) { s_nextKeys.Add(key); }

		internal static void BeginFrame()
		{
			s_pos = s_nextPos;
			s_pressed = s_nextDown && !s_down;
			s_released = !s_nextDown && s_down;
			s_down = s_nextDown;
			s_keysDown.Clear();
			s_keysDown.UnionWith(s_nextKeys.Except(s_keys));
			s_keys.Clear();
			s_keys.UnionWith(s_nextKeys);
			s_nextKeys.Clear();
		}

		public static Vector3 mousePosition { get { return new Vector3(s_pos.x, s_pos.y, 0); } }
		/// <summary>
		/// Only button 0 is tracked in this stub, so buttons 1 and 2 always read as up, unlike
		/// Unity, which reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_released; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key) || (key == KeyCode.Mouse0 && s_down); }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key) || (key == KeyCode.Mouse0 && s_pressed); }
		/// <summary>
		/// A name that is not a KeyCode gives false in this stub, while Unity throws an
		/// ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		/// <summary>
		/// No touches ever exist in this stub, so touchCount is fixed at 0 and GetTouch throws for
		/// every index.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, Landscape = LandscapeLeft }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		static ScreenOrientation s_orientation = ScreenOrientation.Portrait;
		/// <summary>
		/// The screen is fixed at 720 by 1280, with its sides swapped in landscape, whereas Unity
		/// reports the real window or display size.
		/// </summary>
		static int s_short = 720, s_long = 1280;
		static bool Landscape { get { return s_orientation == ScreenOrientation.LandscapeLeft || s_orientation == ScreenOrientation.LandscapeRight; } }
		public static int width { get { return Landscape ? s_long : s_short; } }
		public static int height { get { return Landscape ? s_short : s_long; } }
		public static ScreenOrientation orientation { get { return s_orientation; } set { s_orientation = value; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get {
				string file = Path.Combine(Application.persistentDataPath, "device-id");
				// The identifier is a random GUID stored in a file under persistentDataPath, so
				// deleting that folder changes it; Unity derives it from the device.
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "Desktop Player"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		static string s_data;
		internal static string DataRoot {
			get {
				if (s_data != null && Environment.GetEnvironmentVariable("UNITY_DATA_PATH") == s_dataEnv) return s_data;
				s_dataEnv = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				s_data = string.IsNullOrEmpty(s_dataEnv)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-game")
					: s_dataEnv;
				Directory.CreateDirectory(s_data);
				return s_data;
			}
		}
		static string s_dataEnv;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get { return DataRoot; } }
		/// <summary>
		/// dataPath is a Data folder inside persistentDataPath, created on each read, whereas
		/// Unity's points to the player's own data folder.
		/// </summary>
		public static string dataPath { get { string p = Path.Combine(DataRoot, "Data"); Directory.CreateDirectory(p); return p; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { Debug.Log("[Player] Application.Quit"); EngineHost.QuitRequested = true; }
		/// <summary>
		/// The URL is only logged in this stub; Unity opens it in the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[Player] OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values {
			get {
				if (s_values == null) {
					s_values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return s_values;
			}
		}
		/// <summary>
		/// Every Set writes the whole file at once in this stub, while Unity keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
	}

	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
		public override string ToString() { return m_text; }
	}

	public static class Resources
	{
		static string Find(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string full = Path.Combine(dir, path);
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder)) return null;
			return Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Find(path);
			if (file != null) {
				if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
				if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Sprite)) {
					var tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(file));
					if (systemTypeInstance == typeof(Texture2D)) return tex;
					return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				}
			}
			// Missing art and sound are blank; a missing prefab is a placeholder object.
			if (systemTypeInstance == typeof(Sprite)) return Sprite.CreateBlank();
			if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)) return Sprite.CreateBlank().texture;
			if (systemTypeInstance == typeof(AudioClip)) return AudioClip.CreateSilent();
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) {
				GameObject go = GameObject.Placeholder(Path.GetFileName(path), null);
				go.m_isAsset = true;
				EngineHost.BuildPrefab(path, go);
				return go;
			}
			// Only types not handled above give null for a missing path here, whereas Unity's
			// Resources.Load returns null for every missing asset.
			return null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.Find(type, true); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
