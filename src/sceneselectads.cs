/*
 * Runs a rewards screen with buttons to open the ad list, watch a rewarded video, share to
 * Facebook or through a messaging link, and follow a page, plus a bottom banner. Start looks up
 * the scene objects by name, wires the buttons, loads the banner and fetches the counters through
 * updateleft. Reward actions report to the server through SConnect or
 * SceneMenuMatch3.getsomemoredaimond, and their completion calls updateleft so the counters match
 * the server. The rewarded-video singleton is subscribed once and unsubscribed in OnDestroy.
 */
using UnityEngine.UI;
using UnityEngine;
using GoogleMobileAds.Api;
public class sceneselectads : MonoBehaviour {
	public static string adUnitIdinter = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private string adUnitIdvdo = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
	public static string admobID = "YOUR_BANNER_AD_UNIT_ID";
	public static string gameID = "YOUR_GAME_ID";
	private	Button mlist;
	private	Button mVdo;
	private	Button mback;
	private	Button mSharefb;
		
	private GameObject loadingxxxx;



	private GameObject vedocantload;

	private Button mShareline;
	private Button mFollowFB;
	string url_follow = "https://social.example/game-page/";
	private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// Set after the first subscription; RewardBasedVideoAd.Instance is shared, so a second click
	/// would otherwise attach every handler again and fire each one twice.
	/// </summary>
	private bool hassetlistenner;
	private GoogleMobileAds.Api.BannerView bannerView;
			void Start () {

	

		// GameObject.Find does not return inactive objects, so these panels are looked up first
		// and hidden only afterwards.
		vedocantload = GameObject.Find ("vedocantload");
		vedocantload.SetActive (false);
		loadingxxxx = GameObject.Find ("loadingxxxx");
		mlist = GameObject.Find ("myads").GetComponent<Button> ();
		mVdo = GameObject.Find ("vdoads").GetComponent<Button> ();
		mback = GameObject.Find ("backbtn").GetComponent<Button> ();
		mSharefb = GameObject.Find ("sharefb").GetComponent<Button> ();
		mShareline = GameObject.Find ("shareline").GetComponent<Button> ();
		mFollowFB = GameObject.Find ("followfb").GetComponent<Button> ();

		loadingxxxx.SetActive (false);
		// The loading overlay stays up until either the loaded handler or the failed handler hides
		// it.
		mVdo.onClick.AddListener (delegate ()

			{




				loadingxxxx.SetActive (true);
				RequestRewardBasedVideo ();
			});




		mback.onClick.AddListener(delegate() {gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");});



			mlist.onClick.AddListener(delegate() {gameObject.GetComponent<SceneManage>().SetNextScene("sceneadslist");});

		mSharefb.onClick.AddListener (delegate {

			// This overlay is shown during the share and destroyed in the share callback.
			var tmp_go = PrefabLoader.Load ("ui/ShowConnection") as GameObject;
			GameObject go = Instantiate (tmp_go);


			Debug.Log ("dotashare urlx"+ server_config.SURL);
			FBManager.Obj.FeedShare (
				SceneMenuMatch3.share_url+"&source=fb",
				"Dino Monster",
				"Come get the prices",
				"Play the game and earn real items.\nPlay Dino Monster.",
				string.Empty,
      	delegate (Facebook.Unity.IShareResult result) {

					Destroy(go);
					// Cancelled or failed shares only log, while both other branches claim the
					// same reward with code 1.
					if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
						Debug.Log("ShareLink Error: "+result.Error);
					} 
					else if (!string.IsNullOrEmpty(result.PostId)) {
						// Print post identifier of the shared content
						StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1,delegate() {
							updateleft();
						})); 
						Debug.Log(result.PostId);
					}else{
						StartCoroutine(SceneMenuMatch3.getsomemoredaimond(1,delegate() {
							updateleft();
						}));
						Debug.Log("ShareLink success!");
					}
				});





		});
		mShareline.onClick.AddListener (delegate {
			Debug.Log ("dotashare urlx"+ server_config.SURL);
			// Builds a share URL around the escaped game link; the reward request with code 0
			// starts right away, without waiting for the user to send anything.
			string sharetext = "http://line.me/R/msg/text/?" + WWW.EscapeURL (SceneMenuMatch3.share_url+"&source=line");
			Application.OpenURL (sharetext);
			StartCoroutine(SceneMenuMatch3.getsomemoredaimond(0,delegate() {
				updateleft();
			}));
		});


		mFollowFB.onClick.AddListener (delegate {
			Application.OpenURL (url_follow);
			// Follows the same pattern with code 2 for following the page.
			StartCoroutine(SceneMenuMatch3.getsomemoredaimond(2,delegate() {
				updateleft();
			}));
		});


		RequestBanner ();
		updateleft ();
	}




	void updateleft(){
	// Fetches the current counts; each button's parent has rows at children 1 and 2 whose child 1
	// is a Text, filled with the plain values and the _d values respectively.
	new SConnect(new RQAdsmeta(UserSaveGameData.Config.Token) ,delegate (ZSResponse pResponse) {

			User.Obj(pResponse.data.user);

			if(pResponse.data.meta_ads != null){
				Meta_ads mats = pResponse.data.meta_ads;
				// The follow button opens whichever address the server last sent.
				url_follow = mats.fb_to_follow;
				mlist.transform.parent.GetChild (1).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.maxdooads;
				mVdo.transform.parent.GetChild (1).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.RewardBasedVideoRewarded;
				mSharefb.transform.parent.GetChild (1).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.sharefb;
				mShareline.transform.parent.GetChild (1).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.shareline;
				mFollowFB.transform.parent.GetChild (1).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.followfb;

				mlist.transform.parent.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.maxdooads_d;
				mVdo.transform.parent.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.RewardBasedVideoRewarded_d;
				mSharefb.transform.parent.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.sharefb_d;
				mShareline.transform.parent.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.shareline_d;
				mFollowFB.transform.parent.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = "" + mats.followfb_d;
			}
		},true,null,null,1);
	}
	void Update () {
		
	}
	private void RequestRewardBasedVideo()
	{
		rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
		if (!hassetlistenner){

			// OnAdLoaded and OnAdFailedToLoad pair with the loading overlay, and OnAdRewarded
			// claims the reward.
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoloadedFAIL;
			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoloaded;
			// Called when the user should be rewarded for watching a video.
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			hassetlistenner = true;
		}





		AdRequest request = new AdRequest.Builder().Build();
		// A new request is made on every click, even after earlier ads have loaded.
		rewardBasedVideo.LoadAd(request, adUnitIdvdo);
	}

	void OnDestroy()
	{

		// Handlers must be removed from the shared instance so they do not run against this
		// destroyed scene's objects.
		if (rewardBasedVideo!=null) {
			rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoloadedFAIL;

			// Called when the user should be rewarded for watching a video.
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoloaded;
		}


		if (bannerView!=null) {
			bannerView.Destroy();
		}


	}
	public void HandleRewardBasedVideoloadedFAIL(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
	{
		loadingxxxx.SetActive (false);
		showtryagain();
	}

	void showtryagain(){
		vedocantload.SetActive (true);
	}
	public void HandleRewardBasedVideoloaded(object sender, System.EventArgs args)
	{
		// Shows the ad as soon as it loads.
		rewardBasedVideo.Show();
		loadingxxxx.SetActive (false);
   }


	public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
	{
		
		

		var type = args.Type;
		var amount = args.Amount;
		print("User rewarded with: " + amount.ToString() + " " + type);

		getreward ("RewardBasedVideoRewarded");


	}






	/// <summary>
	/// Sends the reward tag; when the response carries no stage_reward, the no_more_free_r message
	/// is shown, and the counters refresh either way.
	/// </summary>
	void getreward(string tag){




		new SConnect(new RQadmobclicked(UserSaveGameData.Config.Token ,tag) ,delegate (ZSResponse pResponse) {

			User.Obj(pResponse.data.user);

			if(pResponse.data.stage_reward == null)
			{
				ShowMessageBox.ShowMessage("no_more_free_r",delegate(ShowMessageBox pMsg) {


					pMsg.Close();
				});
			}

			updateleft();


		},true,null,null,1);

	}

	void RequestBanner()
	{
		bannerView = new BannerView(admobID, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();

		// Subscribed before LoadAd; a tap that leaves the app reports the banner tag and shows the
		// same no-reward message as getreward.
		bannerView.OnAdLeavingApplication += delegate(object sender, System.EventArgs args) {

			Debug.Log("dota10: ads clicked");
			new SConnect(new RQadmobclicked(UserSaveGameData.Config.Token,"banner") ,delegate (ZSResponse pResponse) {

				User.Obj(pResponse.data.user);

				if(pResponse.data.stage_reward == null)
				{
					ShowMessageBox.ShowMessage("no_more_free_r",delegate(ShowMessageBox pMsg) {

						SoundManage.PlaySoundByName("SOUND/TICK");
						pMsg.Close();
					});
				}

			},true,null,null,1);
		};
		bannerView.LoadAd(request);
	}

}
