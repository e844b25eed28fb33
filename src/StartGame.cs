/*
 * Keeps a per-device user ID and drives the profile and settings panel shown over the menu scenes.
 * GameID.ID returns the ID held in the shared GameIDData singleton. If that is empty, it loads the
 * singleton from a binary file in persistent storage, or creates and saves a new ID.
 * ProfilePanel.Start finds its UI objects by fixed child positions, then wires the shop, settings,
 * avatar, logout, sound, language and share buttons. FixedUpdate keeps the currency counters and
 * the sound label current. An avatar pick stores a texture in tobeupload, which the waitandupload
 * coroutine polls for, scales down and uploads.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static class GameID
{
	/// <summary>
	/// Built once at static initialisation; ID() reads and writes the serialized GameIDData at this
	/// path.
	/// </summary>
	public static string pathsaveid = Application.persistentDataPath + "/current_userid.dat";

	/// <summary>
	/// Stobj reads ST&lt;GameIDData&gt;.obj again on each use, so after ST&lt;GameIDData&gt;.Reset
	/// the later reads in ID() see whatever Reset installed.
	/// </summary>
	public static GameIDData Stobj => ST<GameIDData>.obj;

	/// <summary>
	/// The ID is the device model and name, with spaces made underscores, followed by four hex
	/// numbers: whole seconds since the epoch above, Time.time in microseconds, and two
	/// System.Random draws.
	/// </summary>
	private static string GenerateUID()
	{
		System.Random random = new System.Random();
		System.DateTime epoch = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double totalSeconds = (System.DateTime.UtcNow - epoch).TotalSeconds;
		string device = SystemInfo.deviceModel + "-" + SystemInfo.deviceName;
		device = device.Replace(" ", "_");
		// Convert.ToInt32 and ToInt64 round their value to the nearest integer before hex
		// formatting. For example, Time.time 2.5 gives 2500000, written as "2625A0".
		// random.Next(100000) is below 100000, so it yields at most "1869F".
		string uid = device + "-" + string.Format("{0:X}", System.Convert.ToInt32(totalSeconds)) + "-" + string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1E+06f)) + "-" + string.Format("{0:X}", random.Next(1000000000)) + "-" + string.Format("{0:X}", random.Next(100000));
		Debug.Log("Generated Unique ID: " + uid);
		return uid;
	}

	/// <summary>
	/// Lookup order is memory, then file, then a new ID. UserID must be non-null, because its
	/// Length is read before any other check.
	/// </summary>
	public static string ID()
	{
		if (Stobj.UserID.Length > 0)
		{
			return Stobj.UserID;
		}
		// A saved file replaces the in-memory singleton with the deserialized object, so the ID
		// returned below is the one from the file.
		if (System.IO.File.Exists(pathsaveid))
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter reader = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using System.IO.FileStream readStream = System.IO.File.Open(pathsaveid, System.IO.FileMode.Open);
			GameIDData reset = (GameIDData)reader.Deserialize(readStream);
			readStream.Close();
			ST<GameIDData>.Reset(reset);
		}
		else
		{
			// With no file, a new ID is generated and the whole GameIDData object is written out,
			// so the next launch takes the file branch.
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter writer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using System.IO.FileStream writeStream = System.IO.File.Create(pathsaveid);
			Stobj.UserID = GenerateUID();
			writer.Serialize(writeStream, Stobj);
			writeStream.Close();
			writeStream.Dispose();
		}
		return Stobj.UserID;
	}
}
public class ProfilePanel : MonoBehaviour
{
	/// <summary>
	/// The toggle handlers fire "in" only from state "free" and "out" only from "setting_idle", so
	/// clicks made while the animator is in any other state do nothing.
	/// </summary>
	private Animator settingAnim;

	/// <summary>
	/// Set from the server response after a successful avatar upload.
	/// </summary>
	public static string currentfbimg = null;

	private GameObject member_fb;

	private GameObject member_line;

	private GameObject member_option;

	private GameObject member_heart_text;

	private GameObject member_button_heart;

	private GameObject member_diamond_text;

	private GameObject member_button_diamond;

	private GameObject member_coin_text;

	private GameObject member_setting;

	private GameObject member_blockinput;

	private GameObject member_user_image;

	private GameObject member_user_name;

	private GameObject member_button_sound;

	private GameObject member_stat;

	private GameObject member_button_lang;

	private GameObject member_en;

	private GameObject member_th;

	private GameObject member_button_invite;

	private GameObject member_button_logout;

	private GameObject member_men_dino;

	private GameObject member_close_option;

	/// <summary>
	/// This static sprite outlives this component, so a later Start reuses it instead of
	/// downloading the avatar again.
	/// </summary>
	public static Sprite fbimg_s;

	/// <summary>
	/// Starts empty, so the first FixedUpdate always writes the sound label and records the current
	/// language.
	/// </summary>
	private string oldlang = string.Empty;

	/// <summary>
	/// The avatar texture waiting to be uploaded; waitandupload polls until it is set and clears it
	/// when done.
	/// </summary>
	private Texture2D tobeupload;

	/// <summary>
	/// Resolves most references by child index under root. Reordering children in that hierarchy
	/// makes these point at the wrong objects or throw.
	/// </summary>
	private void InitVariableUIObject(GameObject root)
	{
		member_option = root.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;
		member_heart_text = root.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject;
		member_button_heart = root.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject.transform.GetChild(1).gameObject;
		member_diamond_text = root.transform.GetChild(0).gameObject.transform.GetChild(5).gameObject.transform.GetChild(0).gameObject;
		member_button_diamond = root.transform.GetChild(0).gameObject.transform.GetChild(5).gameObject.transform.GetChild(1).gameObject;
		member_coin_text = root.transform.GetChild(0).gameObject.transform.GetChild(6).gameObject.transform.GetChild(0).gameObject;
		member_setting = root.transform.GetChild(1).gameObject;
		member_blockinput = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
		member_user_image = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
		member_user_name = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject;
		member_button_sound = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(4).gameObject;
		member_stat = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(4).gameObject.transform.GetChild(1).gameObject;
		member_button_lang = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(5).gameObject;
		member_en = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(5).gameObject.transform.GetChild(1).gameObject;
		member_th = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(5).gameObject.transform.GetChild(2).gameObject;
		member_button_invite = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(6).gameObject;
		member_button_logout = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(7).gameObject;
		member_men_dino = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(9).gameObject;
		member_close_option = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(10).gameObject;
		// FindWithTag returns null when no object has the tag, which is why later uses of these
		// two go through null checks or ?.
		member_fb = GameObject.FindWithTag("fb");
		member_line = GameObject.FindWithTag("line");
		GameObject adsButton = GameObject.Find("adsbutton");
		GameObject settingButton = GameObject.Find("setting2_bot");
		Transform buttonGrid = base.transform.Find("buttongrid");
		// Outside phase 1.5, the ads, setting2_bot and buttongrid objects are hidden. In phase
		// 1.5, the ads button switches scenes and setting2_bot gets the same open/close toggle as
		// the option button.
		if (!SceneMenuMatch3.is_phase1_5)
		{
			if (adsButton != null)
			{
				adsButton.SetActive(value: false);
			}
			if (settingButton != null)
			{
				settingButton.SetActive(value: false);
			}
			if (buttonGrid != null)
			{
				buttonGrid.gameObject.SetActive(value: false);
			}
		}
		else
		{
			if (adsButton != null)
			{
				SceneManage sceneMng = Object.FindObjectOfType<SceneManage>();
				adsButton.GetComponent<Button>().onClick.AddListener(delegate
				{
					sceneMng.SetNextScene("sceneselectads");
				});
			}
			if (settingButton != null)
			{
				// The lambda reads the settingAnim field when clicked, so Start must assign it
				// before any click, which it does right after this method.
				settingButton.GetComponent<Button>().onClick.AddListener(delegate
				{
					Debug.Log(settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free") + " or " + settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"));
					if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free"))
					{
						settingAnim.SetTrigger("in");
					}
					else if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"))
					{
						settingAnim.SetTrigger("out");
					}
				});
			}
		}
		// Without a SceneMenuMatch3 in the scene, the share and ads/settings buttons are hidden
		// whatever the phase. In the phase 1.5 menu, the option button is hidden and the panel
		// opens from setting2_bot instead.
		if (Object.FindObjectOfType(typeof(SceneMenuMatch3)) == null)
		{
			if (member_fb != null)
			{
				member_fb.SetActive(value: false);
			}
			if (member_line != null)
			{
				member_line.SetActive(value: false);
			}
			if (adsButton != null)
			{
				adsButton.SetActive(value: false);
			}
			if (settingButton != null)
			{
				settingButton.SetActive(value: false);
			}
		}
		else if (SceneMenuMatch3.is_phase1_5)
		{
			member_option.SetActive(value: false);
		}
	}

	/// <summary>
	/// Shows a "blackblock" overlay, waits in 0.5 second steps until tobeupload is set, uploads a
	/// scaled copy, then removes the overlay. On Android a static method of a native plugin class
	/// is called first.
	/// </summary>
	private IEnumerator waitandupload(string filename, string data)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.example.velbetec_1010.unitynativeplugin.STARTGALLACT");
			androidJavaClass.CallStatic("set0per", new object[0]);
		}
		Object prefab = PrefabLoader.Load("blackblock", false);
		GameObject cv = Object.Instantiate(prefab) as GameObject;
		while (tobeupload == null)
		{
			yield return new WaitForSeconds(0.5f);
		}
		// Width is fixed at 80 and height keeps the aspect ratio with integer division, e.g.
		// 640x480 gives 80*480/640 = 60. Yielding the upload enumerator makes Unity finish it
		// before the next line runs.
		yield return SceneShopping.UploadTexture(ScaleTexture(tobeupload, 80, 80 * tobeupload.height / tobeupload.width), server_config.SURL_uploadtoprofile, filename, data);
		// The stored avatar URL changes only when the upload left a non-null result in
		// SceneShopping.pptofile.
		if (SceneShopping.pptofile != null)
		{
			User.sUser.fbimg = SceneShopping.pptofile;
			currentfbimg = SceneShopping.pptofile;
		}
		Debug.Log("dotaxx" + User.sUser.fbimg);
		// Cleared so that a later upload waits for its own texture.
		tobeupload = null;
		Object.Destroy(cv);
	}

	/// <summary>
	/// Each target pixel samples the source bilinearly at normalized (j/width, i/height). For width
	/// 80, u runs from 0 to 0.9875. The source must be CPU-readable for GetPixelBilinear, and Apply
	/// pushes the written pixels to the GPU.
	/// </summary>
	public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
		float stepX = 1f / result.width;
		float stepY = 1f / result.height;
		for (int i = 0; i < result.height; i++)
		{
			for (int j = 0; j < result.width; j++)
			{
				Color pixelBilinear = source.GetPixelBilinear(stepX * j, stepY * i);
				result.SetPixel(j, i, pixelBilinear);
			}
		}
		result.Apply();
		return result;
	}

	/// <summary>
	/// Loads the SceneShopDiamond scene when the bundle shop is off. Otherwise it opens the
	/// in-place diamond purchase and passes on the optional completion callback.
	/// </summary>
	public static void opendiamondshop(SceneManage sceneMng, SceneShopDiamond2.OnShopDoneEvent Onshopdone_ = null)
	{
		if (!SceneMenuMatch3.isenablebundleshop)
		{
			sceneMng.SetNextScene("SceneShopDiamond");
		}
		else
		{
			SceneShopDiamond2.gobuydaimond(Onshopdone_);
		}
	}

	/// <summary>
	/// Order matters: UI references must exist before settingAnim is taken from member_setting and
	/// before any listener is added.
	/// </summary>
	private void Start()
	{
		InitVariableUIObject(GameObject.Find("CanvasProfile"));
		settingAnim = member_setting.GetComponent<Animator>();
		SceneManage sceneMng = Object.FindObjectOfType<SceneManage>();
		// For guests, the logout button's label is switched to the "Register" term, and its click
		// handler below branches the same way.
		if (User.sUser != null && User.sUser.is_guest == 1)
		{
			GameObject logoutLabel = member_button_logout.transform.GetChild(0).gameObject;
			logoutLabel.GetComponent<Localize>().SetTerm("Register", null);
		}
		member_button_heart.GetComponent<Button>().onClick.AddListener(delegate
		{
			sceneMng.SetNextScene("SceneShopHeart");
		});
		member_button_diamond.GetComponent<Button>().onClick.AddListener(delegate
		{
			opendiamondshop(sceneMng);
		});
		member_option.GetComponent<Button>().onClick.AddListener(delegate
		{
			Debug.Log(settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free") + " or " + settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"));
			if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free"))
			{
				settingAnim.SetTrigger("in");
			}
			else if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"))
			{
				settingAnim.SetTrigger("out");
			}
		});
		member_close_option.GetComponent<Button>().onClick.AddListener(delegate
		{
			Debug.Log(settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free") + " or " + settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"));
			if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("free"))
			{
				settingAnim.SetTrigger("in");
			}
			else if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"))
			{
				settingAnim.SetTrigger("out");
			}
		});
		// The input blocker behind the panel can only close it, never open it.
		member_blockinput.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (settingAnim.GetCurrentAnimatorStateInfo(0).IsName("setting_idle"))
			{
				settingAnim.SetTrigger("out");
			}
		});
		// A cached sprite is used directly. Otherwise the avatar is downloaded only when the user
		// has a non-empty image URL.
		if (User.sUser != null)
		{
			if (fbimg_s == null)
			{
				if (User.sUser.fbimg != null && !User.sUser.fbimg.Equals(string.Empty))
				{
					StartCoroutine(LoadFBImage(member_user_image.GetComponent<Image>()));
				}
			}
			else
			{
				member_user_image.GetComponent<Image>().sprite = fbimg_s;
			}
			member_user_name.GetComponent<Text>().text = User.sUser.username;
		}
		// Only in phase 1.5 can the avatar be clicked to open a file chooser, whose delegate
		// receives the picked path, sprite and texture.
		if (SceneMenuMatch3.is_phase1_5)
		{
			if (member_user_image.GetComponent<Button>() != null)
			{
				member_user_image.GetComponent<Button>().onClick.AddListener(delegate
				{
					Object chooserPrefab = PrefabLoader.Load("filechosser", true);
					GameObject chooser = Object.Instantiate(chooserPrefab) as GameObject;
					GameObject chooserPanel = chooser.transform.GetChild(0).gameObject;
					chooserPanel.GetComponent<filesbrowers>().myDelegate = delegate(string apath, Sprite asprite, Texture2D tex)
					{
						// Cleared first so that the upload started below cannot pick up a texture
						// left from an earlier choice.
						tobeupload = null;
						// A null sprite or the "_loading_555" placeholder means the image is not
						// ready yet. It is loaded from the path under an overlay, and the upload
						// starts in the load callback.
						if (asprite == null || asprite.name == "_loading_555")
						{
							Debug.Log("dota40: + loading555");
							Object blockerPrefab = PrefabLoader.Load("blackblock", false);
							GameObject blocker = Object.Instantiate(blockerPrefab) as GameObject;
							StartCoroutine(filesbrowers.loadmorepic(member_user_image.GetComponent<Image>(), apath, delegate(Texture2D atexture)
							{
								fbimg_s = member_user_image.GetComponent<Image>().sprite;
								tobeupload = atexture;
								// The upload body is a small JSON object carrying the saved
								// session token.
								string data = "{\"token\":\"" + UserSaveGameData.Config.Token + "\"}";
								StartCoroutine(waitandupload("profile.png", data));
								Object.Destroy(blocker);
							}));
						}
						else
						{
							member_user_image.GetComponent<Image>().sprite = asprite;
							fbimg_s = asprite;
							tobeupload = tex;
							string uploadData = "{\"token\":\"" + UserSaveGameData.Config.Token + "\"}";
							StartCoroutine(waitandupload("profile.png", uploadData));
						}
					};
				});
			}
		}
		else
		{
			// Outside phase 1.5 the avatar Button is disabled. Unlike the branch above, this
			// assumes the component exists.
			member_user_image.GetComponent<Button>().enabled = false;
		}
		member_men_dino.GetComponent<Button>().onClick.AddListener(delegate
		{
			settingAnim.SetTrigger("out");
		});
		// Guests are asked to register and sent to SceneTitle with the email registration flag
		// set. Other users confirm logout, which signs out of Facebook if logged in, clears the
		// saved token and returns to SceneTitle.
		member_button_logout.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (User.sUser != null && User.sUser.is_guest == 1)
			{
				ShowMessageBox.ShowMessage("wanttoregist", null, delegate(ShowMessageBox pMsg)
				{
					sceneMng.SetNextScene("SceneTitle");
					SceneTitleMatch3.showemailregist = true;
					pMsg.Close();
				}, delegate(ShowMessageBox pMsg)
				{
					pMsg.Close();
				}, null, "Yes", "No", "OK", null);
			}
			else
			{
				ShowMessageBox.ShowMessage("wanttologout", null, delegate(ShowMessageBox pMsg)
				{
					if (FBManager.IsFBLoggedIn)
					{
						FBManager.Obj.FBLogout();
					}
					UserSaveGameData.Config.Token = null;
					sceneMng.SetNextScene("SceneTitle");
					pMsg.Close();
				}, delegate(ShowMessageBox pMsg)
				{
					pMsg.Close();
				}, null, "Yes", "No", "OK", null);
			}
		});
		// Each TryGetTermTranslation falls back to the literal English word when the term has no
		// translation.
		if (UserSaveGameData.Config.MusicOpen)
		{
			string onLabel = "On";
			bool onFound = LocalizationManager.TryGetTermTranslation("On", out onLabel);
			if (!onFound)
			{
				onLabel = "On";
			}
			member_stat.GetComponent<Text>().text = onLabel;
		}
		else
		{
			string offLabel = "Off";
			bool offFound = LocalizationManager.TryGetTermTranslation("Off", out offLabel);
			if (!offFound)
			{
				offLabel = "Off";
			}
			member_stat.GetComponent<Text>().text = offLabel;
		}
		// A single toggle switches music and sound effects together, keyed on MusicOpen.
		member_button_sound.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (UserSaveGameData.Config.MusicOpen)
			{
				UserSaveGameData.Config.MusicOpen = false;
				UserSaveGameData.Config.SoundOpen = false;
				Debug.Log("sound off");
				string offText = "Off";
				bool offTextFound = LocalizationManager.TryGetTermTranslation("Off", out offText);
				if (!offTextFound)
				{
					offText = "Off";
				}
				member_stat.GetComponent<Text>().text = offText;
			}
			else
			{
				UserSaveGameData.Config.MusicOpen = true;
				UserSaveGameData.Config.SoundOpen = true;
				Debug.Log("sound on");
				string onText = "On";
				bool onTextFound = LocalizationManager.TryGetTermTranslation("On", out onText);
				if (!onTextFound)
				{
					onText = "On";
				}
				member_stat.GetComponent<Text>().text = onText;
			}
		});
		// Any language other than "English" shows the Thai indicator.
		if (LocalizationManager.CurrentLanguage.Equals("English"))
		{
			member_th.SetActive(value: false);
			member_en.SetActive(value: true);
		}
		else
		{
			member_th.SetActive(value: true);
			member_en.SetActive(value: false);
		}
		// The choice is saved in the config and applied live. FixedUpdate then sees the changed
		// language and relabels the sound state.
		member_button_lang.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (LocalizationManager.CurrentLanguage.Equals("English"))
			{
				UserSaveGameData.Config.Language = "Thai";
				LocalizationManager.CurrentLanguage = "Thai";
				member_th.SetActive(value: true);
				member_en.SetActive(value: false);
			}
			else
			{
				UserSaveGameData.Config.Language = "English";
				LocalizationManager.CurrentLanguage = "English";
				member_th.SetActive(value: false);
				member_en.SetActive(value: true);
			}
		});
		// Any share that is not cancelled and has no error is rewarded with getsomemoredaimond(1),
		// with or without a PostId.
		member_button_invite.GetComponent<Button>().onClick.AddListener(delegate
		{
			Debug.Log("dotashare urlx" + server_config.SURL);
			FBManager.Obj.FeedShare(SceneMenuMatch3.share_url + "&source=fb", "Dino Monster", "Come get the prices", "Play the game and earn real items.\nPlay Dino Monster.", string.Empty, delegate(IShareResult result)
			{
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					Debug.Log("ShareLink Error: " + result.Error);
				}
				else if (!string.IsNullOrEmpty(result.PostId))
				{
					StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1, null));
					Debug.Log(result.PostId);
				}
				else
				{
					StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1, null));
					Debug.Log("ShareLink success!");
				}
			});
		});
		member_fb?.GetComponent<Button>().onClick.AddListener(delegate
		{
			Debug.Log("dotashare urlx" + server_config.SURL);
			FBManager.Obj.FeedShare(SceneMenuMatch3.share_url + "&source=fb", "Dino Monster", "Come get the prices", "Play the game and earn real items.\nPlay Dino Monster.", string.Empty, delegate(IShareResult result)
			{
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					Debug.Log("ShareLink Error: " + result.Error);
				}
				else if (!string.IsNullOrEmpty(result.PostId))
				{
					StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1, null));
					Debug.Log(result.PostId);
				}
				else
				{
					StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1, null));
					Debug.Log("ShareLink success!");
				}
			});
		});
		member_line?.GetComponent<Button>().onClick.AddListener(delegate
		{
			Debug.Log("dotashare urlx" + server_config.SURL);
			// The share link is URL-escaped and passed as the message text of a LINE URL. The
			// reward call with 0 runs right after opening it, with no result to check.
			string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(SceneMenuMatch3.share_url + "&source=line");
			Application.OpenURL(url);
			StartCoroutine(SceneMenuMatch3.getsomemoredaimond(0, null));
		});
	}

	/// <summary>
	/// Runs every physics step. Counters are rewritten from User.Obj each time, and the sound label
	/// only when the language differs from oldlang.
	/// </summary>
	private void FixedUpdate()
	{
		member_diamond_text.GetComponent<Text>().text = string.Empty + User.Obj(null).diamond;
		member_coin_text.GetComponent<Text>().text = string.Empty + User.Obj(null).coin;
		member_heart_text.GetComponent<Text>().text = string.Empty + User.Obj(null).energy;
		if (!(oldlang == LocalizationManager.CurrentLanguage))
		{
			if (!UserSaveGameData.Config.MusicOpen)
			{
				string offLabel = "Off";
				bool offFound = LocalizationManager.TryGetTermTranslation("Off", out offLabel);
				if (!offFound)
				{
					offLabel = "Off";
				}
				member_stat.GetComponent<Text>().text = offLabel;
			}
			else
			{
				string onLabel = "On";
				bool onFound = LocalizationManager.TryGetTermTranslation("On", out onLabel);
				if (!onFound)
				{
					onLabel = "On";
				}
				member_stat.GetComponent<Text>().text = onLabel;
			}
			oldlang = LocalizationManager.CurrentLanguage;
		}
	}

	/// <summary>
	/// Adds "?type=normal" to Graph API picture URLs that lack it, so repeated calls do not append
	/// it twice. The download becomes a centre-pivot sprite at 100 pixels per unit and is cached in
	/// fbimg_s. On error the image stays unchanged and the request is still disposed.
	/// </summary>
	private IEnumerator LoadFBImage(Image userimage)
	{
		if (!User.sUser.fbimg.Contains("?type=normal") && User.sUser.fbimg.Contains("graph.facebook.com"))
		{
			User.sUser.fbimg += "?type=normal";
		}
		Debug.Log("FBIMAGE" + User.sUser.fbimg);
		WWW www = new WWW(User.sUser.fbimg);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			Texture2D texture = www.texture;
			Sprite sprite = new Sprite();
			sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
			fbimg_s = sprite;
			userimage.sprite = sprite;
			www.LoadImageIntoTexture(userimage.sprite.texture);
		}
		www.Dispose();
	}
}
