/*
 * Runs a button that fetches a free-diamond offer from the game server and acts on the returned ad
 * type. Start hides it outside phase 1.5 and shows any pending message. The first Update attaches
 * the click listener, which runs gotowebtogetdaimond. Depending on ads_type, the offer is either
 * reported at once with its link opened, or passed to the SceneVDO scene through advertisepage's
 * static fields. Otherwise it plays as a Unity ad, whose Finished result is reported using the ID
 * saved in unityAdsID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class freedaimond : MonoBehaviour
{

    bool start = false;
    public GameObject scememage;

    /// <summary>
    /// unity ads///////
    /// </summary>
    private int unityAdsID = 0;
    static OnConnectionSuccessResult ya;

    private void Awake()
    {
        // Initializes Unity Ads with the game ID held by SceneMenuMatch3 before any ShowAd call
        // can happen.
        Advertisement.Initialize(SceneMenuMatch3.gameID);

    }

    IEnumerator gotowebtogetdaimond()
    {
        string url = server_config.SURL + "?cmd=freedaimond";
        WWWForm form = new WWWForm();
        // The token travels as a JSON string in a form field named data.
        form.AddField("data", "{\"token\":\"" + UserSaveGameData.Config.Token + "\"}");

        WWW www = new WWW(url, form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            JSONObject js = new JSONObject(www.text);

            Debug.Log(www.text);

            // Set for every error-free response, whatever its status.
            advertisepage.isgotoshop = true;
            if (((int)js.GetField("status").n) == 1)
            {

                JSONObject ads = js.GetField("data").GetField("ads");

                // These fields arrive as strings, so a non-numeric value makes int.Parse throw and
                // ends the coroutine.
                int ads_type = int.Parse(ads.GetField("ads_type").str);
                int advertise_id = int.Parse(ads.GetField("advertise_id").str);
                string url_link = ads.GetField("url_link").str;
                string url_image = ads.GetField("url_image").str;
                string url_video = ads.GetField("url_video").str;
                advertisepage.adsvertisement = Newtonsoft.Json.JsonConvert.DeserializeObject<AdsList>(ads.ToString());

                if (ads_type == 1)
                {
                    // For type 1 the view is reported first; the link opens and the message shows
                    // only once the response carries data.
                    new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, advertise_id), delegate (ZSResponse pResponse)
                    {

                        if (pResponse.data != null)
                        {
                            User.Obj(pResponse.data.user);
                            Application.OpenURL(url_link);
                            SceneMenuMatch3.Showfulldmsg(pResponse.data);

                        }
                    }, true, null);

                }
                else if (ads_type == 2)
                {
                    // Types 2 and 3 store the ad in advertisepage's statics and then request the
                    // SceneVDO scene; isimage is 1 for an image and 0 for a video.
                    advertisepage.adsID = advertise_id;

                    Debug.Log("adsID:" + advertisepage.adsID);

                    advertisepage.imageurl = url_image;
                    advertisepage.isimage = 1;

                    scememage.GetComponent<SceneManage>().SetNextScene("SceneVDO");

                }
                else if (ads_type == 3)
                {
                    advertisepage.adsID = advertise_id;

                    Debug.Log("adsID:" + advertisepage.adsID);

                    advertisepage.url = url_video;
                    advertisepage.isimage = 0;


                    scememage.GetComponent<SceneManage>().SetNextScene("SceneVDO");
                }
                else
                {
                    // Any other type falls back to a Unity ad, and its ID is kept for the report
                    // made after the ad finishes.
                    unityAdsID = advertise_id;

                    Debug.Log("unityAdsID:" + unityAdsID);

                    ShowAd();

                }
            }
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
        www.Dispose();
    }

    void Start()
    {

        scememage = FindObjectOfType<SceneManage>().gameObject;

        if (!SceneMenuMatch3.is_phase1_5)
        {
            // Once deactivated here, this object's Update never runs, so the click listener is
            // never attached.
            gameObject.SetActive(false);
        }

        if (SceneMenuMatch3.havetoshowfulldi)
        {
            SceneMenuMatch3.Showfulldmsg();
            SceneMenuMatch3.havetoshowfulldi = false;
        }
    }

    void Update()
    {
        if (start == false)
        {
            // Added once, guarded by start; adding it again would make a single click send two
            // requests.
            this.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(gotowebtogetdaimond());
            });

            start = true;
        }
    }

    /// <summary>
    /// unity ads /////
    /// </summary>
    
    
    public void ShowAd(string zone = "")
    {
        // An empty zone becomes null, which Unity Ads treats as the default placement.
        if (string.Equals(zone, ""))
        {
            zone = null;
        }

        ShowOptions options = new ShowOptions();

        options.resultCallback = AdCallbackhandler;

        // When no ad is ready nothing is shown and no callback follows, so the click has no
        // visible effect.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    private void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");

                // Only a finished ad is reported to the server; skipped and failed results are
                // just logged.
                new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, unityAdsID), delegate (ZSResponse pResponse) {

                    if (pResponse.data != null)
                    {
                        User.Obj(pResponse.data.user);

                        SceneMenuMatch3.Showfulldmsg(pResponse.data);

                    }
                }, true, null);


                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }


    IEnumerator WaitForAd()
    {
        // Freezes game time while an ad shows. The old scale is saved, one frame lets isShowing
        // turn true, and time resumes at the saved scale once the ad closes.
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }

}
