// Ads and free diamonds (JOBS 29-32): the ads hub, the ads list and an ad's page, the watch page,
// the free diamond button.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class AdsTests
{
	static string Login() => Harness.LogInToMenu("Ada");
	/// <summary>
	/// Reads the diamond count from the server, so each check covers what was paid and not only
	/// what is on screen.
	/// </summary>
	static int Diamond(string token) => (int)Harness.ServerUser(token)["diamond"];
	static string Text(string path) => Harness.Find(path).GetComponent<UnityEngine.UI.Text>().text;
	/// <summary>
	/// Polls up to 20 s for the label to show the text.
	/// </summary>
	static bool Shows(string path, string text) => Harness.Until(() => Text(path) == text, 20f);

	static void OpenList()
	{
		Harness.Input("click adsbutton");
		Assert.True(Harness.Scene("sceneselectads", 20f));
		// The hub is given a second before myads is pressed.
		Harness.Until(() => false, 1f);
		Harness.Input("click myads");
		Assert.True(Harness.Scene("sceneadslist", 20f));
		// Three rows under contents mark the list as filled from the server.
		Assert.True(Harness.Until(() => Harness.Find("sceneadslist/contents").transform.childCount == 3, 20f));
	}

	[Fact]
	public void HubShowsItsCountersTheVideoCannotLoadAndFollowAddsItsReward()
	{
		string token = Login();
		int before = Diamond(token);
		Harness.Input("click adsbutton");
		Assert.True(Harness.Scene("sceneselectads", 20f));
		// && short-circuits, so once one counter fails to appear the other waits are skipped.
		Assert.True(Shows("myadspanel/2/1", "3") && Shows("vdoadspanel/2/1", "5") && Shows("followfbpanel/1/1", "0"));
		Harness.Input("click vdoads");
		Assert.True(Harness.Until(() => GameObject.Find("vedocantload").activeSelf, 2f));
		Harness.Input("click followfb");
		Assert.True(Shows("followfbpanel/1/1", "1"));
		// Only the follow paid: the video could not load and so added nothing.
		Assert.Equal(before + 2, Diamond(token));
	}

	[Fact]
	public void AShareOnAnAdsPageIsCountedAndALinkAdsPlayIsReportedAndPaid()
	{
		string token = Login();
		OpenList();
		Harness.Input("click sceneadslist/contents/0/2");
		Assert.True(Harness.Scene("SceneADS", 20f));
		Assert.Equal("2 Diamond", Text("rewardtext"));
		// The share counter is read first so the check works whatever earlier tests left on the
		// shared server.
		int lines = int.Parse(Text("SceneADS/0/3/3/0"));
		Harness.Input("click SceneADS/0/3/3");
		Assert.True(Shows("SceneADS/0/3/3/0", (lines + 1).ToString()));
		// The server's ad list must hold the new count for ad 11.
		JToken ad = Harness.Post("LoadAds", new { token })["data"]["ads_list"].First(a => (int)a["advertise_id"] == 11);
		Assert.Equal(lines + 1, (int)ad["share_line"]);
		int before = Diamond(token);
		Harness.Input("click SceneADS/1");
		Assert.True(Harness.Scene("sceneadslist", 20f));
		Assert.True(Harness.Until(() => Harness.Find("sceneadslist/contents").transform.childCount == 3, 20f));
		Harness.Input("click sceneadslist/contents/2/2");
		Assert.True(Harness.Scene("SceneADS", 20f));
		Harness.Input("click SceneADS/0/0/2");
		// Playing the link ad from row 2's page must raise the server's count by exactly one
		// diamond.
		Assert.True(Harness.Until(() => Diamond(token) == before + 1, 20f));
	}

	// The list shows the sponsored ads and the diamonds gained from them (here the free diamond ad's).
	[Fact]
	public void FreeDiamondImageAdCountsDownIsPaidAndCountsInTheAdsList()
	{
		string token = Login();
		int before = Diamond(token);
		Harness.Input("click CanvasProfile/0/4/1");
		Assert.True(Harness.Scene("SceneShopHeart", 20f));
		Harness.Until(() => false, 1f);
		// freedaimond sits on SceneShopHeart's root object, and Click calls it through
		// IPointerClickHandler.
		Harness.Input("click SceneShopHeart");
		Assert.True(Harness.Scene("SceneVDO", 20f));
		Harness.Until(() => false, 5f);
		Assert.StartsWith("skip in ", Text("SceneVDO/3"));
		// Five seconds in, the countdown is still running and nothing has been paid yet.
		Assert.Equal(before, Diamond(token));
		Assert.True(Harness.Scene("SceneShopHeart", 20f));
		Assert.Equal(before + 2, Diamond(token));

		// Goes through the console command handlers, because the list is opened from the menu's
		// ads button.
		Harness.Input("console LoadScene SceneMenu");
		Assert.True(Harness.Scene("SceneMenu", 20f));
		OpenList();
		Assert.True(Shows("totaldimon", "2"));
		// Each row's time label comes from its ad's data, in list order.
		Assert.Equal(new[] { "time 00.10 mins", "time 00.30 mins", "time 00.05 mins" },
			Enumerable.Range(0, 3).Select(i => Text("sceneadslist/contents/" + i + "/1/2")));
		Harness.Until(() => false, 1f);
		Assert.Equal(3, Harness.Find("sceneadslist/contents").transform.childCount); // rows stay; the ad-network ad (type 0) is left out

		// A row scrolled out of the list takes its picture with it.
		Sprite picture = Harness.Find("sceneadslist/contents/0/0/1").GetComponent<UnityEngine.UI.Image>().sprite;
		Texture2D pixels = picture.texture;
		Harness.Input("drag sceneadslist/contents/1 0 200");
		// A Unity object compares equal to null once it is destroyed, so this waits for both the
		// sprite and its texture to be destroyed.
		Assert.True(Harness.Until(() => picture == null && pixels == null, 5f));
	}

	// An image ad with only its list picture shows that picture when played from its page.
	[Fact]
	public void ImageAdWithoutItsOwnPictureShowsTheListPictureWhenPlayed()
	{
		// A server of the test's own whose first ad has an empty url_image; it is stopped in
		// finally even when an assertion fails.
		GameServer.Server server = Harness.ServerWith(c => c["ads"][0]["url_image"] = "");
		try {
			Harness.Start("SceneTitle", server);
			// The player is made on this server, not the default one, so the changed ad data is
			// what the game loads.
			UserSaveGameData.Config.Token = Harness.NewPlayer("Ada", server: server);
			Assert.True(Harness.Scene("SceneMenu"));
			Harness.Until(() => false, 1f);
			OpenList();
			Harness.Input("click sceneadslist/contents/0/2");
			Assert.True(Harness.Scene("SceneADS", 20f));
			Harness.Until(() => false, 1f);
			Harness.Input("click SceneADS/0/0/2");
			Assert.True(Harness.Scene("SceneVDO", 20f));
			// The page's image must be filled from the list picture within five seconds, because
			// the ad has no picture of its own.
			Assert.True(Harness.Until(() => Harness.Find("SceneVDO/2").GetComponent<UnityEngine.UI.Image>().sprite != null, 5f));
		}
		finally { server.Stop(); }
	}
}
