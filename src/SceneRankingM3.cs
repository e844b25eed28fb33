/*
 * Runs a leaderboard screen. After a short delay it asks the server for all rankings and keeps the
 * current and previous sets in static fields. It then fills nine fixed rows with the current daily
 * list. Six buttons switch between the daily, weekly and monthly lists of both sets. The player's
 * own entry is always put on screen and made to blink. When showads is set, the screen also shows
 * one interstitial ad. In auto-play mode it derives a target score from the leader and returns to
 * the menu by itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class SceneRankingM3 : MonoBehaviour {

	#region Reclame

	private InterstitialAd interstitial;

	/// <summary>
	/// When this is true, Start sends one interstitial request and then clears it, so each time it
	/// is set yields at most one ad load.
	/// </summary>
	public static bool showads = false;

	#endregion

	float m_fTime;

	/// <summary>
	/// True from the moment the ranking request is sent until its success callback finishes;
	/// LoadScoreFromServer polls it every frame.
	/// </summary>
	bool WaitForEndScore;
	/// <summary>
	/// Static, so the last ranking received outlives this scene object; the six period buttons read
	/// their lists from here and from m_pRankPrev.
	/// </summary>
	public static Ranking m_pRank;
	public static Ranking m_pRankPrev;

	/// <summary>
	/// The back button reads this and then resets it to true, so only the visit right after it was
	/// cleared leads to SceneMap.
	/// </summary>
	public static bool isgotomenu = true;

	GameObject member_logodino;
	GameObject member_connect_text;
	GameObject member_rankbar;
	GameObject member_text_no_rank;
	GameObject member_daily_button;
	GameObject member_weekly_button;
	GameObject member_monthly_button;
	GameObject member_monthly_button_prev;
	GameObject member_weekly_button_prev;
	GameObject member_daily_button_prev;
	GameObject member_rank_1;
	GameObject member_rank_2;
	GameObject member_rank_3;
	GameObject member_rank_4;
	GameObject member_rank_5;
	GameObject member_rank_6;
	GameObject member_rank_7;
	GameObject member_rank_8;
	GameObject member_rank_9;
	GameObject member_header;
	GameObject member_text;
	GameObject member_back;
	GameObject loadingblock;

	/// <summary>
	/// Depends on the Canvas child order: logo at 1, rank bar at 2 (no-rank text at 0, the six
	/// period buttons under 3, nine rows at 4 to 12), header at 3, back button at 4.
	/// </summary>
	void InitVariableUIObject(GameObject root)
	{
		//초기화
		loadingblock = GameObject.Find("loadingblock");
		member_logodino = root.transform.GetChild(1).gameObject;
		member_connect_text = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;

		member_rankbar = root.transform.GetChild(2).gameObject;
		member_text_no_rank = root.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject;


		member_daily_button = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject;
		member_weekly_button = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject;
		member_monthly_button = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(2).gameObject;

		member_monthly_button_prev = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(3).gameObject;
		member_weekly_button_prev = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(4).gameObject;
		member_daily_button_prev = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(5).gameObject;

		member_rank_1 = root.transform.GetChild(2).gameObject.transform.GetChild(4).gameObject;
		member_rank_2 = root.transform.GetChild(2).gameObject.transform.GetChild(5).gameObject;
		member_rank_3 = root.transform.GetChild(2).gameObject.transform.GetChild(6).gameObject;
		member_rank_4 = root.transform.GetChild(2).gameObject.transform.GetChild(7).gameObject;
		member_rank_5 = root.transform.GetChild(2).gameObject.transform.GetChild(8).gameObject;
		member_rank_6 = root.transform.GetChild(2).gameObject.transform.GetChild(9).gameObject;
		member_rank_7 = root.transform.GetChild(2).gameObject.transform.GetChild(10).gameObject;
		member_rank_8 = root.transform.GetChild(2).gameObject.transform.GetChild(11).gameObject;
		member_rank_9 = root.transform.GetChild(2).gameObject.transform.GetChild(12).gameObject;

		member_header = root.transform.GetChild(3).gameObject;
		member_text = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject;

		member_back = root.transform.GetChild(4).gameObject;
	}

	//초기화
	void Start()
	{
		InitVariableUIObject(GameObject.Find("Canvas"));

		m_arRankListGO = new List<GameObject>();

		m_arRankListGO.Add(member_rank_1);
		// One increment per row, so nNumShowRank ends at 9 and caps how many entries
		// DisaplayRankData shows.
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_2);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_3);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_4);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_5);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_6);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_7);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_8);
		nNumShowRank++;
		m_arRankListGO.Add(member_rank_9);
		nNumShowRank++;
		// Everything but the logo stays hidden until DisaplayRankData runs with server data.
		member_header.SetActive(false);
		member_rankbar.SetActive(false);
		member_back.SetActive(false);
		member_text_no_rank.SetActive(false);
		StartCoroutine(LoadScoreFromServer());
		StartCoroutine(ShowingBlink());
		member_daily_button.GetComponent<Button>().onClick.AddListener(() => {
			DisaplayRankData(m_pRank.dialy);
		});
		member_weekly_button.GetComponent<Button>().onClick.AddListener(() => {
			DisaplayRankData(m_pRank.weekly);
		});
		member_monthly_button.GetComponent<Button>().onClick.AddListener(() => {
			DisaplayRankData(m_pRank.monthly);
		});

		member_daily_button_prev.GetComponent<Button>().onClick.AddListener(() => {
			DisaplayRankData(m_pRankPrev.dialy);
		});
		member_weekly_button_prev.GetComponent<Button>().onClick.AddListener(() => { 
			DisaplayRankData(m_pRankPrev.weekly);
		});
		member_monthly_button_prev.GetComponent<Button>().onClick.AddListener(() => {
			DisaplayRankData(m_pRankPrev.monthly);
		});


		member_back.GetComponent<Button>().onClick.AddListener(() => {
			bool bWasGoToMenu = isgotomenu;
			isgotomenu = true;
			gameObject.GetComponent<SceneManage>().SetNextScene( (bWasGoToMenu || SceneMenuMatch3.is_phase1) ? "SceneMenu" : "SceneMap");

		});
	
	if (showads) {
			// The loading block covers the screen until the ad either loads and shows or fails.
			loadingblock.SetActive (true);
			interstitial = new InterstitialAd (sceneselectads.adUnitIdinter);
			interstitial.OnAdLoaded += (object sender, System.EventArgs args) => {
				interstitial.Show ();
				loadingblock.SetActive (false);
			};

			interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) => {

				loadingblock.SetActive (false);

			};
			// load the interstitial
			AdRequest request = new AdRequest.Builder ().Build ();
			interstitial.LoadAd (request);
			showads = false;
		} else {
			loadingblock.SetActive (false);
		}
	}

	RankList m_CurRankList;

	List<GameObject> m_arRankListGO;
	int nNumShowRank;

	RankList pCurrentDisplay;

	GameObject pMyShowing;

	/// <summary>
	/// Shows up to nNumShowRank entries from RList.all, always includes the player's own entry, and
	/// disables the button of the list now on screen.
	/// </summary>
	void DisaplayRankData(RankList RList)
	{
		pCurrentDisplay = RList;

		List<RankItem> arRankShow = new List<RankItem>();
		for (int i = 0; i < nNumShowRank; ++i)
		{
			if (i < RList.all.Count)
			{
				arRankShow.Add(RList.all[i]);
			}
			else
				break;
		}
		int nMyIdx = -1;
		if (RList.my.Count > 0)
		{
			bool bFound = false;
			string sMyUserID = RList.my[0].user_id;
			for (int i = 0; i < arRankShow.Count; ++i)
			{
				// The loop does not stop at a match, so if an id appears twice the later row is
				// the one that blinks.
				if (arRankShow[i].user_id.CompareTo(sMyUserID) == 0)
				{
					nMyIdx = i;
					bFound = true;
				}
			}
			if (bFound == false)
			{
				// With 12 entries and the player ranked 20th, the first 9 are taken, the 9th is
				// dropped and the player's entry becomes row 9 (index 8); with only 4 entries it
				// is simply added as index 4.
				if (arRankShow.Count >= nNumShowRank)
				{
					arRankShow.RemoveAt(arRankShow.Count - 1);
				}
				arRankShow.Add(RList.my[0]);
				nMyIdx = arRankShow.Count - 1;
			}
		}

		pMyShowing = null;

		for (int i = 0; i < m_arRankListGO.Count; ++i)
		{
			if (i >= arRankShow.Count)
			{
				m_arRankListGO[i].SetActive(false);
			}
			else
			{
				GameObject currentRANK = m_arRankListGO[i];
				if (i == nMyIdx)
				{
					pMyShowing = currentRANK;
				}
				Text pIndex = Util.SearchChildren(currentRANK, "rank_index_text").GetComponent<Text>();
				Text pName = Util.SearchChildren(currentRANK, "rank_name_text").GetComponent<Text>();
				Text pScore = Util.SearchChildren(currentRANK, "rank_score_text").GetComponent<Text>();

				pIndex.text = arRankShow[i].rank;
				pName.text = arRankShow[i].username;
				pScore.text = arRankShow[i].score;
				currentRANK.SetActive(true);
			}
		}

		if (M3Table.sAutoPlay)
		{
			// A new target is set only when the player is not the top row shown.
			if (nMyIdx != 0)
			{
				if (arRankShow.Count > 0)
				{
					int nFirstRankScore = int.Parse(arRankShow[0].score);

					// Integer arithmetic: a leader score of 999 gives 79920 / 100 = 799.
					M3Table.nTargetScoreAutoPlay = (nFirstRankScore * 80) / 100;

					Debug.Log("New Target was found : " + nFirstRankScore);
				}
			}
		}

		member_text_no_rank.SetActive((arRankShow.Count == 0) ? true : false);
		member_header.SetActive(true);
		member_rankbar.SetActive(true);
		member_logodino.SetActive(false);
		// A reference comparison, so only the button whose list object is being displayed gets
		// false.
		Util.MakeSureInteractable(member_daily_button, pCurrentDisplay != m_pRank.dialy);
		Util.MakeSureInteractable(member_weekly_button, pCurrentDisplay != m_pRank.weekly);
		Util.MakeSureInteractable(member_monthly_button, pCurrentDisplay != m_pRank.monthly);

		Util.MakeSureInteractable(member_daily_button_prev, pCurrentDisplay != m_pRankPrev.dialy);
		Util.MakeSureInteractable(member_weekly_button_prev, pCurrentDisplay != m_pRankPrev.weekly);
		Util.MakeSureInteractable(member_monthly_button_prev, pCurrentDisplay != m_pRankPrev.monthly);


		member_back.SetActive(true);
	}




	/// <summary>
	/// Turns the player's row on and off every half second, a one-second cycle; while no row is
	/// marked it just waits.
	/// </summary>
	IEnumerator ShowingBlink()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (pMyShowing != null)
				pMyShowing.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			if (pMyShowing != null)
				pMyShowing.SetActive(false);
		}
	}
	IEnumerator LoadScoreFromServer()
	{
		// WaitForEndScore is raised before the request is sent, so the loop below cannot pass
		// before a reply.
		yield return new WaitForSeconds(1.5f);
		WaitForEndScore = true;
		SConnect pConnection = new SConnect(
			new RQGetAllRank(UserSaveGameData.Config.Token),
			(ZSResponse pResponse) =>
			{
				// The stored token is replaced only by a non-empty one.
				if (pResponse.data.token != null && pResponse.data.token != string.Empty)
				{
					UserSaveGameData.Config.Token = pResponse.data.token;
				}

				if (pResponse.data.user != null)
				{
					User.Obj(pResponse.data.user);
				}
				if (pResponse.data.ranking != null)
				{
					m_pRank = pResponse.data.ranking;
					m_pRankPrev = pResponse.data.prev_ranking;
				}
				else
				{
					//error
				}

				// When ranking is null, m_pRank keeps its earlier value; with none yet there is
				// nothing to show, and the screen goes back to the menu.
				if (m_pRank != null)
					DisaplayRankData(m_pRank.dialy);
				else
					gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
				WaitForEndScore = false;
			},
			true,
			(ZSResponse pResponse) =>
			{
				string strError = pResponse.friendly_msg_en;
				// The Thai message is used only when the configured language is exactly "Thai";
				// otherwise the English one is used.
				if (UserSaveGameData.Config.Language.CompareTo("Thai") == 0)
				{
					strError = pResponse.friendly_msg_th;
				}
				ShowMessageBox.ShowMessage(strError,
				(ShowMessageBox pMsg) =>
				{
					pMsg.Close();
					gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
				}
				, null, null, null, "Yes", "No", "OK");
			},
			(string strErrorMessage) =>
			{
				ShowMessageBox.ShowMessage("JSonParsingError",
				(ShowMessageBox pMsg) =>
				{
					pMsg.Close();		
					gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
				}
				, null, null, null, "Yes", "No", "OK");
			},
			1);

		// Only the success callback clears the flag, so after either error path this loop keeps
		// waiting while the message box sends the player to SceneMenu.
		while (WaitForEndScore)
		{
			yield return null;
		}

		if (M3Table.sAutoPlay)
		{
			// In auto-play the ranking stays on screen for two seconds and then the menu is loaded
			// without input.
			yield return new WaitForSeconds(2.0f);
			gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
		}
	}

	void FixedUpdate()
	{
		m_fTime += Time.deltaTime;
	}

	void OnDestroy()
	{
		if (interstitial != null) {
			interstitial.Destroy ();
		}
	}
}
