/*
 * Builds the stage-select map and sends the player into a chosen stage. Start clones a
 * stage-button prefab onto each unlocked stage placeholder, wires the back and diamond-shop
 * buttons, then starts loadstars. loadstars posts the saved token to the server and, on success,
 * colours each button's star icons and shows a reward icon on three-star stages. Clicking a stage
 * button requests a game start, copies the returned game and stage data into ScenePlayMatch3's
 * static fields, and switches scene. FixedUpdate clicks the newest button once in auto-play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class scenemap : MonoBehaviour {

		public Sprite item1;
		public Sprite item2;
		public Sprite item3;
		public Sprite item4;
		public Sprite item5;

		public Sprite coin;
		public Sprite diamond;
		public Sprite energy;

		/// <summary>
		/// Three levels under this object's first child; its child 0 is the diamond-shop button,
		/// and children 1 onward mark stage positions.
		/// </summary>
		Transform contents;
		/// <summary>
		/// Created stage buttons in ascending stage order, unlocked stages only, so the last entry
		/// is the highest unlocked stage.
		/// </summary>
		List<GameObject> buttonlist;
		float m_fTime;
		bool autoNext;

		IEnumerator loadstars ()
		{
				string url = server_config.SURL + "?cmd=loadstageinfo";
				JSONObject js = new JSONObject ();
				js.AddField ("token", UserSaveGameData.Config.Token);

				WWWForm wwwf = new WWWForm ();
				wwwf.AddField ("data", js.ToString ());
				WWW www = new WWW (url, wwwf);
				yield return www;
				ZSResponse pResult = ZSResponse.Decode (www.text);
				// Child 2 is hidden as soon as any response arrives, whether or not the status is
				// 1.
				this.transform.GetChild (2).gameObject.SetActive (false);
				if (pResult.status == 1) {					
						Star[] stars = pResult.data.stars;					
						User.Obj (pResult.data.user);
						// Stars are paired with buttons by list position, not by their stage
						// field, and the loop stops at the shorter list.
						for (int i = 0; i < stars.Length && i < buttonlist.Count; i++) {	

								int stage = stars [i].stage - 1;
								int star = stars [i].star;
								if (stars [i].reward != null && star == 3) {
										var cur = stars [i].reward;
										if (cur == null) {
												continue;
										}
										// The sprite goes to the largest amount, and strict
										// comparisons let earlier kinds win ties: coin 50, diamond
										// 50, energy 10 keeps the coin sprite. If every amount is
										// zero, no sprite is set but the icon is still shown.
										int max = 0;
										var image_reward = buttonlist [i].transform.GetChild (2).GetChild (1).gameObject.GetComponent<UnityEngine.UI.Image> ();

										if (cur.coin > 0) {
												image_reward.sprite = coin;
												max = cur.coin;
										}
										if (cur.diamond > max) {
												image_reward.sprite = diamond;
												max = cur.diamond;
										}
										if (cur.energy > max) {
												image_reward.sprite = energy;
												max = cur.energy;
										}
										if (cur.item1 > max) {
												image_reward.sprite = item1;
												max = cur.item1;
										}
										if (cur.item2 > max) {
												image_reward.sprite = item2;
												max = cur.item2;
										}
										if (cur.item3 > max) {
												image_reward.sprite = item3;
												max = cur.item3;
										}
										if (cur.item4 > max) {
												image_reward.sprite = item4;
												max = cur.item4;
										}
										if (cur.item5 > max) {
												image_reward.sprite = item5;
												max = cur.item5;
										}

										buttonlist [i].transform.GetChild (2).GetChild (1).gameObject.SetActive (true);
								}
								var spanel = buttonlist [i].transform.GetChild (1);

								// The first star children turn white and the rest black: star 2
								// over three icons gives white, white, black.
								for (int s = 0; s < spanel.childCount; s++) {
										if (s < star) {
												spanel.GetChild (s).gameObject.GetComponent<UnityEngine.UI.Image> ().color = Color.white;
										} else {
												spanel.GetChild (s).gameObject.GetComponent<UnityEngine.UI.Image> ().color = Color.black;
										}

								}
						}
				} 
		}

		// Use this for initialization
		void Start ()
		{		
				buttonlist = new List<GameObject> ();
				var itembutton = PrefabLoader.Load ("stagebutton/stagebutton", true);
				
				contents = this.transform.GetChild (0).GetChild (0).GetChild (0);
				//back button
				this.transform.GetChild (1).gameObject.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => {
						this.gameObject.GetComponent<SceneManage> ().SetNextScene ("SceneMenu");
				});


				int childscount = contents.childCount;

				contents.GetChild (0).gameObject.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (() => {
						SceneShopDiamond.istomap2 = true;
						ProfilePanel.opendiamondshop (this.gameObject.GetComponent<SceneManage> (), null);
				});

				// The loop starts at 1 because child 0 is the shop button. Every placeholder is
				// hidden, and a button replaces it only when the stage is unlocked. Stage 1 is
				// always shown.
				for (int i=1; i<childscount; i++) {
						contents.GetChild (i).gameObject.SetActive (false);
						// This local copy gives each click handler its own stage number. Capturing
						// i directly would give every handler the value i has after the loop.
						int stagenumber = i;


						if ((User.sUser.max_stage >= stagenumber || stagenumber == 1)) {

								GameObject ins = Object.Instantiate (itembutton) as GameObject; 
								buttonlist.Add (ins);
								ins.transform.parent = contents;
								string astr = ins.transform.GetChild (0).gameObject.GetComponent<UnityEngine.UI.Text> ().text;
								// The prefab text's "/d" becomes the stage number, so "Stage /d"
								// reads "Stage 3".
								ins.transform.GetChild (0).gameObject.GetComponent<UnityEngine.UI.Text> ().text = astr.Replace ("/d", "" + (stagenumber));
								ins.transform.localPosition = contents.GetChild (i).transform.localPosition;
								ins.transform.localScale = contents.GetChild (i).transform.localScale;
										
										ins.GetComponent<UnityEngine.UI.Button>().onClick.AddListener (() => {

										new SConnect (new RQGameStart (UserSaveGameData.Config.Token, stagenumber), new OnConnectionSuccessResult ((ZSResponse pResponse) => {
												// The stored token is replaced only when the server
												// sends a non-empty one.
												if (pResponse.data.token != null && pResponse.data.token != string.Empty) {
														UserSaveGameData.Config.Token = pResponse.data.token;
												}
												if (pResponse.data.user != null) {
														User.Obj (pResponse.data.user);
												}

												ScenePlayMatch3.m_pGame = pResponse.data.game;
												ScenePlayMatch3.m_stage = pResponse.data.stage;
												ScenePlayMatch3.m_nCoinInStage = ScenePlayMatch3.m_pGame.coininstage;
												ScenePlayMatch3.m_nTypeHeroes = ScenePlayMatch3.m_pGame.findchar;
												if (pResponse.data.stage != null) {
														ScenePlayMatch3.jsstageconfig = new JSONObject (pResponse.data.stage.config_file);
														Debug.Log ("goto stage" + stagenumber + ", num" + pResponse.data.stage.ndino + ",," + ScenePlayMatch3.m_pGame.findchar);
												} else {
														// The config is cleared so that a previous stage's
														// config is not carried into this one.
														ScenePlayMatch3.jsstageconfig = null;
												}
												this.gameObject.GetComponent<SceneManage> ().SetNextScene ("SceneStoryStart");
										}), true);
										
							
						});
				}
				}
				// Started last because loadstars indexes buttonlist, which must already be filled.
				StartCoroutine ("loadstars");	
		}

		void FixedUpdate ()
		{
				m_fTime += Time.deltaTime;
				// In auto-play, once more than 5 seconds have accumulated, the newest stage button's
				// click runs exactly once; autoNext blocks repeats.
				if (M3Table.sAutoPlay && m_fTime > 5 && !autoNext) {
						autoNext = true;
						buttonlist [buttonlist.Count - 1].GetComponent<Button> ().onClick.Invoke ();
				}
		}

}
