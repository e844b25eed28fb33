// Stand-in for the game's Unity scenes: the scene table of the Player. Each scene the code loads is
// its root object with the game scripts that sit on it, a SceneManage beside the controller; the
// rest of a scene's content is placeholders (see DESIGN.md).
using System;
using UnityEngine;

public static class Scenes
{
	static void Add(string name, params Type[] scripts)
	{
		EngineHost.RegisterScene(name, root => {
			foreach (Type t in scripts) root.AddComponent(t);
			root.AddComponent<SceneManage>();
		});
	}

	public static void Register()
	{
		Add("SceneInit", typeof(SceneInit));
		Add("SceneTitle", typeof(SceneTitleMatch3));
		Add("SceneMenu", typeof(SceneMenuMatch3), typeof(ProfilePanel), typeof(loginbonus), typeof(createbannerlist));
		Add("SceneMap", typeof(scenemap), typeof(ProfilePanel));
		Add("SceneStoryStart", typeof(SceneStoryStart));
		Add("ScenePlay", typeof(ScenePlayMatch3));
		Add("SceneRanking", typeof(SceneRankingM3));
		Add("SceneShopHeart", typeof(SceneShopHeart), typeof(freedaimond), typeof(ProfilePanel));
		Add("SceneShopItem", typeof(SceneShopItem));
		Add("SceneShopping", typeof(SceneShopping));
		Add("SceneShopDiamond", typeof(SceneShopDiamond));
		Add("SceneRewards", typeof(SceneRewards));
		Add("scenemission", typeof(recyclerformission));
		Add("sceneselectads", typeof(sceneselectads));
		Add("sceneadslist", typeof(adslistrecyclerview));
		Add("SceneADS", typeof(sceneads));
		Add("SceneVDO", typeof(advertisepage));
	}
}
