using System;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	// A registered player (20 diamonds, 100 coins) whose saved token the game boots with into SceneMenu.
	static string LogInToMenu() { return Harness.LogInToMenu("Shopper", "SceneInit", 60f); } // the boot's replies take real time under load

	/// <summary>
	/// Reads the player's record as the server holds it, so the tests can check balances beyond
	/// what the screen shows.
	/// </summary>
	static JToken User(string token) { return Harness.ServerUser(token); }
	static string Text(string path) { return Harness.Find(path).GetComponent<Text>().text; }
	/// <summary>
	/// Polls the message box's text line for up to 20 seconds and is true once it matches the given
	/// message.
	/// </summary>
	static bool Box(string message) { return Harness.Until(() => Text("ShowMessageBox/1/1") == message, 20f); }
	static void Wait(float s) { Harness.Input("wait " + s); }

	[Fact]
	public void HeartPackTakesDiamondsAndGivesHearts_TooFewOffersDiamondShop()
	{
		string token = LogInToMenu();
		Harness.Input("click CanvasProfile/0/4/1");
		Assert.True(Harness.Scene("SceneShopHeart"));
		// Waiting for the price to appear means the offer has loaded before anything is read or
		// clicked: the pack costs 12 diamonds and gives 18 hearts.
		Assert.True(Harness.Until(() => Text("Canvas/2/1/2/0") == "12", 20f));
		Assert.Equal("18", Text("Canvas/2/1/1"));

		Harness.Input("click Canvas/2/1/2");
		Assert.True(Box("DO you want to buy Heart?"));
		Harness.Input("click ShowMessageBox/1/2");
		// The player starts with 20 diamonds, so one pack leaves 20 - 12 = 8, shown in the profile
		// bar.
		Assert.True(Harness.Until(() => Text("CanvasProfile/0/5/0") == "8", 20f));
		Assert.Equal("23", Text("CanvasProfile/0/4/0"));
		// The server's energy must agree with the 23 shown, so the purchase reached the server.
		Assert.Equal(23, (int)User(token)["energy"]);

		Wait(1);
		Harness.Input("click Canvas/2/1/2");
		// With 8 diamonds left, a second 12-diamond pack cannot be paid for and the box offers the
		// diamond shop instead.
		Assert.True(Box("outofdiamond"));
		Harness.Input("click ShowMessageBox/1/4");
		Assert.True(Harness.Scene("SceneShopDiamond"));
		// The refused attempt took nothing; the balance is still 8.
		Assert.Equal(8, (int)User(token)["diamond"]);
	}

	// The goods shop as far as the order form for the mug (50 coins).
	static void OpenMugOrderForm()
	{
		Harness.Input("click Canvas/1/3");
		Assert.True(Harness.Scene("SceneShopping"));
		// Waits until the first goods item shows its text, so the list has loaded before it is
		// clicked.
		Assert.True(Harness.Until(() => Text("Canvas/0/1/0/0/1/2/0") == "80", 20f));
		Harness.Input("click Canvas/0/1/0/0/1");
		Wait(1);
		Harness.Input("click Canvas/5/4");
		Wait(1);
	}

	[Fact]
	public void OrderWithAnEmptyFieldIsRefused()
	{
		string token = LogInToMenu();
		OpenMugOrderForm();
		// Fields 13 and 15 are left empty, which is what makes the form refuse.
		Harness.Input("type Canvas/4/9 Somchai");
		Harness.Input("type Canvas/4/10 Dee");
		Harness.Input("type Canvas/4/11 1 Road, Bangkok");
		Harness.Input("type Canvas/4/14 s@x.com");
		Harness.Input("click Canvas/5/5");
		Assert.True(Box("requied_f_blank"));
		Wait(1);
		// A refused form charges nothing and creates no order: coins stay at 100 and the order
		// list is empty.
		Assert.Equal(100, (int)User(token)["coin"]);
		Assert.Empty((JArray)Harness.Post("LoadMyOrder", new { token })["data"]["order_list"]);
	}

	[Fact]
	public void OrderTakesCoinsAndCarriesTheIdNumber()
	{
		string token = LogInToMenu();
		// A 4×3 picture is written where the picker can find it; its size is checked later to
		// prove this exact file was uploaded.
		File.WriteAllBytes(Path.Combine(Application.dataPath, "idcard.png"), new Texture2D(4, 3).EncodeToPNG());
		OpenMugOrderForm();
		Harness.Input("click Canvas/4/16");
		Harness.Input("click getpicturecontoller/2/1");
		Harness.Input("click getpicturecontoller/0/0/0/idcard.png");
		Harness.Input("toggle Canvas/4/12/0 on");
		Harness.Input("type Canvas/4/9 Somchai");
		Harness.Input("type Canvas/4/10 Dee");
		Harness.Input("type Canvas/4/11 1 Road, Bangkok");
		Harness.Input("type Canvas/4/13 1234567890123");
		Harness.Input("type Canvas/4/14 s@x.com");
		Harness.Input("type Canvas/4/15 0812345678");
		// One direct click and two more through the harness. The coins falling by only 50 and the
		// absence of a second order row show that repeated taps place one order.
		Player.Click(Harness.Find("Canvas/5/5"));
		Harness.Input("click Canvas/5/5"); // tapped again while the order is on its way
		Harness.Input("click Canvas/5/5"); // and as the form goes: one order all the same
		Assert.True(Harness.Until(() => Text("Canvas/5/2") == "50", 20f));

		JToken user = User(token);
		Assert.Equal(50, (int)user["coin"]);
		Assert.Equal(("1234567890123", 1), ((string)user["r_thaiid"], (int)user["r_is_thaiid"])); // an ID card, not a passport
		Assert.Equal("1 Road, Bangkok", (string)user["r_address"]);

		// The chosen ID photo is uploaded with the order.
		string photo = null;
		// The photo link may be filled in after the order exists, so the order list is polled
		// until id_photo is no longer null.
		Assert.True(Harness.Until(() => (photo = (string)Harness.Post("LoadMyOrder", new { token })["data"]["order_list"][0]["id_photo"]) != null, 20f));
		var png = new Texture2D(1, 1);
		png.LoadImage(new HttpClient().GetByteArrayAsync(photo).Result);
		Assert.Equal((4, 3), (png.width, png.height));

		// My orders lists it; back walks the states to the menu.
		Wait(1);
		Harness.Input("click Canvas/5/3");
		Assert.True(Harness.Until(() => Text("Canvas/1/1/0/0/myorder0/2/0") == "50", 20f));
		Assert.False(Harness.Find("Canvas/1/1/0/0/myorder1").activeSelf);
		// Back is pressed at most twice, and only while still in the shop, since each press steps
		// back through one state.
		for (int i = 0; i < 2 && EngineHost.ActiveScene == "SceneShopping"; i++) { Wait(1); Harness.Input("click Canvas/6"); }
		Assert.True(Harness.Scene("SceneMenu", 20f));
	}

	[Fact]
	public void DiamondPurchaseIsRefusedByTheStore_APaidOneIsGranted()
	{
		string token = LogInToMenu();
		Harness.Input("click CanvasProfile/0/5/1");
		Assert.True(Harness.Scene("SceneShopDiamond"));
		Assert.True(Harness.Until(() => Text("Canvas/2/1/2/0") == "4.99", 20f));
		Assert.Equal("60", Text("Canvas/2/1/1"));
		Assert.False(Harness.Find("Canvas/2/2").activeSelf);

		Harness.Input("click Canvas/2/1/2");
		Assert.True(Box("DO you want to buy Diamond?"));
		Harness.Input("click ShowMessageBox/1/2");
		Assert.True(Box("purchase_failed"));
		// A refused store purchase grants nothing; the diamonds stay at 20.
		Assert.Equal(20, (int)User(token)["diamond"]);
		Harness.Input("click ShowMessageBox/1/4");

		// The finally block turns paid mode off again even if an assertion fails, so later tests
		// start with the store refusing.
		StoreStandIn.SetPaid(true);
		try {
			Wait(1);
			Harness.Input("click Canvas/2/1/2");
			Assert.True(Box("DO you want to buy Diamond?"));
			Harness.Input("click ShowMessageBox/1/2");
			// The 60-diamond pack on top of 20 gives 80, polled because granting takes a while.
			Assert.True(Harness.Until(() => (int)User(token)["diamond"] == 80, 20f));
		}
		finally { StoreStandIn.SetPaid(false); }

		Wait(1);
		Harness.Input("click Canvas/4");
		Assert.True(Harness.Scene("SceneMenu", 20f));
	}
}
