/*
 * Boots the game through Harness and checks two outcomes: a first run reaches the title with the
 * server's version settings applied, and a catalogue that marks Android closed makes the game show
 * its closing text and quit.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstRunBootsIntoTitleWithTheVersionTableApplied()
	{
		Harness.Start();
		Assert.True(Harness.Scene("SceneTitle", 30f));
		Assert.Equal("Thai", UserSaveGameData.Config.Language);
		Assert.True(SceneInit.guestmode);
		Assert.True(SceneMenuMatch3.isenableshop);
		Assert.False(EngineHost.QuitRequested);
	}

	[Fact]
	public void ClosedServiceShowsItsTextAndQuits()
	{
		GameServer.Server closed = Harness.ServerWith(c => c["version"]["android"]["open"]["is_open"] = false);
		try {
			Harness.Start("SceneInit", closed);
			string text = "เกมปิดปรับปรุงชั่วคราว กรุณากลับมาใหม่ภายหลัง";
			Assert.True(Harness.Until(() => Harness.Messages().Contains(text), 10f));
			Harness.Input("click ShowMessageBox/1/4");
			Assert.True(EngineHost.QuitRequested);
			Assert.Equal("SceneInit", EngineHost.ActiveScene);
		}
		finally { closed.Stop(); }
	}
}
