// Stand-in for Unity's player, the host's part: it starts the game server stand-in (unless
// GAME_SERVER_URL names a server), loads scene SceneInit and runs frames, and reads the player's
// touches and typing from stdin: click, type, toggle, tap, drag (screen points, or a UI object by a
// distance), key, wait, console, tree, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
	public static int Main(string[] args)
	{
		float limit = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.PositiveInfinity;
		GameServer.Server server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) {
			server = GameServer.Server.Start(0);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			Console.WriteLine("[Player] game server stand-in at " + server.Url);
		}
		Scenes.Register();
		EngineHost.LoadScene("SceneInit");
		Run(0.5f);
		string line;
		bool quit = false;
		while (!EngineHost.QuitRequested && Time.realtimeSinceStartup < limit && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") { quit = true; break; }
			try { Execute(line); }
			catch (Exception ex) { Console.WriteLine("[Player] " + ex.Message); }
		}
		// With stdin closed the game runs on until Application.Quit or the time limit.
		while (!quit && !EngineHost.QuitRequested && Time.realtimeSinceStartup < limit)
			Run(Math.Min(1f, limit - Time.realtimeSinceStartup));
		server?.Stop();
		return 0;
	}

	// Runs frames for the simulated time, giving replies that are on the way the real time they need.
	public static void Run(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end && !EngineHost.QuitRequested) {
			EngineHost.Frame();
			EngineHost.WaitForWeb();
		}
	}

	// Names or child indexes from a root object, like Canvas/2/1.
	public static GameObject Resolve(string path)
	{
		string[] parts = path.Split('/');
		// The newest root of that name is the one on top (message boxes stack).
		GameObject go = EngineHost.Roots.LastOrDefault(r => r.name == parts[0] && r.activeInHierarchy) ?? GameObject.Find(parts[0]);
		Transform t = go.transform;
		foreach (string p in parts.Skip(1))
			t = int.TryParse(p, out int i) ? t.GetChild(i) : t.Find(p) ?? throw new ArgumentException("no " + p + " under " + t.name);
		return t.gameObject;
	}

	public static void Execute(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("[Player] > " + line.Trim());
		switch (w[0]) {
			case "click": Click(Resolve(w[1])); break;
			case "type": {
				if (w.Length > 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float tx) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float ty)) {
					// type X Y TEXT: into the IMGUI text field at that screen point (GUI y runs down from the top).
					GUI.QueueText(new Vector2(tx, Screen.height - ty), string.Join(" ", w.Skip(3))); EngineHost.Frame();
					break;
				}
				InputField field = Resolve(w[1]).GetComponent<InputField>();
				field.text = string.Join(" ", w.Skip(2));
				field.onEndEdit.Invoke(field.text);
				break;
			}
			case "toggle": Resolve(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; break;
			case "tap": {
				Vector2 at = w.Length > 2 ? new Vector2(F(w[1]), F(w[2])) : (Vector2)Input.mousePosition;
				GUI.QueueClick(new Vector2(at.x, Screen.height - at.y)); // and a click for IMGUI buttons there
				for (int i = 0; i < 3; i++) { Input.SetMouse(at, true); EngineHost.Frame(); } // a finger rests about 50 ms, past a fixed step
				Input.SetMouse(at, false); EngineHost.Frame();
				break;
			}
			case "drag": {
				if (w.Length == 4) { Drag(Resolve(w[1]), new Vector2(F(w[2]), F(w[3]))); break; } // drag PATH DX DY
				Vector2 a = new Vector2(F(w[1]), F(w[2])), b = new Vector2(F(w[3]), F(w[4]));
				for (int i = 0; i <= 10; i++) { Input.SetMouse(Vector2.Lerp(a, b, i / 10f), true); EngineHost.Frame(); }
				Input.SetMouse(b, false); EngineHost.Frame();
				break;
			}
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); EngineHost.Frame(); break;
			case "wait": Run(F(w[1])); return;
			case "console":
				if (!Opencoding.CommandHandlerSystem.CommandHandlers.Execute(string.Join(" ", w.Skip(1))))
					Console.WriteLine("[Player] unknown command " + w[1]);
				break;
			case "tree": Console.Write(Tree(w.Length > 1 ? Resolve(w[1]).transform : null)); return;
			default: Console.WriteLine("[Player] unknown input " + w[0]); return;
		}
		Run(0.3f);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Click(GameObject go)
	{
		if (!go.activeInHierarchy) { Console.WriteLine("[Player] " + go.name + " is not active"); return; }
		Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
		if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
		foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>().Where(h => !(h is Button))) // a Button is pressed below, once
			h.OnPointerClick(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
		Button button = go.GetComponent<Button>();
		if (button != null && button.interactable) button.onClick.Invoke();
	}

	// Presses the UI object and drags it by delta over ten frames, as Unity's input module does: the begin-drag,
	// drag and end-drag events each go to the nearest object from it upwards that handles them, the press on it.
	public static void Drag(GameObject go, Vector2 delta)
	{
		Vector2 at = Input.mousePosition;
		var data = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, pointerPressRaycast = new RaycastResult { gameObject = go }, delta = delta / 10f };
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
		for (int i = 1; i <= 10; i++) {
			data.position = at + delta * (i / 10f);
			ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
			EngineHost.Frame();
		}
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
	}

	// The active objects under a root (all roots when none is given, then the IMGUI labels) with their texts.
	public static string Tree(Transform root)
	{
		var sb = new StringBuilder();
		void Walk(Transform t, string path, int depth)
		{
			if (!t.gameObject.activeSelf) return;
			string text = t.GetComponents<Text>().Select(x => x.text).Concat(t.GetComponents<InputField>().Select(x => x.text))
				.Concat(t.GetComponents<TMPro.TextMeshProUGUI>().Select(x => x.text)).Concat(t.GetComponents<TMPro.TextMeshPro>().Select(x => x.text))
				.FirstOrDefault(x => !string.IsNullOrEmpty(x));
			sb.Append(new string(' ', depth * 2)).Append(path).Append(text != null ? "  \"" + text + "\"" : "").Append('\n');
			for (int i = 0; i < t.childCount; i++) {
				Transform c = t.GetChild(i);
				Walk(c, path + "/" + (c.name.StartsWith("Child") ? i.ToString() : c.name), depth + 1);
			}
		}
		foreach (GameObject r in root != null ? new[] { root.gameObject } : EngineHost.Roots.ToArray())
			Walk(r.transform, r.name, 0);
		if (root == null) foreach (string label in GUI.Labels) sb.Append("GUI.Label  \"").Append(label).Append("\"\n"); // IMGUI labels of the last frame
		return sb.ToString();
	}
}
