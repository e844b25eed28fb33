/*
 * Shows one advertisement full screen in landscape, either as a downloaded image with a countdown
 * or as a streamed video, then reports the view to the server and moves to the next scene. Callers
 * set the static fields (adsvertisement, adsID, isimage, imageurl or url, isgotoshop) before the
 * scene loads, and Start reads them. Update, for images, or the video coroutine then sends a
 * single RQAdsReport. Both the success path and the failure path change scene, picking the shop
 * scene when isgotoshop was set on entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;

public class advertisepage : MonoBehaviour {

	/// <summary>
	/// Start reads this once into gotos and then clears it, so a later ad page does not inherit the
	/// shop destination.
	/// </summary>
	public static bool isgotoshop;


	public static string imageurl = "https://www.killping.com/blog/wp-content/uploads/2015/11/dota2-character.jpg";
	public static string url = "http://files.example/ads/sample.mp4";
	public static AdsList adsvertisement;
	public static int adsID;

	public static int isimage;

	public GameObject texttodraw;

	float starttime;
	bool haspback;

	/// <summary>
	/// Strips backslashes and one surrounding pair of double quotes from the image address,
	/// downloads it, and turns the texture into a full-size sprite pivoted at its centre on the
	/// given Image.
	/// </summary>
	IEnumerator loadmorepic (Image i,string img){

		img = img.Replace ("\\", string.Empty);
		if (img.StartsWith ("\"")) {

			img = img.Substring (1, img.Length - 1);
		}
		if (img [img.Length - 1].CompareTo('\"')==0) {
			img = img.Substring (0, img.Length - 1);
		}

		print (img);

		print (img);
		WWW www = new WWW(img);





		// yield until the download is completed
		yield return www;

		// check if there's any error
		if (string.IsNullOrEmpty( www.error)) {
			// get the downloaded texture

			Texture2D texs  =  www.texture;


			if (texs!=null){

				i.color = new Color(255,255,255,255);

				Sprite mysprite = 	 Sprite.Create (texs, new Rect (0, 0, texs.width, texs.height), new Vector2 (0.5f, 0.5f), 100.0f);

				i.sprite = mysprite;
			}
		}
	}

	public static float maxtime = 10f;
	void Start () {

		// Copy before clearing, because the callbacks that run after the ad finishes choose the
		// next scene from gotos.
		gotos = isgotoshop;
		isgotoshop = false;
		sceneads.ads = adsvertisement;
		// Replaces the default ten seconds with the ad's own length, which both the image
		// countdown and the Android watch check use.
		maxtime = adsvertisement.lenghtsecond;

		Screen.orientation = ScreenOrientation.Landscape;
		// The layout of this object's children is assumed: child 3 holds the countdown text and
		// child 2 the Image.
		texttodraw = 		transform.GetChild (3).gameObject;	

			if (isimage == 1) {

				// starttime is set only for image ads, and Update measures the countdown from it.
				starttime = Time.time;
				Image i = transform.GetChild (2).gameObject.GetComponent<Image> ();
				StartCoroutine(loadmorepic(i,imageurl));
			} else {
				texttodraw.SetActive (false);
				StartCoroutine (PlayStreamingVideo (url,adsID));
			}
	}



	IEnumerator PlayStreamingVideo (string URL ,int adsID)
	{

		float timevdostart = Time.realtimeSinceStartup;
		Screen.orientation = ScreenOrientation.Landscape;
		// Polls each frame until the reported resolution is wider than tall, so playback starts in
		// landscape.
		while(Screen.currentResolution.height > Screen.currentResolution.width) //DO NOT add ";" here!!!
		{
			yield return null; //wait for orientation change
		}


		Handheld.PlayFullScreenMovie(URL,Color.black ,FullScreenMovieControlMode.Hidden,FullScreenMovieScalingMode.AspectFit);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		float timevend =Time.realtimeSinceStartup;

		// Wall time spanned by the playback call and the two frames after it.
		float deftime =  timevend -timevdostart;

		bool hasend = true;
		if (Application.platform==RuntimePlatform.Android) {
			// On Android the view counts only if that span reached the ad length; for example,
			// 12.3 s for a 15 s ad gives false and skips the report.
			hasend= (deftime) >=(adsvertisement.lenghtsecond);

		}
		yield return new WaitForSeconds (0.05f);
		// Pressing back at any point during playback also skips the report.
		if (!haspback && hasend) {
			new SConnect(new RQAdsReport(UserSaveGameData.Config.Token  ,adsID) ,delegate (ZSResponse pResponse) {

				if(pResponse.data != null)
				{
					User.Obj(pResponse.data.user);
					if (pResponse.data.isfinal == 1) {
						SceneMenuMatch3.havetoshowfulldi = true;
					}

				}


				gameObject.GetComponent<SceneManage>().SetNextScene(gotos? "SceneShopHeart" : "SceneADS");
				isgotoshop = false;
			},true,delegate (ZSResponse pERROR) {

				// Only this error name shows the server's message, but every error still leaves
				// the page.
				if(pERROR.error_name == "tryanother_exceed"){
					justalert(pERROR);
				}
				goback();
			},delegate(string pError) {
				goback();
			},1);
		}else{
			Debug.Log("RAGE QUIT"+timevdostart+" - "+timevend +"  = "+deftime +", hitback "+haspback);
			goback();
		}
	}
	bool gotos;
	/// <summary>
	/// Picks the English message when the current language is English, otherwise friendly_msg_th.
	/// </summary>
	public static void justalert(ZSResponse pERR){
		ShowMessageBox.ShowMessage(I2.Loc.LocalizationManager.CurrentLanguage.Equals("English")? pERR.friendly_msg_en: pERR.friendly_msg_th,delegate(ShowMessageBox pMsg) {
			SoundManage.PlaySoundByName("SOUND/TICK");
			pMsg.Close();
		});
	}
	void goback(){


		gameObject.GetComponent<SceneManage>().SetNextScene(gotos? "SceneShopHeart" : "SceneADS");
		isgotoshop = false;
	}

	/// <summary>
	/// Guards the image report so it is sent once, not again on each later frame.
	/// </summary>
	bool hasrequest;
	// Update is called once per frame
	void Update () {

		if (Application.platform==RuntimePlatform.Android) {

			if(Input.GetKey(KeyCode.Escape))
			{
				Debug.Log("RAGE QUIT"+": press back");
				// The return skips the countdown for this frame; for video ads the flag also stops
				// the report.
				haspback = true;
				return;
			}
		}


		float time = Time.time - starttime;
		float timeout = maxtime - time;

		if (isimage == 1) {
			// Example: maxtime 10 and starttime 3.0 reach timeout 0 at Time.time 13.0, which is
			// when the report goes out.
			if (timeout <= 0 && !hasrequest) {
				hasrequest = true;
				new SConnect(new RQAdsReport(UserSaveGameData.Config.Token,adsID) ,delegate (ZSResponse pResponse) {





					if(pResponse.data != null)
					{
						User.Obj(pResponse.data.user);
						if (pResponse.data.isfinal == 1) {
							SceneMenuMatch3.havetoshowfulldi = true;
						}

					}


					goback();
				},true,
					delegate (ZSResponse pfail) {

						if(pfail.error_name == "tryanother_exceed"){
							justalert(pfail);
						}
						goback();


				},delegate(string pERROR) {
					goback();
				},1);
			}
		}

		if (isimage==1) {

			// Truncates and clamps the value: timeout 4.6 shows "skip in 4 secs", and any negative
			// value shows 0.
			texttodraw.GetComponent<Text> ().text = "skip in " + (int)(timeout>0?timeout:0) + " secs";
		}
	}

	void OnDestroy(){
		// Undoes the forced landscape for the next scene.
		Screen.orientation = ScreenOrientation.Portrait;
	}


}
