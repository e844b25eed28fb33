// Stand-in for the Unity engine's player loop: simulated time, the lifecycle calls, coroutines,
// end-of-frame destruction and scene loading through builders that the host registers.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A simulated player loop. Each Frame advances time by 1/60 second times timeScale and runs
	/// the actions queued for the main thread. It then calls Start on newly live behaviours, then
	/// as many FixedUpdate steps as the elapsed time allows, then Update, LateUpdate and OnGUI,
	/// resuming coroutines in the fixed, update and end phases. Timed destructions come due at the
	/// end of the frame, and a scene requested through SceneManager loads after that, replacing
	/// every root not marked to survive with what its registered builder creates. RunSeconds and
	/// RunUntil drive frames and slow to real time while web requests are pending.
	/// </summary>
	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal bool m_stopped, m_done;
		object m_wait;
		int m_frame;
		float m_until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; }
		internal bool Finished { get { return m_done || m_stopped; } }

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			if (Finished) return;
			bool more;
			try { more = m_routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more) { m_done = true; m_owner.m_coroutines.Remove(this); return; }
			object y = m_routine.Current;
			m_frame = Time.frameCount;
			if (y is WaitForSeconds w) m_until = Time.time + w.m_Seconds;
			else if (y is IEnumerator e && !(y is CustomYieldInstruction)) y = m_owner.StartCoroutine(e);
			m_wait = y;
		}

		internal bool Ready(string phase)
		{
			switch (m_wait) {
				case null: return phase == "update" && Time.frameCount > m_frame;
				case WaitForSeconds _: return phase == "update" && Time.time >= m_until && Time.frameCount > m_frame;
				case WaitForFixedUpdate _: return phase == "fixed";
				case WaitForEndOfFrame _: return phase == "end";
				case Coroutine c: return phase == "update" && c.Finished;
				case CustomYieldInstruction cy: return phase == "update" && !cy.keepWaiting;
				default: return phase == "update" && Time.frameCount > m_frame;
			}
		}
	}

	public static class Time
	{
		internal static float s_time, s_unscaled, s_fixedTime;
		internal static bool s_inFixed;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Every frame lasts exactly FrameSeconds here, unlike Unity, where deltaTime is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : EngineHost.FrameSeconds * timeScale; } }
		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float unscaledTime { get { return s_unscaled; } }
		/// <summary>
		/// This is simulated unscaled time, unlike Unity, where realtimeSinceStartup follows the
		/// real clock even when frames are slow.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaled; } }
		public static int frameCount { get; internal set; }
	}

	public static class EngineHost
	{
		public const float FrameSeconds = 1f / 60f;
		static readonly Dictionary<string, Action<GameObject>> s_scenes = new Dictionary<string, Action<GameObject>>();
		static readonly List<(Object obj, float at)> s_destroy = new List<(Object, float)>();
		static readonly ConcurrentQueue<Action> s_mainThread = new ConcurrentQueue<Action>();
		static string s_pendingScene;
		internal static string s_activeScene = "";

		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get { return s_activeScene; } }

		public static void RegisterScene(string name, Action<GameObject> build) { s_scenes[name] = build; }
		// A prefab that is not shipped: build adds its scripts to the placeholder asset Resources.Load makes.
		static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>();
		public static void RegisterPrefab(string path, Action<GameObject> build) { s_prefabs[path] = build; }
		internal static void BuildPrefab(string path, GameObject asset) { if (s_prefabs.TryGetValue(path, out Action<GameObject> build)) build(asset); }
		public static void RunOnMainThread(Action action) { s_mainThread.Enqueue(action); }
		public static IEnumerable<GameObject> Roots { get { return GameObject.Roots(); } }

		// Everything goes: objects, time, input and the PlayerPrefs cache (for tests).
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_all.ToList()) go.m_destroyed = true;
			foreach (var c in GameObject.s_all.SelectMany(g => g.m_components)) c.m_destroyed = true;
			GameObject.s_all.Clear();
			s_destroy.Clear();
			while (s_mainThread.TryDequeue(out _)) { }
			s_pendingScene = null;
			s_activeScene = "";
			QuitRequested = false;
			Time.s_time = Time.s_unscaled = Time.s_fixedTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			PlayerPrefs.s_values = null;
		}

		internal static void RequestScene(string name) { s_pendingScene = name; }

		public static void LoadScene(string name)
		{
			if (!s_scenes.TryGetValue(name, out Action<GameObject> build))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			s_pendingScene = null;
			foreach (GameObject root in GameObject.Roots())
				if (!root.m_dontDestroy) DestroyNow(root);
			s_activeScene = name;
			Debug.Log("[Player] scene " + name);
			var sceneRoot = new GameObject(name, false) { isPlaceholder = true };
			build(sceneRoot);
			sceneRoot.Enter();
		}

		internal static void QueueDestroy(Object obj, float t) { s_destroy.Add((obj, Time.s_time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) {
				var all = new List<GameObject>();
				go.Walk(g => all.Add(g), false);
				if (go.activeInHierarchy) go.Walk(g => { foreach (var b in g.Behaviours().ToList()) b.Deactivated(); }, true);
				foreach (GameObject g in all)
					foreach (var b in g.Behaviours().ToList()) if (b.m_awoken) b.CallMethod("OnDestroy");
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (GameObject g in all) {
					g.m_destroyed = true;
					foreach (Component c in g.m_components) c.m_destroyed = true;
					GameObject.s_all.Remove(g);
				}
			}
			else if (obj is Component c && !(c is Transform)) {
				if (c is MonoBehaviour b) {
					if (c.gameObject.activeInHierarchy) b.Deactivated();
					if (b.m_awoken) b.CallMethod("OnDestroy");
				}
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else obj.m_destroyed = true;
		}

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_all.ToList())
				if (!go.m_destroyed && go.activeInHierarchy && go.m_entered)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour b && b.m_enabled && b.m_awoken && !b.m_destroyed) list.Add(b);
			return list;
		}

		static void Call(string method) { foreach (MonoBehaviour b in Live()) if (!b.m_destroyed && b.isActiveAndEnabled) b.CallMethod(method); }

		static void Resume(string phase)
		{
			foreach (GameObject go in GameObject.s_all.ToList()) {
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (MonoBehaviour b in go.Behaviours().ToList())
					foreach (Coroutine c in b.m_coroutines.ToList())
						if (!c.Finished && c.Ready(phase)) c.Step();
			}
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.s_time += FrameSeconds * Time.timeScale;
			Time.s_unscaled += FrameSeconds;
			Input.BeginFrame();
			while (s_mainThread.TryDequeue(out Action a)) {
				try { a(); } catch (Exception ex) { Debug.LogException(ex); }
			}
			foreach (MonoBehaviour b in Live())
				if (!b.m_started && !b.m_destroyed && b.isActiveAndEnabled) { b.m_started = true; b.CallMethod("Start"); }
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time) {
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixed = true;
				try { foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) b.CallMethod("FixedUpdate"); Resume("fixed"); }
				finally { Time.s_inFixed = false; }
			}
			foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) b.CallMethod("Update");
			Resume("update");
			foreach (MonoBehaviour b in Live()) if (b.m_started && b.isActiveAndEnabled) b.CallMethod("LateUpdate");
			// OnGUI runs once per frame here, unlike Unity, which calls it for each GUI event,
			// including at least a layout pass and a repaint pass.
			Call("OnGUI");
			Resume("end");
			foreach (var d in s_destroy.Where(d => d.at <= Time.s_time).ToList()) {
				s_destroy.Remove(d);
				DestroyNow(d.obj);
			}
			if (s_pendingScene != null) LoadScene(s_pendingScene);
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.s_unscaled + seconds;
			while (Time.s_unscaled < end && !QuitRequested) { Frame(); WaitForWeb(); }
		}
		// Runs frames until the condition holds (true) or the simulated time runs out (false).
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.s_unscaled + maxSeconds;
			while (!condition()) {
				if (Time.s_unscaled >= end || QuitRequested) return false;
				Frame();
				WaitForWeb();
			}
			return true;
		}

		// Replies from the network arrive on other threads in real time: while one is on its way,
		// simulated time runs no faster than real time.
		public static void WaitForWeb() { if (Web.Pending > 0) System.Threading.Thread.Sleep((int)(FrameSeconds * 1000)); }

		// The host pausing or resuming the application (OnApplicationPause, as DESIGN.md lists it).
		public static void Pause(bool paused) { foreach (MonoBehaviour b in Live()) b.CallMethod("OnApplicationPause", paused); }
	}

	// Counts the web requests in flight, so that the host can wait for replies in real time.
	public static class Web
	{
		static int s_pending;
		public static int Pending { get { return s_pending; } }
		public static void Begin() { System.Threading.Interlocked.Increment(ref s_pending); }
		public static void End() { System.Threading.Interlocked.Decrement(ref s_pending); }

		// Every http(s) request goes to GAME_SERVER_URL when it is set, path and query kept.
		public static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server) || !(url.StartsWith("http://") || url.StartsWith("https://"))) return url;
			var u = new Uri(url);
			var b = new Uri(server);
			return b.GetLeftPart(UriPartial.Authority) + b.AbsolutePath.TrimEnd('/') + u.PathAndQuery;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
	}
}
