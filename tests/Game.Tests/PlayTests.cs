// Playing a stage (JOBS 13-18): map, roulette, the match-3 table, items, end of stage, AutoPlay;
// then M3Table's rules on boards laid out by the test.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays stages through Player input, then drives M3Table directly on boards laid out by the test,
/// calling Process in fixed 0.02 s steps.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// Binding flags for reading the private fields of M3Table, M3Item and ScenePlayMatch3.
	/// </summary>
	const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

	// A registered player whose saved token the title takes to the menu; returns the token.
	static string Login() => Harness.LogInToMenu("Tester");

	/// <summary>
	/// Reads a TextMeshPro label, such as the play scene's score and timer.
	/// </summary>
	static string Text(string path) => Harness.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
	/// <summary>
	/// The server's stage info for a token; its data holds the user and the stars for each stage.
	/// </summary>
	static JToken User(string token) => Harness.Post("loadstageinfo", new { token })["data"];

	static void Drag(M3Table t, int x, int y, int dir)
	{
		// Direction codes: 3 is x+1, 2 is x-1, 1 is y+1 (a row lower), 0 is y-1. For example,
		// Drag(t, 2, 0, 3) drags from cell (2,0) to (3,0).
		Vector3 a = Cell(t, x, y), b = Cell(t, x + (dir == 3 ? 1 : dir == 2 ? -1 : 0), y + (dir == 1 ? 1 : dir == 0 ? -1 : 0));
		Harness.Input($"drag {a.x} {a.y} {b.x} {b.y}");
	}
	/// <summary>
	/// Screen point of a cell's centre; the table's local space puts cell (x, y) at (x+0.5,
	/// -y-0.5), so rows run downward.
	/// </summary>
	static Vector3 Cell(M3Table t, int x, int y) => Camera.main.WorldToScreenPoint(t.m_pGO.transform.TransformPoint(new Vector3(x + 0.5f, -y - 0.5f, 0)));

	[Fact]
	public void RouletteStopsOnTheServersHeroAfterATap()
	{
		Login();
		Harness.Input("click Canvas/1/0");
		Assert.True(Harness.Scene("SceneStoryStart"));
		// Left alone, the roulette does not reach ScenePlay within 4 s; up to ten taps, each
		// followed by a second of waiting, get it there.
		Assert.False(Harness.Scene("ScenePlay", 4f));
		for (int i = 0; i < 10 && !Harness.Scene("ScenePlay", 1f); i++) Harness.Input("tap");
		Assert.Equal("ScenePlay", EngineHost.ActiveScene);
		Harness.Until(() => false, 0.2f);
		// findchar is the hero set in the game data; exactly that one of the six hero images is
		// active.
		int hero = ScenePlayMatch3.m_pGame.findchar;
		for (int i = 0; i < 6; i++) Assert.Equal(i == hero, Harness.Find("Canvas/1/2/" + i).activeSelf);
	}

	[Fact]
	public void DragSwapsBackOrScores()
	{
		Login();
		M3Table t = Harness.PlayStage();
		// m_MovePosi holds the scoring moves; the loop scans row by row, wrapping at x 7, for a
		// neighbour pair whose rightward swap is not among them.
		var moves = (List<M3Index>)typeof(M3Table).GetField("m_MovePosi", Priv).GetValue(t);
		int score = t.m_nScore, x = 0, y = 0;
		while (t.GetItem(x, y) == null || t.GetItem(x + 1, y) == null || moves.Any(m => m.nX == x && m.nY == y && m.nDir == 3)
			|| moves.Any(m => m.nX == x + 1 && m.nY == y && m.nDir == 2)) { if (++x == 7) { x = 0; y++; } }
		M3Item a = t.GetItem(x, y);
		// That swap scores nothing, so the same piece is back in its cell and the score is
		// unchanged.
		Drag(t, x, y, 3);
		Assert.True(Harness.Until(t.IsWaitforUserMove, 5f));
		Assert.Same(a, t.GetItem(x, y));
		Assert.Equal(score, t.m_nScore);
		// The last entry of m_Guide is a scoring move; dragging it must raise the score.
		var guide = ((List<M3Index>)typeof(M3Table).GetField("m_Guide", Priv).GetValue(t)).Last();
		Drag(t, guide.nX, guide.nY, guide.nDir);
		Assert.True(Harness.Until(() => Enumerable.Range(0, 64).Select(i => t.GetItem(i % 8, i / 8)).Any(i => i?.GetState() == 1 && i.m_pGO.transform.localScale.y < 0.67f), 5f)); // a landing piece squashes
		Assert.True(Harness.Until(() => t.m_nScore > score && Harness.Still(t), 10f));
		Harness.Until(() => Text("Canvas/1/1/0") == "" + t.m_nScore, 3f); // the shown score eases up to it
		Assert.Equal("" + t.m_nScore, Text("Canvas/1/1/0"));
	}

	[Fact]
	public void ItemsClearAndItem1ExtendsTimeOrIsBought()
	{
		string token = Login();
		M3Table t = Harness.PlayStage();
		void Settle() { Assert.True(Harness.Until(() => Harness.Still(t), 10f)); Harness.Until(() => false, 0.1f); } // item buttons work only while the table waits
		// Counts the cells that hold a stone.
		int Stones() => Enumerable.Range(0, 64).Count(i => t.GetObs(i % 8, i / 8) != null);
		int stones = Stones();
		Harness.Input("click Canvas/2/2"); // item 4 breaks stones (first: the other items' matches break stones too)
		// After its use, the client's user record shows 1 for the item.
		Assert.Equal(1, global::User.Obj().item4);
		Assert.True(Harness.Until(() => Stones() < stones, 5f));
		Settle();
		Harness.Input("click Canvas/2/0");
		Assert.Equal(1, global::User.Obj().item2);
		// Item 2 clears many pieces at once: at least 40 are counted.
		Assert.True(t.m_arListCountType.Sum() >= 40);
		Settle();
		Harness.Input("click Canvas/2/1");
		Assert.Equal(1, global::User.Obj().item3);
		Settle();
		Assert.True(Harness.Until(() => UnityEngine.Object.FindObjectsOfType<M3GameObjectMoveout>().Length == 0, 10f)); // cleared pieces still count till they leave
		Settle();
		// Counts the pieces of each of the six types; IndexOf picks the first type with the
		// highest count when there is a tie.
		int[] colours = Enumerable.Range(0, 6).Select(k => Enumerable.Range(0, 64).Count(i => t.GetItem(i % 8, i / 8)?.Type == k)).ToArray();
		int most = Array.IndexOf(colours, colours.Max());
		Player.Click(Harness.Find("Canvas/2/3")); // item 5 clears the most common colour
		Assert.DoesNotContain(Enumerable.Range(0, 64), i => t.GetItem(i % 8, i / 8)?.Type == most);
		for (int round = 0; round < 2; round++)
		{
			// Puts the clock half a second from the end, so the extend-time box appears; its right
			// button resets the timer to 0 : 29.
			t.m_fCountingPlay = t.m_nMaxTimePlay - 0.5f;
			Harness.Answer(3);
			if (round == 1) Harness.Answer(3); // too few: buy with diamonds
			Assert.True(Harness.Until(() => Text("Canvas/1/0/0") == "0 : 29", 5f));
		}
		// After both rounds the client shows item1 as 1, and the server reports 15 diamonds.
		Assert.Equal(1, global::User.Obj().item1);
		Assert.Equal(15, (int)User(token)["user"]["diamond"]);
	}

	[Fact]
	public void StageEndRecordsTheGameThenTheMapShowsItsStarsAndStartsTheNext()
	{
		string token = Login();
		M3Table t = Harness.PlayStage();
		// Ten pieces each of types 0 and 1 are counted before the time is made to run out.
		t.m_arListCountType[0] = 10; t.m_arListCountType[1] = 10;
		t.m_fCountingPlay = t.m_nMaxTimePlay - 0.5f;
		// Takes the left button of the end-of-time box.
		Harness.Answer(2);
		// Taps until the clear panel Canvas/4 shows; the server then reports max_stage 2 and stars
		// for stage 1.
		for (int i = 0; i < 60 && !Harness.Find("Canvas/4").activeSelf; i++) Harness.Input("tap");
		var d = User(token);
		Assert.Equal(2, (int)d["user"]["max_stage"]);
		int stars = (int)d["stars"][0]["star"];
		Assert.True(stars >= 1);
		Assert.Equal(stars, Harness.Find("Canvas/4/4").transform.Cast<Transform>().Count(s => s.gameObject.activeSelf)); // the clear panel's stars
		for (int i = 0; i < 60 && !Harness.Scene("SceneRanking", 1f); i++) Harness.Input("tap");
		Assert.Equal("SceneRanking", EngineHost.ActiveScene);

		Harness.Input("console LoadScene SceneMap");
		Assert.True(Harness.Scene("SceneMap"));
		// The map's contents are read only after SceneMap/2 has hidden.
		Assert.True(Harness.Until(() => !Harness.Find("SceneMap/2").activeSelf));
		Transform contents = Harness.Find("SceneMap/0/0/0").transform;
		Assert.Equal(6, contents.childCount); // shop, 3 slots, stages 1 and 2
		Assert.Equal("2", contents.GetChild(5).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
		// Stage 1's three star images are white for each star earned and black otherwise; for
		// example, 2 stars gives white, white, black.
		Assert.Equal(Enumerable.Range(0, 3).Select(s => s < stars ? Color.white : Color.black), Enumerable.Range(0, 3).Select(s => contents.GetChild(4).GetChild(1).GetChild(s).GetComponent<UnityEngine.UI.Image>().color));
		Player.Click(contents.GetChild(5).gameObject);
		Assert.True(Harness.Scene("SceneStoryStart"));
		Assert.Equal(2, ScenePlayMatch3.m_stage.stage_no);
	}

	[Fact]
	public void AutoPlayPlaysToTheEndAndMovesOn()
	{
		Login();
		M3Table t = Harness.PlayStage();
		Harness.Input("console AutoPlay true");
		Assert.True(Harness.Until(() => t.m_nScore > 0, 10f));
		Assert.True(Harness.Until(() => {
			// Whenever more than two seconds remain, the clock is pulled to one second before the
			// end, so AutoPlay finishes within the 90 s wait.
			if (t.m_fCountingPlay < t.m_nMaxTimePlay - 2) t.m_fCountingPlay = t.m_nMaxTimePlay - 1;
			return EngineHost.ActiveScene == "SceneRanking"; }, 90f));
		// After the ranking the game goes on by itself to the menu, then to the map.
		Assert.True(Harness.Scene("SceneMenu", 20f));
		Assert.True(Harness.Scene("SceneMap", 10f));
		Assert.True(Harness.Scene("SceneStoryStart", 10f)); // the map plays the newest stage
		Assert.Equal(2, ScenePlayMatch3.m_stage.stage_no);
	}

	// ---------------------------------------------------------------- M3Table's rules
	static M3Table Board(string[] rows, int timeout = 90, bool stones = false)
	{
		// Starts a fresh game for engine state, then builds an 8x8 table from inline JSON with
		// every cell open and an f at row 3, x 4.
		Harness.Start("SceneInit");
		string table = string.Join(",", Enumerable.Repeat("{\"row\":\"oooooooo\"}", 3)) + ",{\"row\":\"oooofooo\"}," + string.Join(",", Enumerable.Repeat("{\"row\":\"oooooooo\"}", 4));
		var t = new M3Table(new JSONObject("{\"goal\":{\"n_dino\":5,\"dino1\":1,\"dino2\":1,\"dino3\":0,\"dino4\":0,\"dino5\":0},\"timeout\":" + timeout
			+ ",\"w\":8,\"h\":8,\"boss\":0,\"hp\":0,\"v_n_commets\":0,\"v_shoot_interval\":0,\"table\":[" + table + "]}"), -1) { m_nTypeHeroes = 5 };
		// Unless stones are asked for, every obstacle is removed.
		for (int x = 0; x < 8; x++) for (int y = 0; y < 8 && !stones; y++) t.SetObs(x, y, null);
		while (t.GetItem(0, 7) == null) t.Process(0.02f);
		// Every piece's type is then overwritten, either from rows (one digit per cell) or by
		// default with (x+2y)%4, except row 0's first four cells, which get 4, 4, 2, 4. For
		// example, cell (5,1) gets (5+2)%4 = 3.
		for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) if (t.GetItem(x, y) != null) t.GetItem(x, y).Type = rows == null ? (y > 0 || x > 3 ? (x + 2 * y) % 4 : "4424"[x] - '0') : rows[y][x] - '0';
		return t;
	}
	/// <summary>
	/// Runs Process in 0.02 s steps until the condition holds or s seconds of table time pass; s =
	/// 10 is about 500 steps.
	/// </summary>
	static bool Step(M3Table t, Func<bool> until, float s = 10f) { for (float f = 0; f < s; f += 0.02f) { if (until()) return true; t.Process(0.02f); } return until(); }
	/// <summary>
	/// Crossing holds three groups of type 4: four across row 2 at x 3-6, an L of five through
	/// (2,5)-(2,7) and (0,7)-(1,7), and three down column 7 in rows 4-6, making 12 pieces.
	/// </summary>
	static readonly string[] Crossing = { "01230123", "23012301", "01244443", "23012301", "01230124", "23412304", "01430124", "44412301" };

	[Fact]
	public void CrossingRunsMakeOneGroupAndRunsOf4And5PowerUp()
	{
		M3Table t = Board(Crossing);
		Assert.True(Step(t, () => t.m_nScore > 0));
		// The score equals the 12 matched pieces, while type 4 counts 10; one piece of the L and
		// one of the four stay on as power-ups, as checked below.
		Assert.Equal(12, t.m_nScore);
		Assert.Equal(10, t.GetCounting(4));
		int Power(M3Item i) => (int)typeof(M3Item).GetField("m_nPower", Priv).GetValue(i);
		M3Item[] Cells(params int[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => t.GetItem(xy[2 * i], xy[2 * i + 1])).Where(i => i != null).ToArray();
		var l = Cells(2, 5, 2, 6, 2, 7, 0, 7, 1, 7);
		Assert.Single(l);
		Assert.Equal(2, Power(l[0])); // lightning
		var four = Cells(3, 2, 4, 2, 5, 2, 6, 2);
		Assert.Single(four);
		Assert.Equal(1, Power(four[0])); // shine
		// The three-piece column is cleared with no power-up left in its cells.
		Assert.Empty(Cells(7, 4, 7, 5, 7, 6));
	}

	[Fact]
	public void RefillComboAndTime()
	{
		// Default rows repeat 0-3 along each row and shift by 2 from row to row, so no three alike
		// line up; for example, row 1 is 23012301.
		string[] rows = Enumerable.Range(0, 8).Select(y => string.Concat(Enumerable.Range(0, 8).Select(x => (char)('0' + (x + 2 * y) % 4)))).ToArray();
		// Swapping (2,0) rightward turns 4424 into 4442, which makes three 4s at x 0-2.
		rows[0] = "44240123";
		M3Table t = Board(rows, 20);
		Assert.True(Step(t, t.IsWaitforUserMove));
		Assert.True(t.UserMove(2, 0, 3));
		Assert.True(Step(t, t.IsWaitforUserMove));
		// After the swap scores, the refill leaves no cell empty.
		Assert.All(Enumerable.Range(0, 64), i => Assert.NotNull(t.GetItem(i % 8, i / 8)));
		// With a 20 s timeout, up to 25 s of steps reach the end of play, and the clock shows 0 :
		// 00.
		Assert.True(Step(t, t.IsEndUserCanPlay, 25f));
		Assert.Equal("0 : 00", t.GetTimeDisplayString());

		rows[0] = "01230123"; rows[6] = "01130123"; rows[7] = "44412301";
		t = Board(rows);
		// Row 7 starts with three 4s, so the first score is 3.
		Assert.True(Step(t, () => t.m_nScore > 0));
		Assert.Equal(3, t.m_nScore);
		// Whatever scores next must add an even amount of at least 6.
		Assert.True(Step(t, () => t.m_nScore > 3));
		Assert.True(t.m_nScore - 3 >= 6 && (t.m_nScore - 3) % 2 == 0);
	}

	[Fact]
	public void AnAttackedFossilHeals()
	{
		M3Table t = Board(null, 90, true); // no match, one move (row 0): no piece hits the stones
		Assert.True(Step(t, t.IsWaitforUserMove));
		M3Obs fossil = t.GetObs(4, 3);
		// One Attack raises m_nAttack to 1; after 21 s of table time with no further hits, it is
		// back to 0.
		fossil.Attack();
		Assert.Equal(1, fossil.m_nAttack);
		Step(t, () => false, 21f);
		Assert.Equal(0, fossil.m_nAttack);
	}
}
