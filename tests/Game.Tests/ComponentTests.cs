using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Components, widgets, screen capture and progress save (issue 12): each attached to an object (as a
// scene or prefab holds it) and run through frames, driven with the Player's input lines.
public class ComponentTests
{
	// A clean engine on the test server (no scene content).
	static void Fresh() { Harness.Start("SceneInit"); EngineHost.Reset(); }

	/// <summary>
	/// Makes a UI object with a RectTransform; passing false to SetParent keeps its local values,
	/// so offsets set afterwards are relative to the parent.
	/// </summary>
	static GameObject Ui(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	// The owner of a plain motion object: calls its Update each frame.
	class Driver : MonoBehaviour { public Action tick; void Update() { tick(); } }

	// ---------------------------------------------------------------- panels and effects

	[Fact]
	public void MovingPanelsArriveAndGoBack()
	{
		Fresh();
		movedown drop = Ui("drop").AddComponent<movedown>();
		movedown2 drop2 = Ui("drop2").AddComponent<movedown2>();
		moveups up = Ui("up").AddComponent<moveups>();
		RectTransform left = Ui("left").GetComponent<RectTransform>();
		left.offsetMax = new Vector2(-20f, 0f);
		left.gameObject.AddComponent<movefromleft>();
		// Adding movefromleft moves the right offset from -20 to -120 before any frame runs; the
		// check further down expects it back at -20.
		Assert.Equal(-120f, left.offsetMax.x, 3);
		GameObject sky = new GameObject("sky"), bird = new GameObject("bird"); // a flyer under a moved parent stays where it was placed
		sky.transform.position = new Vector3(5f, 3f, 0f);
		bird.transform.SetParent(sky.transform, false);
		// The swing period is private, so it is set by reflection before the first frame.
		typeof(flyingtrough).GetField("m_SwingPeriod", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bird.AddComponent<flyingtrough>(), 2f);
		EngineHost.Frame();
		// After a single frame the dropping panel sits with its bottom offset at 3000, the height
		// that go_up later sends it back to.
		Assert.Equal(3000f, drop.GetComponent<RectTransform>().offsetMin.y);
		drop.isdown = true; drop2.down(); up.isdown = true;
		Assert.True(Harness.Until(() => !drop.isdown && !drop2.isdown, 2f));
		EngineHost.RunSeconds(6f);
		// A 1 px tolerance: both dropped panels must have reached 0 after 6 s.
		Assert.True(drop.GetComponent<RectTransform>().offsetMax.y <= 1f && drop2.GetComponent<RectTransform>().offsetMin.y <= 1f);
		Assert.Equal(0.5f, up.GetComponent<RectTransform>().pivot.y, 2);
		Assert.Equal(-20f, left.offsetMax.x, 0);
		Assert.Equal(new Vector3(5f, 3f, 0f), bird.transform.position);
		// go_up on the same object reverses the drop, so isup clears and the offset returns above
		// 2999.
		new GameObject("buttons").AddComponent<onc>().go_up(drop.gameObject);
		Assert.True(Harness.Until(() => !drop.isup, 2f));
		Assert.True(drop.GetComponent<RectTransform>().offsetMax.y > 2999f);
	}

	[Fact]
	public void TimedObjectsShowHideAndGo()
	{
		Fresh();
		SelfDestroyInTime timed = new GameObject("timed").AddComponent<SelfDestroyInTime>();
		timed.m_fCountDown = 1f;
		SelfDestroyInTime asked = new GameObject("asked").AddComponent<SelfDestroyInTime>();
		asked.CountDown(0.5f);
		AudioSource sound = new GameObject("tick").AddComponent<AudioSource>();
		// 22050 samples at 44100 Hz is a 0.5 s clip, so SoundSelfDestroy removes it between the
		// 0.4 s and 0.7 s checks.
		sound.clip = AudioClip.Create("tick", 22050, 1, 44100, false);
		sound.Play();
		sound.gameObject.AddComponent<SoundSelfDestroy>();
		GameObject hidden = new GameObject("later");
		new GameObject("popup").AddComponent<popupdelay>().tohide = hidden;
		GameObject toast = Ui("toast");
		toast.AddComponent<Image>();
		Ui("label", toast.transform).AddComponent<Text>();
		toast.AddComponent<disapearinsecond>();
		EngineHost.RunSeconds(0.4f);
		// Destroyed Unity objects convert to false; at 0.4 s all three countdowns are still alive,
		// the popup has hidden its target and the toast is half faded.
		Assert.True(timed && asked && sound && !hidden.activeSelf && toast.activeSelf);
		Assert.True(toast.GetComponent<Image>().color.a < 0.7f);
		EngineHost.RunSeconds(0.3f);
		// At 0.7 s the 0.5 s countdown and the sound are gone while the 1 s countdown is not.
		Assert.True(timed && !asked && !sound);
		EngineHost.RunSeconds(0.5f);
		// At 1.2 s the 1 s countdown has gone and the toast has been hidden; the popup target
		// comes back by 1.6 s.
		Assert.True(!timed && !toast.activeSelf);
		EngineHost.RunSeconds(0.4f);
		Assert.True(hidden.activeSelf);
	}

	// ---------------------------------------------------------------- widgets

	[Fact]
	public void SwipesSnapToAPoint()
	{
		Fresh();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var free = new SwipeMotion { BlackHoleList = new List<float> { 0f, 2f, 4f, 6f } };
		var pages = new PagesSwipeMotion(new GestureInputChecker()) { PointsOfInterest = new List<float> { 0f, 300f, 600f } };
		// Neither motion object is a component, so Driver calls their Update once per frame.
		new GameObject("owner").AddComponent<Driver>().tick = () => { free.Update(); pages.Update(); };
		bool Near(float a, float b) { return Mathf.Abs(a - b) < 0.01f; }
		pages.JumpToPoint(1);
		Assert.True(Harness.Until(() => Near(pages.GetCalculatedPosition(), 300f), 2f));
		// A quick flick to the right: the pages step one point on; the free scroller coasts, then snaps.
		Harness.Input("drag 200 640 400 640");
		// Waits until the pages have stepped from 300 to 600 and the free scroller has stopped on
		// one of its points 0, 2, 4 or 6.
		Assert.True(Harness.Until(() => Near(pages.GetCalculatedPosition(), 600f) && free.GetCalculatedForce() == 0f && free.BlackHoleList.Any(p => Near(p, free.GetCalculatedPosition())), 5f));
		Assert.Equal(2, pages.GetCurrentPointIndex());
		Assert.True(free.GetCalculatedPosition() > 0f);
		free.BlackHoleList = new List<float> { 0f }; // a shorter list after the snap: its point is caught
		Assert.True(Harness.Until(() => Near(free.GetCalculatedPosition(), 0f), 5f));
	}

	[Fact]
	public void ImguiDropdownAndTextBoxTakeInput()
	{
		Fresh();
		Dropdown list = new GameObject("list").AddComponent<Dropdown>();
		list.rec = new Rect(0, 0, 200, 40);
		list.list = new List<string> { "a", "b", "c" };
		TextBox box = new GameObject("box").AddComponent<TextBox>();
		box.rec = new Rect(0, 100, 200, 40);
		// GUI y counts down from the top of the 1280 px screen: the tap at y 1260 lands at GUI y
		// 20, the one at 1140 at GUI y 140.
		EngineHost.Frame();
		Harness.Input("tap 185 1260"); // the arrow (GUI y 0..40 from the top)
		Harness.Input("tap 50 1140");  // row 2 of the open list (GUI y 120..160)
		Assert.Equal("c", list.SelectedText);
		// A box without a title reports the edit in the frame it happens (the mend).
		GUI.QueueText(new Vector2(50, 120), "hello");
		EngineHost.Frame();
		Assert.Equal("hello", box.SelectedText);
		Assert.True(box.IsChanged);
		EngineHost.Frame();
		// The change flag lasts only for the frame in which the edit happened.
		Assert.False(box.IsChanged);
	}

	// ---------------------------------------------------------------- screen capture and progress save

	[Fact]
	public void F9CapturesTheCharacterAndUploadsIt()
	{
		Fresh();
		GameObject cam = new GameObject("CaptureCamera");
		cam.AddComponent<Camera>();
		GameObject hero = new GameObject("hero");
		// The hero is turned 90 degrees so the check after the capture can see that it was put
		// back to identity.
		hero.AddComponent<UserRotatation>().TargetRotation = hero;
		hero.transform.rotation = Quaternion.Euler(0, 90, 0);
		new GameObject("capture").AddComponent<ScreenCapture>();
		EngineHost.Frame();
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		// Console output is captured to read the upload reply, and restored in finally even if the
		// wait fails.
		Console.SetOut(log);
		try {
			Harness.Input("key f9");
			// The capture camera is destroyed when the shot is done, which ends the wait.
			Assert.True(Harness.Until(() => !cam, 60f));
		}
		finally { Console.SetOut(stdout); }
		Assert.Equal(Quaternion.identity, hero.transform.rotation);
		string reply = log.ToString().Split('\n').First(l => l.Contains("\"url\""));
		// The reply line may have a prefix, so JSON is parsed from its first brace; data.url is
		// where the image was uploaded.
		string url = Newtonsoft.Json.Linq.JObject.Parse(reply.Substring(reply.IndexOf('{')))["data"]["url"].ToString();
		byte[] png = new HttpClient().GetByteArrayAsync(url).Result;
		var shot = new Texture2D(2, 2);
		Assert.True(shot.LoadImage(png));
		// LoadImage resizes the 2x2 texture to the PNG's own size, so the image must be 600x800.
		Assert.Equal((600, 800), (shot.width, shot.height));
	}

	[Fact]
	public void ProgressSavesToFileAndServerAndComesBack()
	{
		Fresh();
		UserProgressData game = UserSaveGameData.Game;
		game.summary_score = 7;
		UserProgressData.IncreaseEventLog("Played"); // a first run's log starts from the shipped defaults
		game.Save();
		Assert.True(File.Exists(all_config.localSavePath));
		// The restart keeps the saved file, so the save count and score survive it.
		Harness.Restart("SceneInit"); EngineHost.Reset();
		Assert.Equal((1, 7), (UserSaveGameData.Game.save_count, UserSaveGameData.Game.summary_score));

		Environment.SetEnvironmentVariable("FB_USER_ID", "fb100");
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Saver");
		try {
			Facebook.Unity.FB.Init();
			EngineHost.Frame();
			Facebook.Unity.FB.LogInWithReadPermissions();
			bool notFound = false, saved = false;
			// The server has no save for this FB user yet, so only the not-found callback runs.
			UserSaveGameData.Game.LoadFromServer(null, () => notFound = true);
			Assert.True(Harness.Until(() => notFound, 10f));
			UserSaveGameData.Game.Save(() => saved = true);
			Assert.True(Harness.Until(() => saved, 10f));
			// Deleting the local file makes the restarted game begin with save count 0, so
			// anything loaded later can only come from the server.
			File.Delete(all_config.localSavePath);
			Harness.Restart("SceneInit"); EngineHost.Reset();
			Assert.Equal(0, UserSaveGameData.Game.save_count);
			bool loaded = false;
			UserSaveGameData.Game.LoadFromServer(() => loaded = true, () => notFound = true);
			Assert.True(Harness.Until(() => loaded, 10f));
			// Save count 2: the local save and then the server save.
			Assert.Equal((2, 7, 1), (UserSaveGameData.Game.save_count, UserSaveGameData.Game.summary_score, UserProgressData.GetPlayerEventLog("played")));

			// A save the server answers with an error (404 "not found") or never answers (server gone) is
			// reported failed; a load answered with an error shows the offline message.
			int failed = 0;
			saved = false;
			// Repointing the server URL to the uploads/ path makes save requests get an error
			// answer.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", Harness.ServerUrl + "uploads/");
			UserSaveGameData.Game.Save(() => saved = true, () => failed++);
			Assert.True(Harness.Until(() => failed == 1, 10f) && !saved);
			UserSaveGameData.Game.LoadFromServer();
			Assert.True(Harness.Until(() => EngineHost.Roots.Any(r => r.name == "CV_MSG"), 10f));
			// The server is started and stopped at once, so its URL leads nowhere and the save can
			// only fail.
			GameServer.Server gone = GameServer.Server.Start(0);
			gone.Stop();
			Harness.UseServer(gone);
			UserSaveGameData.Game.Save(() => saved = true, () => failed++);
			Assert.True(Harness.Until(() => failed == 2, 10f) && !saved);
		}
		finally {
			// The FB variables are cleared and the user logged out so later tests start without a
			// logged-in FB user.
			Environment.SetEnvironmentVariable("FB_USER_ID", null);
			Environment.SetEnvironmentVariable("FB_USER_NAME", null);
			Facebook.Unity.FB.LogOut();
		}
	}
}
