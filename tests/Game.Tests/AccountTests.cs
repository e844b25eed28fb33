// Account jobs (JOBS 2-7) from the title: register, auto-login with the saved token, email login,
// Facebook, play as guest, settings kept across a restart.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// True only while the object at the path and every parent above it are active, so a shown
	/// child of a hidden panel still counts as hidden.
	/// </summary>
	static bool Shown(string path) => Harness.Find(path).activeInHierarchy;
	/// <summary>
	/// Counts a request as under way while any root object's name starts with [SConnect; the
	/// register checks use it to show a rejected form sent nothing.
	/// </summary>
	static bool Sending() => EngineHost.Roots.Any(r => r.name.StartsWith("[SConnect"));
	/// <summary>
	/// Thirty-two hex digits from a new GUID give each call an address no earlier test has
	/// registered on the shared server.
	/// </summary>
	static string NewEmail() => Guid.NewGuid().ToString("N") + "@account.test";

	// The title with no saved token: its login choice panel.
	static void Title()
	{
		Harness.Start("SceneTitle");
		// A condition that is never true makes Until a plain wait: one second of frames, so the
		// title's opening clips settle before the login choice panel is checked.
		Harness.Until(() => false, 1f);
		Assert.True(Shown("Canvas/1/0"));
	}

	// The box with this text comes and stays the only one on screen; its OK closes it.
	static void Dismiss(string text)
	{
		// The failure text lists the boxes on screen. Until waits up to 30 s for exactly this one
		// box and no other.
		Assert.True(Harness.Until(() => Harness.Messages().SequenceEqual(new[] { text }), 30f), string.Join(" | ", Harness.Messages()));
		// Half a second later the same single box must still be alone, so a second box arriving
		// just after the first also fails the test.
		Harness.Until(() => false, 0.5f);
		Assert.Equal(new[] { text }, Harness.Messages());
		// ShowMessageBox resolves to the newest active box of that name, and its child 1/4 is the
		// OK pressed here.
		Harness.Input("click ShowMessageBox/1/4");
		Assert.True(Harness.Until(() => Harness.Messages().Count == 0, 5f));
	}

	/// <summary>
	/// The later email login succeeds with secret1 for an account made this way.
	/// </summary>
	static string Token(string email) => Harness.NewPlayer("Bo", email);

	[Fact]
	public void RegisterChecksStopBeforeSendingAndAGoodFormLogsIn()
	{
		Title();
		Harness.Input("click Canvas/1/0");
		Harness.Input("click Canvas/2/3");
		Assert.True(Shown("Canvas/3/1"));
		string email = NewEmail();
		foreach (var (mail, pw, confirm, name, message) in new[] {
			(email, "secret1", "secret2", "Ann", "confirmpassword_notmatch"),
			(email, "abc", "abc", "Ann", "wrongpassword"),
			("ann.account.test", "secret1", "secret1", "Ann", "wrongemail"),
			(email, "secret1", "secret1", "", "wrongdisplayname") }) {
			Harness.Input("type Canvas/3/0/10 " + mail);
			Harness.Input("type Canvas/3/0/11 " + pw);
			Harness.Input("type Canvas/3/0/12 " + confirm);
			Harness.Input("type Canvas/3/0/13 " + name);
			// Player.Click is called directly instead of through Harness.Input, which skips
			// Execute's 0.3 s of frames, so Sending is checked right after the press.
			Player.Click(Harness.Find("Canvas/3/1"));
			Assert.False(Sending(), message);
			Dismiss(message);
		}
		// Asked straight of the server after the four rejected forms; the expected error_code 4
		// shows no account came of them.
		Assert.Equal(4, (int)Harness.Post("LoginWithEmail2", new { email, password = "secret1" })["error_code"]);

		// Only the name needs retyping: the last tuple left it empty, while the email and both
		// passwords still hold the good values.
		Harness.Input("type Canvas/3/0/13 Ann");
		Harness.Input("toggle Canvas/3/0/14/0 on");
		// The birthdate picked by dragging the date lists: day 3 (two pages up), month 2 (down stays on the first), 1971.
		Harness.Input("toggle Canvas/3/0/16 on");
		// Each entry is a list index and a drag of 80 px over ten frames; two drags on list 0 move
		// the day from 1 to 3, list 1 ends on 2, and one drag on list 2 gives 1971.
		foreach (string drag in new[] { "0 0 80", "0 0 80", "1 0 -80", "1 0 80", "2 0 80" }) Harness.Input("drag Canvas/3/0/15/" + drag);
		Harness.Input("click Canvas/3/1");
		Assert.True(Harness.Scene("SceneMenu"));
		var user = Harness.Post("ValidateToken2", new { token = UserSaveGameData.Config.Token })["data"]["user"];
		Assert.Equal(new object[] { email, "Ann", 1, 0 }, new object[] { (string)user["email"], (string)user["username"], (int)user["gender"], (int)user["is_guest"] });
		// 1971-02-03 is 365 + 31 + 2 = 398 days after 1970-01-01, so 398 × 86400 = 34,387,200
		// seconds.
		Assert.Equal((new DateTime(1971, 2, 3) - new DateTime(1970, 1, 1)).TotalSeconds, (int)user["birthdate"]);

		// Day 30 in February registers with the month's last day.
		Title();
		foreach (string line in new[] { "click Canvas/1/0", "click Canvas/2/3", "type Canvas/3/0/10 " + NewEmail(), "type Canvas/3/0/11 secret1",
			"type Canvas/3/0/12 secret1", "type Canvas/3/0/13 Ann", "toggle Canvas/3/0/16 on", "drag Canvas/3/0/15/1 0 80" }) Harness.Input(line);
		// The month drag above set February; 29 drags move the day from 1 to 30 while the year
		// stays 1970.
		for (int i = 0; i < 29; i++) Harness.Input("drag Canvas/3/0/15/0 0 80");
		Harness.Input("click Canvas/3/1");
		Assert.True(Harness.Scene("SceneMenu"));
		// 28 February 1970 is 31 + 27 = 58 days in, so 5,011,200 seconds, not the 1 or 2 March
		// that day 30 would otherwise give.
		Assert.Equal((new DateTime(1970, 2, 28) - new DateTime(1970, 1, 1)).TotalSeconds, (int)Harness.ServerUser(UserSaveGameData.Config.Token)["birthdate"]);
	}

	[Fact]
	public void NextStartLogsInWithTheSavedTokenAndAGuestsTokenBringsTheLoginPanel()
	{
		Title();
		// The token is saved after the title showed, so only the restart below finds it.
		UserSaveGameData.Config.Token = Token(NewEmail());
		Harness.Restart("SceneTitle");
		Assert.True(Harness.Scene("SceneMenu"));
		Assert.Equal("Bo", User.sUser.username);

		Title();
		string guest = (string)Harness.Post("createguest", new { token = "gg", username = "Gus", tokenerror = 0 })["data"]["token"];
		UserSaveGameData.Config.Token = guest;
		Harness.Restart("SceneTitle");
		// Waits for the guest's user to load while the login choice panel stays up and Canvas/5 is
		// hidden.
		Assert.True(Harness.Until(() => User.sUser != null && Shown("Canvas/1/0") && !Shown("Canvas/5"), 30f));
		Assert.Equal(1, User.sUser.is_guest);
		Assert.Equal(guest, UserSaveGameData.Config.Token);

		// A token the server does not know is dropped and the login panel comes.
		UserSaveGameData.Config.Token = "gone";
		Harness.Restart("SceneTitle");
		// The unknown token is cleared to an empty string and the game stays on the title.
		Assert.True(Harness.Until(() => UserSaveGameData.Config.Token == "" && Shown("Canvas/1/0") && !Shown("Canvas/5"), 30f));
		Assert.Equal("SceneTitle", EngineHost.ActiveScene);
	}

	[Fact]
	public void EmailLoginShowsTheServersMessageForAWrongPasswordAndTheRightOneReachesTheMenu()
	{
		Title();
		string email = NewEmail();
		Token(email);
		Harness.Input("click Canvas/1/0");
		Harness.Input("type Canvas/2/0/4 " + email);
		Harness.Input("type Canvas/2/0/5 secret2");
		Harness.Input("click Canvas/2/1");
		// The box text comes from the server here, while the register checks show the game's own
		// message keys.
		Dismiss("Wrong password");
		Harness.Input("type Canvas/2/0/5 secret1");
		Harness.Input("click Canvas/2/1");
		Assert.True(Harness.Scene("SceneMenu"));
		Assert.Equal(email, (string)Harness.Post("ValidateToken2", new { token = UserSaveGameData.Config.Token })["data"]["user"]["email"]);
	}

	[Fact]
	public void FacebookRegistersAnUnknownIdLogsInAKnownOneAndACancelLeavesTheTitleUsable()
	{
		string id = Guid.NewGuid().ToString("N");
		// Set for the Facebook login and cleared again in finally, so a failed assertion leaves no
		// Facebook user for later tests.
		Environment.SetEnvironmentVariable("FB_USER_ID", id);
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Fay");
		try {
			Title();
			Harness.Input("click Canvas/1/1");
			// The FB register form (Canvas/4) comes instead of the menu because the id is new.
			Assert.True(Harness.Until(() => Shown("Canvas/4/1"), 30f));
			Assert.Equal("Fay", Harness.Find("Canvas/4/0/7").GetComponent<InputField>().text);
			Harness.Input("toggle Canvas/4/0/10 on"); // day 31 in February: the month's last day
			Harness.Input("drag Canvas/4/0/9/1 0 80");
			// The month drag set February; 30 drags move the day from 1 to 31, and the account
			// still gets 28 February 1970.
			for (int i = 0; i < 30; i++) Harness.Input("drag Canvas/4/0/9/0 0 80");
			Harness.Input("click Canvas/4/1");
			Assert.True(Harness.Scene("SceneMenu"));
			Assert.Equal((new DateTime(1970, 2, 28) - new DateTime(1970, 1, 1)).TotalSeconds, (int)Harness.ServerUser(UserSaveGameData.Config.Token)["birthdate"]);
			string userID = User.sUser.userID;
			// The server keeps the id with an FB_ prefix.
			Assert.True((bool)Harness.Post("FBIDInSystem", new { fbid = "FB_" + id })["data"]["found"]);

			Title();
			Harness.Input("click Canvas/1/1");
			// The same id now logs straight in, and the user id must match the one just
			// registered.
			Assert.True(Harness.Scene("SceneMenu"));
			Assert.Equal(userID, User.sUser.userID);
		}
		finally {
			Environment.SetEnvironmentVariable("FB_USER_ID", null);
			Environment.SetEnvironmentVariable("FB_USER_NAME", null);
		}

		Title();
		Harness.Input("click Canvas/1/1");
		// With the variables cleared, the click is given two seconds; the title must stay, with no
		// blackblock root left over it, and the email login panel must still open.
		Harness.Until(() => false, 2f);
		Assert.Equal("SceneTitle", EngineHost.ActiveScene);
		Assert.DoesNotContain(EngineHost.Roots, r => r.name.StartsWith("blackblock"));
		Harness.Input("click Canvas/1/0");
		Assert.True(Shown("Canvas/2/1"));
	}

	[Fact]
	public void PlayAsGuestAsksForANameAndTheNextStartResumesThatGuest()
	{
		Harness.Start();
		Assert.True(Harness.Scene("SceneTitle"));
		Harness.Until(() => false, 1f);
		Assert.True(Harness.Until(() => Shown("Canvas/8"), 10f));
		Harness.Input("click Canvas/8");
		// Child 1/2 of the newest ShowMessageBox is the box button pressed to go on.
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Harness.Until(() => Shown("Canvas/9/1"), 30f));
		// Waits for any box from the guest step to close before the name bar's button is pressed.
		Harness.Until(() => Harness.Messages().Count == 0, 5f);
		// An empty name is rejected with the same key that the register form uses.
		Harness.Input("click Canvas/9/1");
		Dismiss("wrongdisplayname");
		Harness.Input("type Canvas/9/0/3 Gina");
		Harness.Input("click Canvas/9/1");
		Assert.True(Harness.Scene("SceneMenu"));
		string userID = User.sUser.userID;

		Harness.Restart();
		Assert.True(Harness.Scene("SceneTitle"));
		Assert.True(Harness.Until(() => User.sUser != null && Shown("Canvas/8") && !Shown("Canvas/5"), 30f));
		Harness.Input("click Canvas/8");
		// After the restart, the same steps must bring back the same guest and not make a new one.
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Harness.Scene("SceneMenu"));
		Assert.Equal(new object[] { userID, "Gina", 1 }, new object[] { User.sUser.userID, User.sUser.username, User.sUser.is_guest });
	}

	[Fact]
	public void TokenLanguageSoundAndDeviceIdSurviveARestart()
	{
		Harness.Start();
		Assert.True(Harness.Scene("SceneTitle"));
		// The device id is read before any restart so it can be compared with the one read after
		// two restarts.
		string device = GameID.ID();
		UserSaveGameData.Config.Token = Token(NewEmail());
		Harness.Restart();
		Assert.True(Harness.Scene("SceneMenu"));
		Harness.Until(() => false, 1f);
		// Opens the settings panel, which SettingsPanelClips shows on its in trigger; the next two
		// clicks change the settings checked after the restart.
		Harness.Input("click setting2_bot");
		Harness.Input("click CanvasProfile/1/1/5");
		Harness.Input("click CanvasProfile/1/1/4");
		Harness.Input("click CanvasProfile/1/1/10"); // the settings panel closes
		// The out trigger hides children 0 and 1 of CanvasProfile/1, so the window at 1/1 is
		// inactive once the panel closes.
		Assert.False(Harness.Find("CanvasProfile/1/1").activeSelf);

		Harness.Restart();
		Assert.True(Harness.Scene("SceneMenu"));
		Harness.Until(() => false, 1f);
		Assert.Equal(new object[] { "English", false, false, device }, new object[] {
			UserSaveGameData.Config.Language, UserSaveGameData.Config.SoundOpen, UserSaveGameData.Config.MusicOpen, GameID.ID() });
		Assert.True(SoundManage.IsMute);
		Assert.Equal("Off", Harness.Find("CanvasProfile/1/1/4/1").GetComponent<Text>().text);
	}
}
