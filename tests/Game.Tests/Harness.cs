// Runs the game in tests as the Player does: the server stand-in on a free loopback port, a temp
// data folder, the Player's scene table, frames and input through the Player's own calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static GameServer.Server s_server;
	static readonly Dictionary<FieldInfo, object> s_statics = new Dictionary<FieldInfo, object>();
	static readonly HttpClient s_http = new HttpClient();
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	public static string ServerUrl { get { return s_server.Url; } }

	// A fresh game on the shared server: clean engine, data folder and static state; then the scene.
	public static void Start(string scene = "SceneInit", GameServer.Server server = null)
	{
		if (s_server == null) {
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
			s_server = UseServer(GameServer.Server.Start(0));
			Scenes.Register();
			foreach (Type t in typeof(SceneInit).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral) s_statics[f] = f.GetValue(null);
		}
		UseServer(server ?? s_server);
		Facebook.Unity.FB.LogOut();
		EngineHost.Reset();
		UnityEngine.Random.InitState(1);
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		Directory.CreateDirectory(DataPath);
		ResetStatics();
		ST<UserSaveGameData>.Reset(null);
		ST<UserProgressData>.Reset(null);
		ST<GameIDData>.Reset(null);
		EngineHost.LoadScene(scene);
	}

	// The game's statics as a new process has them: first values back, and the collections they held
	// (empty when captured; PrefabLoader's cache would keep prefabs that EngineHost.Reset destroyed) emptied.
	static void ResetStatics()
	{
		foreach (var s in s_statics) {
			s.Key.SetValue(null, s.Value);
			if (s.Value is System.Collections.IDictionary d) d.Clear();
			else if (s.Value is System.Collections.IList l && !l.IsFixedSize) l.Clear();
		}
	}

	// Keeps the engine state (saved files, statics) and starts again at a scene: a restart.
	public static void Restart(string scene = "SceneInit")
	{
		EngineHost.Reset();
		ResetStatics();
		ST<UserSaveGameData>.Reset(null);
		ST<UserProgressData>.Reset(null);
		ST<GameIDData>.Reset(null);
		EngineHost.LoadScene(scene);
	}

	// Another server stand-in whose catalogue is the shipped one changed by the given edit.
	public static GameServer.Server ServerWith(Action<JObject> edit)
	{
		string shipped = Path.Combine(AppContext.BaseDirectory, "catalogue.json"), file = Path.GetTempFileName();
		JObject cat = JObject.Parse(File.ReadAllText(shipped));
		edit(cat);
		File.WriteAllText(file, cat.ToString());
		Environment.SetEnvironmentVariable("GAME_SERVER_CATALOGUE", file);
		try { return GameServer.Server.Start(0); }
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_CATALOGUE", null); }
	}

	public static GameServer.Server UseServer(GameServer.Server server)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		return server;
	}

	public static bool Until(Func<bool> condition, float seconds = 30f) { return EngineHost.RunUntil(condition, seconds); }
	public static bool Scene(string name, float seconds = 30f) { return Until(() => EngineHost.ActiveScene == name, seconds); }
	public static void Input(string line) { Player.Execute(line); }
	public static GameObject Find(string path) { return Player.Resolve(path); }

	// The texts of the message boxes on screen (ShowMessageBox: the panel's child 1).
	public static List<string> Messages()
	{
		return EngineHost.Roots.Where(r => r.activeInHierarchy && r.GetComponents<ShowMessageBox>().Length > 0 && r.transform.childCount > 1)
			.Select(r => r.transform.GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>().text).ToList();
	}

	// A request to the server stand-in (the shared one unless another is given) as the game makes it:
	// form field data holding JSON.
	public static JObject Post(string cmd, object data, GameServer.Server server = null)
	{
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["data"] = JObject.FromObject(data).ToString() });
		string text = s_http.PostAsync((server?.Url ?? ServerUrl) + "services_v1/?cmd=" + cmd, form).Result.Content.ReadAsStringAsync().Result;
		return JObject.Parse(text);
	}

	// The user the server keeps for a token.
	public static JToken ServerUser(string token) { return Post("ValidateToken2", new { token })["data"]["user"]; }

	// A player registered with email and logged in on the server: its token.
	public static string NewPlayer(string name, string email = null, GameServer.Server server = null)
	{
		email = email ?? Guid.NewGuid().ToString("N") + "@player.test";
		Post("Registerg", new { username = name, email, password = "secret1", token = "xx" }, server);
		return (string)Post("LoginWithEmail2", new { email, password = "secret1" }, server)["data"]["token"];
	}

	// A new player whose saved token the game (started at the scene) takes into SceneMenu: its token.
	public static string LogInToMenu(string name, string scene = "SceneTitle", float seconds = 30f)
	{
		Start(scene);
		UserSaveGameData.Config.Token = NewPlayer(name);
		Xunit.Assert.True(Scene("SceneMenu", seconds));
		Until(() => false, 1f);
		return UserSaveGameData.Config.Token;
	}

	// From the menu's play button through the roulette to a table waiting for the player.
	public static M3Table PlayStage()
	{
		Input("click Canvas/1/0");
		Xunit.Assert.True(Scene("SceneStoryStart"));
		for (int i = 0; i < 10 && !Scene("ScenePlay", 1f); i++) Input("tap");
		Xunit.Assert.Equal("ScenePlay", EngineHost.ActiveScene);
		Xunit.Assert.True(Until(() => EngineHost.Roots.Any(r => r.name == "CanvasTutorial(Clone)" && r.activeInHierarchy), 5f));
		Input("click CanvasTutorial(Clone)");
		var t = (M3Table)typeof(ScenePlayMatch3).GetField("m_pTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find("ScenePlay").GetComponent<ScenePlayMatch3>());
		Xunit.Assert.True(Until(() => Still(t), 10f));
		Until(() => false, 0.1f);
		return t;
	}

	// Waiting for the player with nothing left to happen: no broken stone or chest still to vanish
	// (it frees its cell 2 s after the match, and the refill can score again) and no open cell empty.
	public static bool Still(M3Table t) => t.IsWaitforUserMove() && Enumerable.Range(0, t.Width * t.Height).All(i => {
		int x = i % t.Width, y = i / t.Width; M3Obs o = t.GetObs(x, y);
		return o != null ? o.m_nAttack < 3 : t.GetBoard(x, y) != 0 || t.GetItem(x, y) != null; });

	// Presses button 2 (left) or 3 (right) of the message box once it shows.
	public static void Answer(int button)
	{
		Xunit.Assert.True(Until(ShowMessageBox.HaveShowMessage, 5f));
		Until(() => false, 0.1f);
		Input("click ShowMessageBox/1/" + button);
	}

	// A new player's game, played from the menu and ended by the game as its time runs out with the
	// score on the table and no pieces counted (no bonus moves, no goal met; no more time asked for);
	// then SceneRanking. Returns the player's token.
	public static string PlayGame(string name, int score)
	{
		string token = LogInToMenu(name);
		M3Table t = PlayStage();
		for (int i = 0; i < t.m_arListCountType.Count; i++) t.m_arListCountType[i] = 0;
		t.m_nScore = score;
		t.m_fCountingPlay = t.m_nMaxTimePlay - 0.5f;
		Answer(2);
		for (int i = 0; i < 60 && !Scene("SceneRanking", 1f); i++) Input("tap");
		Xunit.Assert.Equal("SceneRanking", EngineHost.ActiveScene);
		return token;
	}
}
