// Ranking, rewards, missions and the news pop-up (JOBS 19-21, 23).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankingTests
{
	static string NewPlayer(string name, GameServer.Server server = null) => Harness.NewPlayer(name, null, server);

	static int Coin(string token) => (int)Harness.ServerUser(token)["coin"];

	// The scene with the player logged in (the token saved as the title leaves it).
	static void StartAt(string scene, string token, GameServer.Server server = null)
	{
		Harness.Start(scene, server);
		UserSaveGameData.Config.Token = token;
	}

	static string[] Rows() => Enumerable.Range(4, 9).Select(i => Harness.Find("Canvas/2/" + i)).Where(r => r.activeSelf)
		.Select(r => r.transform.Find("rank_index_text").GetComponent<Text>().text + " " + r.transform.Find("rank_name_text").GetComponent<Text>().text
			+ " " + r.transform.Find("rank_score_text").GetComponent<Text>().text).ToArray();

	[Fact]
	public void RankingAfterAGameOrdersBestScoresAndKeepsMyRowOutsideTheTopNine()
	{
		// Nine players above me; then my game, after which the game shows the ranking.
		for (int i = 1; i <= 9; i++) Harness.PlayGame("P" + i, 9_100_000 - i * 1000);
		Harness.PlayGame("Me", 9_000_000);
		Harness.Until(() => false, 1.2f); // the scene's wait before it asks
		Assert.False(Harness.Find("Canvas/2").activeSelf);
		Assert.True(Harness.Until(() => Harness.Find("Canvas/2").activeSelf, 30f));
		// The interstitial had no fill: the block is gone and the ad is not asked again.
		Assert.DoesNotContain(EngineHost.Roots, r => r.name == "loadingblock" && r.activeSelf);
		Assert.False(SceneRankingM3.showads);
		Harness.Until(() => Harness.Find("Canvas/2/12").activeSelf, 2f); // my row blinks
		var want = Enumerable.Range(1, 8).Select(i => i + " P" + i + " " + (9_100_000 - i * 1000)).Append("10 Me 9000000").ToArray();
		Assert.Equal(want, Rows());

		Harness.Input("click Canvas/2/3/1"); // weekly: the same games
		Harness.Until(() => Harness.Find("Canvas/2/12").activeSelf, 2f);
		Assert.Equal(want, Rows());
		Assert.False(Harness.Find("Canvas/2/3/1").GetComponent<Button>().interactable);
		Harness.Input("click Canvas/2/3/5"); // yesterday: nothing recorded
		Assert.Empty(Rows());
		Assert.True(Harness.Find("Canvas/2/0").activeSelf);
		Harness.Input("click Canvas/4");
		Assert.True(Harness.Scene("SceneMenu", 5f));
	}

	[Fact]
	public void RewardsListFillsFromTheReplyAndScrollsToTheLastOne()
	{
		var server = Harness.ServerWith(cat => {
			var first = cat["rewards"][0];
			cat["rewards"] = new JArray(Enumerable.Range(1, 9).Select(i => {
				var r = (JObject)first.DeepClone();
				r["reward_id"] = i; r["title_en"] = r["title_th"] = "Reward " + i; r["desc_en"] = r["desc_th"] = "Text " + i;
				r["pic_url"] = "{server}img/reward_" + i + ".png";
				return r;
			}));
		});
		try {
			StartAt("SceneRewards", NewPlayer("Ann", server), server);
			Transform row0 = Harness.Find("Canvas/0/1/0/0/0").transform;
			Assert.True(Harness.Until(() => row0.GetChild(1).GetComponent<Text>().text == "Reward 1", 30f));
			Assert.True(Harness.Until(() => !row0.GetChild(0).GetChild(0).gameObject.activeSelf, 30f)); // the picture came
			Assert.Equal("Text 1", row0.GetChild(2).GetComponent<Text>().text);
			Assert.NotNull(row0.GetChild(0).GetComponent<Image>().sprite); // the picture
			Texture2D first = row0.GetChild(0).GetComponent<Image>().sprite.texture;
			Color32 picture1 = first.GetPixels32()[0];

			// A drag down refills row 0 with reward 7, whose picture comes 1.2 s after its download (the
			// row's z / 5); back up before then, the row shows reward 1 with its own picture.
			Harness.Input("drag Canvas/0/1/0/0/0 0 350");
			Harness.Until(() => false, 0.3f);
			Assert.Equal("Reward 7", row0.GetChild(1).GetComponent<Text>().text);
			Assert.True(first == null); // the picture it had is released
			Harness.Input("drag Canvas/0/1/0/0/0 0 -350");
			Harness.Until(() => false, 2f);
			Assert.Equal("Reward 1", row0.GetChild(1).GetComponent<Text>().text);
			Assert.Equal(picture1, row0.GetChild(0).GetComponent<Image>().sprite.texture.GetPixels32()[0]);

			// Scroll to the end as the scroll view moves its content: one row at a time.
			RectTransform content = Harness.Find("Canvas/0/1/0/0").GetComponent<RectTransform>();
			for (int k = 1; k <= 5; k++) { content.anchoredPosition = new Vector2(0f, 350f * k); Harness.Until(() => false, 0.2f); }
			string[] shown = content.Cast<Transform>().Where(r => r.gameObject.activeSelf).OrderBy(r => r.localPosition.z)
				.Select(r => r.GetChild(1).GetComponent<Text>().text).ToArray();
			Assert.Equal(new[] { "Reward 5", "Reward 6", "Reward 7", "Reward 8", "Reward 9" }, shown);
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void AcceptingAClearedMissionPays_AnUnclearedOneIsRefused()
	{
		string token = Harness.PlayGame("Mia", 500); // clears "play your first game" only; 5% of the total score
		int coin = Coin(token);
		StartAt("scenemission", token);
		Assert.True(Harness.Until(() => Harness.Find("scenemission/contents").transform.childCount == 3, 30f));
		Assert.Equal(new[] { "x20 100%", "x3 0%", "x2 5%" }, Enumerable.Range(0, 3).Select(i => Harness.Find("scenemission/contents/" + i).transform)
			.Select(r => r.GetChild(0).GetChild(1).GetComponent<Text>().text + " " + r.GetChild(5).GetComponent<Text>().text));
		Harness.Input("drag scenemission/contents/0 0 -300"); // pulled down past the top by more than a row: no row before the first
		Assert.Equal(3, Harness.Find("scenemission/contents").transform.childCount);

		Harness.Input("click scenemission/contents/0/2/1");
		Assert.True(Harness.Until(() => Harness.Find("scenemission/contents/0/2/2").activeSelf, 30f));
		Assert.False(Harness.Find("scenemission/contents/0/2/1").activeSelf);
		Assert.Equal(coin + 20, Coin(token));

		Harness.Input("click scenemission/contents/1/2/1"); // not cleared yet: the server's message, nothing paid
		string refusal = UserSaveGameData.Config.Language == "Thai" ? "ภารกิจนี้ยังไม่สำเร็จ" : "This mission is not cleared yet";
		Assert.True(Harness.Until(() => Harness.Messages().SequenceEqual(new[] { refusal }), 30f), string.Join(" | ", Harness.Messages()));
		Assert.Equal(coin + 20, Coin(token));
		Assert.False(Harness.Find("scenemission/contents/1/2/2").activeSelf);
	}

	[Fact]
	public void MenuNewsPagesAndOpensTheLink()
	{
		string token = NewPlayer("Ned");
		StartAt("SceneMenu", token);
		Transform content = Harness.Find("SceneMenu/mySc/0").transform;
		Assert.True(Harness.Until(() => content.Cast<Transform>().Count(t => t.name == "to_gen(Clone)") == 2, 30f));
		ScrollRect sc = content.GetComponent<createbannerlist>().mySc;
		Image[] dots = Harness.Find("SceneMenu/circlep").transform.Cast<Transform>().Select(t => t.GetComponent<Image>()).ToArray();
		Sprite lit = dots[0].sprite;
		Assert.True(Harness.Until(() => sc.horizontalNormalizedPosition > 0.99f, 5f)); // the second page after 3 s
		Assert.True(dots[1].sprite == lit && dots[0].sprite != lit); // the dots follow
		Assert.True(Harness.Until(() => sc.horizontalNormalizedPosition < 0.01f, 5f)); // then back to the first

		// A short drag on a page presses it (scrolldrager on the scroll view); only the linked page opens, a long drag presses nothing.
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try { Harness.Input("drag SceneMenu/mySc/0/1 4 0"); Harness.Input("drag SceneMenu/mySc/0/0 4 0"); Harness.Input("drag SceneMenu/mySc/0/0 40 0"); }
		finally { Console.SetOut(stdout); }
		Assert.Equal(new[] { "[Player] OpenURL https://news.example/dino-event" }, log.ToString().Split('\n').Where(l => l.Contains("OpenURL")).Select(l => l.Trim()));
		Assert.Equal(2, log.ToString().Split('\n').Count(l => l.Contains("dota4: invoke")));
		Harness.Input("click SceneMenu/okbutton");
		Assert.False(Harness.Find("SceneMenu/canvas").activeSelf);
	}
}
