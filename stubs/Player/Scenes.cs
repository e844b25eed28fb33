// Stand-in for the game's Unity scenes: the scene table of the Player. Each scene the code loads is
// its root object with the game scripts that sit on it, a SceneManage beside the controller; the
// rest of a scene's content is placeholders (see DESIGN.md).
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	static void Add(string name, params Type[] scripts)
	{
		EngineHost.RegisterScene(name, root => {
			foreach (Type t in scripts) Wire(root, root.AddComponent(t));
			root.AddComponent<SceneManage>();
		});
	}

	// The references a scene sets in the inspector: each empty one gets a placeholder under the
	// scene's root (an object, an object with the component asked for, blank art).
	static void Wire(GameObject root, Component script)
	{
		for (Type t = script.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(script) as UnityEngine.Object != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(GameObject)) f.SetValue(script, root.transform.Find(f.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(script, root.transform.Find(f.Name).gameObject.GetComponent(ft));
				else if (ft == typeof(Sprite)) f.SetValue(script, Resources.Load<Sprite>(f.Name));
			}
		}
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
