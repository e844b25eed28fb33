// Stand-in for the game's Unity scenes: the scene table of the Player. Each scene the code loads is
// its root object with the game scripts that sit on it, a SceneManage beside the controller; the
// rest of a scene's content is placeholders (see DESIGN.md).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	static void Add(string name, params Type[] scripts) { Add(name, null, scripts); }

	// content: scene objects besides the root (a camera), made before the scripts.
	static void Add(string name, Action content, params Type[] scripts)
	{
		EngineHost.RegisterScene(name, root => {
			content?.Invoke();
			foreach (Type t in scripts) Wire(root, root.AddComponent(t));
			root.AddComponent<SceneManage>().sceneMusicName = MusicOf(name);
		});
	}

	// Each scene's music (its SceneManage inspector value): the title's, the menus' and shops', the game's.
	static string MusicOf(string scene)
	{
		return scene == "SceneInit" ? "" : scene == "SceneTitle" ? "MUSIC/TITLE" : scene == "SceneStoryStart" || scene == "ScenePlay" ? "MUSIC/PLAY" : "MUSIC/MENU";
	}

	// The picture chooser prefab (getpicturecontoller.cs): child 0 the file browser, shown by the gallery
	// button, with its list at 0/0 and the up button at 1; child 1 back; child 2 the source menu (camera,
	// gallery); child 3 the camera panel. The browser's rows are copies of the item prefab.
	static void FileChooser(GameObject root)
	{
		root.AddComponent<getpicturecontoller>();
		GameObject browser = root.transform.GetChild(0).gameObject;
		browser.SetActive(false);
		root.transform.GetChild(3).gameObject.SetActive(false);
		filesbrowers files = browser.AddComponent<filesbrowers>();
		files.itemprefab = Resources.Load<GameObject>("filechooser_item");
		files.loading = Resources.Load<Sprite>("loading");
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
		// A recycler list's inspector values: 200 px rows (the list divides by it) hanging down from the
		// top edge of its contents (pivot at the top, as rows are placed at -height/2 - i * height).
		if (script is bprecyclerview list && list.childheight == 0f) {
			list.childheight = 200f;
			list.contents.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		}
	}

	// The scene's camera, tagged MainCamera: orthographic, 10 units up from the centre, so the 8-wide
	// board (scale 1.325 on a 720x1280 screen) fits across; at z -10 looking along +z.
	static void MainCamera(float size)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>().orthographicSize = size;
	}

	// A list the scene lays out: count rows under the object at path (named name + index if named).
	static void Rows(string path, int count, string name = null)
	{
		Transform list = Player.Resolve(path).transform;
		for (int i = 0; i < count; i++) { if (name == null) list.GetChild(i); else list.Find(name + i); }
	}

	// The rewards list: a pool of six rows, each at its list index (350 px apart, localPosition.z holds
	// the index), in contents that hang from the top edge of the view (pivot at the top); the scroll
	// view (Canvas/0/1) moves the contents.
	static void RewardRows()
	{
		RectTransform contents = Player.Resolve("Canvas/0/1/0/0").AddComponent<RectTransform>();
		contents.pivot = new Vector2(0.5f, 1f);
		Player.Resolve("Canvas/0/1").AddComponent<ScrollRect>().content = contents;
		for (int i = 0; i < 6; i++) contents.GetChild(i).localPosition = new Vector3(0f, -350f * i, i);
	}

	// The stage button prefab (scenemap.cs): child 0 the label, whose "/d" becomes the stage number;
	// child 1 the star panel with three stars; child 2 with the reward icon (its child 1), hidden.
	static void StageButton(GameObject button)
	{
		button.transform.GetChild(0).gameObject.AddComponent<Text>().text = "/d";
		for (int i = 0; i < 3; i++) button.transform.GetChild(1).GetChild(i).gameObject.AddComponent<Image>();
		GameObject reward = button.transform.GetChild(2).GetChild(1).gameObject;
		reward.AddComponent<Image>();
		reward.SetActive(false);
	}

	// A recycler list's scroll view: a ScrollRect on the scene's root moves its contents.
	static void ScrollList(string scene) { Player.Resolve(scene).AddComponent<ScrollRect>().content = Player.Resolve(scene + "/contents").AddComponent<RectTransform>(); }

	// The profile's settings panel (CanvasProfile/1) plays its clips.
	static void SettingsPanel() { Player.Resolve("CanvasProfile/1").AddComponent<SettingsPanelClips>(); }

	// The menu's news pop-up: createbannerlist sits on its scroll view's content (mySc/0), where its pages
	// go; mySc is the ScrollRect above it. Its other references are the scene's, as for a root script.
	static void NewsPopup()
	{
		GameObject root = Player.Resolve("SceneMenu"), pages = Player.Resolve("SceneMenu/mySc/0");
		root.transform.Find("mySc").gameObject.AddComponent<ScrollRect>().content = pages.AddComponent<RectTransform>();
		Wire(root, pages.AddComponent<createbannerlist>());
	}

	// ScenePlay's canvas starts with the move blocker (child 6, shown at the end of a stage; the
	// item buttons work only while it is hidden) and the boss panel (1/4, shown on boss stages) hidden.
	static void PlayCanvas()
	{
		Transform canvas = GameObject.Find("Canvas").transform;
		canvas.GetChild(6).gameObject.SetActive(false);
		canvas.GetChild(1).GetChild(4).gameObject.SetActive(false);
		Rows("Canvas/4/4", 3); // the stage clear panel's three stars
	}

	// The register forms' date lists (day, month, year from 1970) in Canvas/3/0/15 and the FB one's in
	// Canvas/4/0/9: vertical scroll snaps with a page a value.
	static void DateLists()
	{
		foreach (string dates in new[] { "Canvas/3/0/15/", "Canvas/4/0/9/" })
			for (int i = 0; i < 3; i++) {
				Player.Resolve(dates + i).AddComponent<UnityEngine.UI.Extensions.VerticalScrollSnap>();
				Rows(dates + i + "/0", new[] { 31, 12, 50 }[i]);
			}
	}

	public static void Register()
	{
		EngineHost.RegisterPrefab("filechosser", FileChooser);
		EngineHost.RegisterPrefab("stagebutton/stagebutton", StageButton);
		// The pieces carry their colour's tag, the stones that item 4 breaks the tag Rock.
		for (int n = 0; n < 6; n++) { string tag = "Dino" + n; EngineHost.RegisterPrefab("GameTable/CHAR/CHAR_0" + n + "_UPGRADE_00", p => p.tag = tag); }
		foreach (string stone in new[] { "COIN", "EGG", "FOSSIL", "ITEM" }) EngineHost.RegisterPrefab("GameTable/OBS/" + stone + "_STONE", p => p.tag = "Rock");
		Add("SceneInit", typeof(SceneInit));
		// The title's email, register and FB register dialogs (Canvas 2-4) and the guest name bar (9) start hidden;
		// the register forms have their date lists.
		Add("SceneTitle", () => { Transform c = GameObject.Find("Canvas").transform; foreach (int i in new[] { 2, 3, 4, 9 }) c.GetChild(i).gameObject.SetActive(false); c.gameObject.AddComponent<TitlePanelClips>(); DateLists(); }, typeof(SceneTitleMatch3));
		Add("SceneMenu", () => { SettingsPanel(); NewsPopup(); }, typeof(SceneMenuMatch3), typeof(ProfilePanel), typeof(loginbonus));
		// The map's list: the shop button, then one slot per stage where the stage buttons go.
		Add("SceneMap", () => { Rows("SceneMap/0/0/0", 4); SettingsPanel(); }, typeof(scenemap), typeof(ProfilePanel));
		Add("SceneStoryStart", typeof(SceneStoryStart));
		Add("ScenePlay", () => { MainCamera(10f); PlayCanvas(); }, typeof(ScenePlayMatch3));
		Add("SceneRanking", typeof(SceneRankingM3));
		Add("SceneShopHeart", () => { Rows("Canvas/2", 4); SettingsPanel(); }, typeof(SceneShopHeart), typeof(freedaimond), typeof(ProfilePanel));
		Add("SceneShopItem", () => Rows("Canvas/2", 4), typeof(SceneShopItem));
		// The goods list and my orders (rows named "my...") are recycled rows.
		Add("SceneShopping", () => { Rows("Canvas/0/1/0/0", 6); Rows("Canvas/1/1/0/0", 6, "myorder"); }, typeof(SceneShopping));
		Add("SceneShopDiamond", () => Rows("Canvas/2", 4), typeof(SceneShopDiamond));
		Add("SceneRewards", RewardRows, typeof(SceneRewards));
		Add("scenemission", () => ScrollList("scenemission"), typeof(recyclerformission));
		// The hub's five buttons sit each in a panel with its counters (the code reads parent children 1 and 2).
		Add("sceneselectads", () => { foreach (string b in new[] { "myads", "vdoads", "sharefb", "shareline", "followfb" }) GameObject.Find(b + "panel/" + b); }, typeof(sceneselectads));
		Add("sceneadslist", () => ScrollList("sceneadslist"), typeof(adslistrecyclerview));
		Add("SceneADS", typeof(sceneads));
		Add("SceneVDO", typeof(advertisepage));
	}
}

// The title Canvas's animation clips, as far as they switch panels: each state shows one of the Canvas
// children 1-4 (login choice, email login, register, FB register) and hides the other three;
// connecting_idle leaves them as the code set them.
public class TitlePanelClips : MonoBehaviour
{
	string played;

	void Update()
	{
		Animator anim = GetComponent<Animator>();
		if (anim.currentStateName == played) return;
		played = anim.currentStateName;
		int panel = played == "login_panel_start" || played == "login_email_out" || played == "register_out" ? 1
			: played == "login_panel_out" ? 2 : played == "register_start" ? (anim.GetBool("isfbreg") ? 4 : 3) : 0;
		for (int i = 1; i <= 4 && panel > 0; i++) transform.GetChild(i).gameObject.SetActive(i == panel);
	}
}

// The settings panel's clips (StartGame.cs): it rests in free with its block input and window (children 0
// and 1) hidden; trigger in goes to setting_idle and shows them, trigger out back to free and hides them.
public class SettingsPanelClips : MonoBehaviour
{
	void Awake() { Play("free"); }

	void Update()
	{
		Animator anim = GetComponent<Animator>();
		string trigger = anim.currentStateName == "free" ? "in" : "out";
		if (!anim.GetBool(trigger)) return;
		anim.ResetTrigger(trigger);
		Play(trigger == "in" ? "setting_idle" : "free");
	}

	void Play(string state)
	{
		GetComponent<Animator>().Play(state);
		for (int i = 0; i < 2; i++) transform.GetChild(i).gameObject.SetActive(state == "setting_idle");
	}
}
