// Menu and profile (JOBS 8-12): the menu buttons, the profile panel, the profile picture, the console
// commands, scene fades, button ticks and scene music; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A registered player whose saved token the title takes to the menu; returns the token. A guest
	// boots and plays as guest through the title's guest button and name bar.
	static string Login(string guest = null)
	{
		// Without a guest name, Harness.LogInToMenu registers a player on the server and saves its
		// token before the title moves on.
		if (guest == null) return Harness.LogInToMenu("Mia");
		Harness.Start("SceneInit");
		Assert.True(Harness.Scene("SceneTitle"));
		// Until with a condition that is never true just runs two seconds of frames and returns
		// false, giving the title time before the clicks.
		Harness.Until(() => false, 2f);
		// The guest path: the guest button, the left button of the message box that follows, the
		// name typed into the name bar, then its confirm button.
		foreach (string line in new[] { "click Canvas/8", "click ShowMessageBox/1/2", "type Canvas/9/0/3 " + guest, "click Canvas/9/1" }) Harness.Input(line);
		Assert.True(Harness.Scene("SceneMenu"));
		Harness.Until(() => false, 1f);
		// For a guest this is whatever token the title saved on its way to the menu.
		return UserSaveGameData.Config.Token;
	}

	static JToken ServerUser(string token) => Harness.ServerUser(token);
	static string Text(string path) => Harness.Find(path).GetComponent<UnityEngine.UI.Text>().text;
	static GameObject Root(string name) => EngineHost.Roots.LastOrDefault(r => r.name == name);

	[Fact]
	public void MenuSendsThePushIdPlayStartsTheNextStageAndTheOtherButtonsOpenTheirScenes()
	{
		// Console output is captured while logging in from SceneInit with a push registration id
		// in the environment, so the logged pushset request can be read back.
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		Environment.SetEnvironmentVariable("PUSH_REGISTRATION_ID", "push-mia");
		Console.SetOut(log);
		string token;
		// The finally block puts stdout back and clears the variable even when the login fails.
		try { token = Harness.LogInToMenu("Mia", "SceneInit"); }
		finally { Console.SetOut(stdout); Environment.SetEnvironmentVariable("PUSH_REGISTRATION_ID", null); }
		// Takes the first logged line containing pushset{ and parses the JSON from its first brace
		// onward.
		string reply = log.ToString().Split('\n').First(l => l.Contains("pushset{"));
		JToken push = JObject.Parse(reply.Substring(reply.IndexOf('{')))["data"]["push"];
		Assert.Equal(("push-mia", SystemInfo.deviceUniqueIdentifier), ((string)push["pushtoken"], (string)push["deviceid"]));
		Harness.Input("click Canvas/1/0");
		Assert.True(Harness.Scene("SceneStoryStart"));
		// Play opens stage 1 with a stage config of 8 table rows and a non-empty game id.
		Assert.Equal(1, ScenePlayMatch3.m_stage.stage_no);
		Assert.Equal(8, ScenePlayMatch3.jsstageconfig.GetField("table").list.Count);
		Assert.False(string.IsNullOrEmpty(ScenePlayMatch3.m_pGame.gameID));
		// The server records the heart spent by this start: its energy reads 4.
		Assert.Equal(4, (int)ServerUser(token)["energy"]);
		foreach (var (button, scene) in new[] { ("1/1", "SceneRanking"), ("1/2", "SceneRewards"), ("1/3", "SceneShopping"), ("1/4", "SceneShopItem") }) {
			// Each button is tried from a menu freshly loaded by the console command, with one
			// second of frames before the click.
			Harness.Input("console LoadScene SceneMenu");
			Harness.Until(() => false, 1f);
			Harness.Input("click Canvas/" + button);
			Assert.True(Harness.Scene(scene, 5f), scene);
		}
	}

	[Fact]
	public void InviteFacebookAndLineSharesAddTheShareReward()
	{
		string token = Login();
		int before = (int)ServerUser(token)["diamond"];
		Assert.Equal(before.ToString(), Text("CanvasProfile/0/5/0"));
		Harness.Input("click setting2_bot");
		Harness.Input("click CanvasProfile/1/1/6"); // nobody signed in to Facebook: the share is cancelled, nothing paid
		Harness.Until(() => false, 2f);
		Assert.Equal(before, (int)ServerUser(token)["diamond"]);
		// With a Facebook user id in the environment the same button shares and is paid; the
		// variable is cleared straight after the click.
		Environment.SetEnvironmentVariable("FB_USER_ID", "fb-mia");
		try { Harness.Input("click CanvasProfile/1/1/6"); }
		finally { Environment.SetEnvironmentVariable("FB_USER_ID", null); }
		// Waits on the client's own copy of the user, then takes the paid amount from the server.
		Assert.True(Harness.Until(() => (int)User.Obj(null).diamond > before, 5f));
		int reward = (int)ServerUser(token)["diamond"] - before;
		Assert.True(reward > 0);
		Harness.Input("click line");
		// The line share pays the same reward again, so the profile text and the server must both
		// reach before plus twice the reward; for example 10 before and a reward of 5 gives 20.
		Assert.True(Harness.Until(() => Text("CanvasProfile/0/5/0") == (before + 2 * reward).ToString(), 5f));
		Assert.Equal(before + 2 * reward, (int)ServerUser(token)["diamond"]);
	}

	[Fact]
	public void PictureFromTheFileBrowserIsScaledUploadedAndBecomesFbimg()
	{
		string token = Login();
		// Two folders go under the data path: photos holds a 200x100 PNG, and gone is listed and
		// then removed before it is opened.
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "photos"));
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "gone"));
		var tex = new Texture2D(200, 100);
		File.WriteAllBytes(Path.Combine(Application.dataPath, "photos", "me.png"), tex.EncodeToPNG());
		Harness.Input("click setting2_bot");
		// Opens the profile picture option, then the file browser, then the photos folder.
		Harness.Input("click CanvasProfile/1/1/2");
		Harness.Input("click getpicturecontoller/2/1");
		Harness.Input("click getpicturecontoller/0/0/0/photos");
		// Going up frees the pictures loaded for the folder; a folder removed since it was listed lists its parent.
		var row = Harness.Find("getpicturecontoller/0/0/0/me.png").GetComponent<UnityEngine.UI.Image>();
		// The row's thumbnail loads later; the wait ends when its texture has the PNG's width of
		// 200.
		Assert.True(Harness.Until(() => row.sprite.texture.width == 200, 5f));
		Sprite shown = row.sprite;
		Texture2D shownTex = shown.texture;
		Harness.Input("click getpicturecontoller/0/1");
		// A destroyed Unity object converts to false, so this checks that both the sprite and its
		// texture were destroyed.
		Assert.True(!shown && !shownTex);
		Directory.Delete(Path.Combine(Application.dataPath, "gone"));
		Harness.Input("click getpicturecontoller/0/0/0/gone");
		// Opening the removed folder lists its parent instead, which again contains photos.
		Assert.True(Harness.Until(() => Harness.Find("getpicturecontoller/0/0/0").transform.Cast<Transform>().Any(t => t.name == "photos"), 2f));
		Harness.Input("click getpicturecontoller/0/0/0/photos");
		Harness.Input("click getpicturecontoller/0/0/0/me.png");
		// Picking the file uploads it; the client's fbimg becomes an uploads URL equal to what the
		// server stores.
		Assert.True(Harness.Until(() => User.sUser.fbimg.Contains("/uploads/"), 10f));
		string fbimg = (string)ServerUser(token)["fbimg"];
		Assert.Equal(User.sUser.fbimg, fbimg);
		var png = new Texture2D(1, 1);
		png.LoadImage(new HttpClient().GetByteArrayAsync(fbimg).Result);
		// The uploaded image is 80x40, the 200x100 source scaled with its 2:1 ratio kept.
		Assert.Equal((80, 40), (png.width, png.height));
		// The file browser's root is gone once a picture is chosen.
		Assert.Null(Root("getpicturecontoller"));
	}

	[Fact]
	public void ConsoleCommandsRunOnTheActiveScenesHandlers()
	{
		Login();
		// Each console command goes through Player.Execute to the active scene's handler, and the
		// setting is read straight back.
		Harness.Input("console Sound false");
		Assert.False(UserSaveGameData.Config.SoundOpen);
		Assert.True(SoundManage.IsMute);
		Harness.Input("console MusicLevel 0.5");
		Assert.Equal(0.5f, MusicManage.MusicLevel);
		Harness.Input("console Music false");
		// Switches to whichever language is not current so the change can be seen; the music label
		// is then checked to read Off after Music false.
		string other = I2.Loc.LocalizationManager.CurrentLanguage == "English" ? "Thai" : "English";
		Harness.Input("console Language " + other);
		Assert.Equal(other, I2.Loc.LocalizationManager.CurrentLanguage);
		Assert.Equal("Off", Text("CanvasProfile/1/1/4/1"));
		Harness.Input("console FPS true");
		// The dump from Player.Tree must contain a GUI.Label with the current scene's m_FPS.
		Assert.Contains("GUI.Label  \"" + SceneManage.curScene().m_FPS + "\"", Player.Tree(null));
		SceneManage before = SceneManage.curScene();
		// restart reloads the scene: a new SceneManage instance appears while the scene is still
		// SceneMenu.
		Harness.Input("console LoadScene restart");
		Assert.True(Harness.Until(() => SceneManage.curScene() != before && SceneManage.curScene() != null, 2f));
		Assert.Equal("SceneMenu", EngineHost.ActiveScene);
		// With AutoPlay on, the menu goes to SceneMap without input; the static flag is set back
		// to false at the end.
		Harness.Input("console AutoPlay true");
		Assert.True(M3Table.sAutoPlay);
		Assert.True(Harness.Scene("SceneMap", 10f));
		M3Table.sAutoPlay = false;
	}

	[Fact]
	public void LogoutClearsTheSavedTokenAndReturnsToTitle()
	{
		Login();
		Harness.Input("click setting2_bot");
		Harness.Input("click CanvasProfile/1/1/7");
		// The logout confirmation box shows the text wanttologout.
		Assert.Contains("wanttologout", Harness.Messages());
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Harness.Scene("SceneTitle"));
		Assert.Null(UserSaveGameData.Config.Token);
		// Restart keeps the data folder, so an empty token here means the cleared token was saved,
		// and the title stays put for 8 seconds.
		Harness.Restart("SceneTitle");
		Assert.True(string.IsNullOrEmpty(UserSaveGameData.Config.Token));
		Assert.False(Harness.Scene("SceneMenu", 8f));
	}

	[Fact]
	public void GuestLogoutAsksToRegisterAndOpensTheRegisterForm()
	{
		// A guest's logout asks to register instead; accepting returns to the title with Canvas/3
		// shown and Canvas/1 hidden.
		Login("Gus");
		Harness.Input("click setting2_bot");
		Harness.Input("click CanvasProfile/1/1/7");
		Assert.Contains("wanttoregist", Harness.Messages());
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Harness.Scene("SceneTitle"));
		Assert.True(Harness.Until(() => Harness.Find("Canvas/3").activeSelf && !Harness.Find("Canvas/1").activeSelf, 10f));
	}

	[Fact]
	public void WithNoHeartsLeftPlayOffersTheHeartShop()
	{
		string token = Login();
		while ((int)ServerUser(token)["energy"] > 0) Harness.Post("GameStart", new { token, stage = 0 });
		// The loop above spent every heart through GameStart on the server, so Play shows the
		// no_energy box and the menu stays.
		Harness.Input("click Canvas/1/0");
		Assert.True(Harness.Until(() => Harness.Messages().Contains("no_energy"), 5f));
		Assert.Equal("SceneMenu", EngineHost.ActiveScene);
		// The box's left button leads to SceneShopHeart.
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Harness.Scene("SceneShopHeart", 5f));
	}

	[Fact]
	public void SceneChangeFadesTicksAndCrossFadesTheMusic()
	{
		Login();
		// MENU(Clone) carries the menu's music source.
		Assert.NotNull(Root("MENU(Clone)"));
		// The click spawns a TICK sound under AllSound that carries exactly one SoundSelfDestroy.
		Player.Click(Harness.Find("Canvas/1/1"));
		Assert.Contains(Root("AllSound").transform.Cast<Transform>(), t => t.name == "TICK(Clone)" && t.GetComponents<SoundSelfDestroy>().Length == 1);
		Assert.True(Harness.Scene("SceneRanking", 5f));
		// Once the new scene is active, the fade overlay's alpha is 1 to two decimal places.
		Assert.Equal(1f, SceneManage.DarkItem().color.a, 2);
		Harness.Input("console LoadScene ScenePlay");
		Assert.NotNull(Root("PLAY(Clone)"));
		GameObject old = Root("MENU(Clone)");
		// Loading ScenePlay starts PLAY while the old MENU source gets a MusicFader and a volume
		// below 1.
		Assert.True(old.GetComponents<MusicFader>().Length == 1 && old.GetComponents<AudioSource>().Single().volume < 1f);
		Harness.Until(() => false, 1f);
		// A second later the old object and any MENU clone are gone, and the fade object is
		// inactive.
		Assert.True(old == null && Root("MENU(Clone)") == null);
		Assert.False(SceneManage.s_goFade.activeSelf);
	}

	[Fact]
	public void MenuHidesTheShopAndTheVersionWhenTheServerSaysSo()
	{
		// The catalogue edit turns showversion off and turns the shop off for every Android
		// version entry.
		GameServer.Server server = Harness.ServerWith(c => {
			c["version"]["showversion"] = false;
			foreach (var v in c["version"]["android"]["vc"]) v["shop"] = false;
		});
		try {
			Harness.Start("SceneInit", server);
			Assert.True(Harness.Scene("SceneTitle"));
			Harness.Until(() => false, 1f);
			// Fills and sends the title's email form so the menu opens under this server's
			// settings.
			foreach (string line in new[] { "click Canvas/1/0", "click Canvas/2/3", "type Canvas/3/0/10 v@menu.test", "type Canvas/3/0/11 secret1",
				"type Canvas/3/0/12 secret1", "type Canvas/3/0/13 Vee", "click Canvas/3/1" }) Harness.Input(line);
			Assert.True(Harness.Scene("SceneMenu"));
			Harness.Until(() => false, 0.5f);
			// With the shop hidden, Canvas/1/4 sits at x 0 and the version text is empty.
			Assert.False(Harness.Find("Canvas/1/3").activeSelf);
			Assert.Equal(0f, Harness.Find("Canvas/1/4").transform.localPosition.x);
			Assert.True(string.IsNullOrEmpty(Text("membershowversion")));
		}
		finally { server.Stop(); }
	}
}
