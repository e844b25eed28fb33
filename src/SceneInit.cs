/*
 * Runs the app's startup: a server status check decides whether the app may run, then analytics, a
 * shop and support check, push-notification setup and a hand-off to the title scene. Start sends
 * the status request, and each of its callbacks either shows a dialog that quits the app or starts
 * the ContinueStartup coroutine. ContinueStartup reports to Google Analytics and asks the shop
 * endpoint whether support has ended. It then initializes notifications and polls the shared
 * waitintnoti flag for up to about five seconds before switching scenes. Server-derived settings
 * such as guestmode, the shop switch and salingway are left in static fields for later scenes.
 */
using UTNotifications;
using UnityEngine;
using static GoogleMobileAds.Api.AdRequest;
using UnityEngine.UI;
using I2.Loc;
using Newtonsoft.Json;
using System.Collections;

public class SceneInit : MonoBehaviour
{
    /// <summary>
    /// Copied from the server's showversion flag when the status reply has status 1.
    /// </summary>
    public static bool isshowversiononmenu = false;
    public static salingway mywaytosale;
    /// <summary>
    /// Set from the matching version entry on a successful reply, and set to true when the status
    /// request fails or errors.
    /// </summary>
    public static bool guestmode = false;
    GoogleMobileAds.Api.InterstitialAd interstitial;
    /// <summary>
    /// These three hold the device id, push provider and token last reported through
    /// SendRegistrationId.
    /// </summary>
    public static string suuid;
    public static string sproviderName;
    public static string sregistrationId;
    public static bool ismaya = false;
    public GoogleAnalyticsV4 googleAnalytics;
    /// <summary>
    /// The app's own version number: shown in versiontext and compared against each server version
    /// entry's v in Start.
    /// </summary>
    public static float forceupdate_version = 1.5f;
    private static UTNotifications.Manager.OnNotificationClickedHandler ls;
    private static UTNotifications.Manager.OnNotificationsReceivedHandler lt;  

    /// <summary>
    /// Polled by ContinueStartup while a push registration reply is awaited; SendRegistrationId and
    /// setidtoserver both clear it.
    /// </summary>
    private bool waitintnoti = true;

    private void InitializeNoti()
    {


        Manager notificationsManager = Manager.Instance;
        // Registration ids reach SendRegistrationId through this event, while the click and
        // receive handlers below only log.
        notificationsManager.OnSendRegistrationId += SendRegistrationId;

        // This is called when a notification is opened 
        // (the app may even get launched after a background launch)
        notificationsManager.OnNotificationClicked += (notification) =>
        {
            Debug.Log("UTNotifications: " + notification.text + " clicked");
        };

        // This is called when a notification is received (or if the app receives a push/local notification at launch).
        notificationsManager.OnNotificationsReceived += (receivedNotifications) =>
        {
            foreach (var notification in receivedNotifications)
            {
                Debug.Log("UTNotifications: " + notification.text + " received/triggered");
            }
        };
        bool res = notificationsManager.Initialize(true);



        bool ret = notificationsManager.NotificationsEnabled();
        Debug.Log("UTNotifications: InitializeNoti :): " + ret);
        // Set after Initialize so the wait loop in ContinueStartup can see it; SendRegistrationId clears it
        // when a token comes back.
        waitintnoti = true;

    }

    protected void SendRegistrationId(string providerName, string registrationId)
    {
        string uuid = SystemInfo.deviceUniqueIdentifier;

        Debug.Log("UTNotifications regist: uuid: " + uuid);
        Debug.Log("UTNotifications regist: providerName: " + providerName);
        Debug.Log("UTNotifications regist: registrationId " + registrationId);

        suuid = uuid;
        sproviderName = providerName;
        sregistrationId = registrationId;

        // Clearing the flag lets the wait loop in ContinueStartup stop before its ten half-second
        // polls run out.
        waitintnoti = false;
    }

    /// <summary>
    /// Posts the push token and device id as form fields, with opennoti 1, platform android and
    /// bDev 0. Success or error is only logged, and either way the wait flag is cleared.
    /// </summary>
    private IEnumerator setidtoserver(string uuid, string providerName, string registrationId)
    {
        string url = server_config.SURLO_pushset;


        WWWForm wwwf = new WWWForm();
        wwwf.AddField("pushtoken", registrationId);
        wwwf.AddField("deviceid", uuid);
        wwwf.AddField("opennoti", 1);
        wwwf.AddField("platform", "android");
        wwwf.AddField("bDev", 0);



        WWW www = new WWW(url, wwwf);
        Debug.Log("UTNotifications pushsetx" + url);
        // Yielding on the WWW suspends the coroutine until the request finishes, so error and text
        // are ready below.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("UTNotifications pushset" + www.text);
        }
        else
        {
            Debug.Log("UTNotifications pushset error" + www.error);
        }
        waitintnoti = false;
    }

    public IEnumerator ContinueStartup()
    {


        // Analytics go out first, so the init screen is logged even when the app then quits on a
        // stop-support reply.
        track_it();


        // The endpoint answers with an integer, and a reply of 2 leads to the stop-support dialog.
        // An HTTP error skips this check and carries on with startup.
        string url = server_config.SURL + "disableshop.php";



        WWWForm wwwf = new WWWForm();
        wwwf.AddField("ios", 0);

        WWW www = new WWW(url, wwwf);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            int shopReply = int.Parse(www.text);
            Debug.Log("dota shop enable!! " + shopReply);
            if (shopReply > 0)
            {
            }

            if (shopReply == 2)
            {
                // Fallback text used when the stopsupport request fails; otherwise it is replaced
                // by the English or Thai message from its reply.
                string msg = "sorry_update_v";
                WWW www2 = new WWW(server_config.SURL + "?cmd=stopsupport&data={\"notuse\":\"gg\"}");
                yield return www2;
                if (string.IsNullOrEmpty(www2.error))
                {
                    Debug.Log(www2.text);
                    ZSResponse stopSupport = JsonConvert.DeserializeObject<ZSResponse>(www2.text);
                    // Any language other than English, including none set, gets the Thai text.
                    if (I2.Loc.LocalizationManager.CurrentLanguage != null && LocalizationManager.CurrentLanguage.Equals("English"))
                    {
                        msg = stopSupport.data.en;
                    }
                    else
                    {
                        msg = stopSupport.data.th;
                    }
                }
                ShowMessageBox.ShowMessage(msg, (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                    Application.Quit();
                }, null, null, null, "Yes", "No", "OK");
                // Ending the coroutine here keeps the scene change below from running while the
                // quit dialog is up.
                yield break;
            }

        }

        yield return new WaitForSeconds(1.5f);


        InitializeNoti();

        // Polls every 0.5 s at most 10 times, so the wait is about 5 s at most. For example, if
        // SendRegistrationId fires at 1.2 s, the check after the third wait (about 1.5 s) sees
        // false and exits.
        int waitx = 0;
        while (waitintnoti && waitx < 10)
        {
            yield return new WaitForSeconds(0.5f);
            waitx++;
            Debug.Log("UTNotifications: wait: " + waitx);
        }

        // Reached whether or not a token arrived.
        GetComponent<SceneManage>().SetNextScene("SceneTitle");


    }

    /// <summary>
    /// Starts the Analytics session, logs the init screen and a test event, then pushes the queued
    /// hits out with DispatchHits.
    /// </summary>
    void track_it()
    {
        googleAnalytics.StartSession();
        googleAnalytics.LogScreen("init");
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("Achievement_test")
            .SetEventAction("Unlocked_test"));

        Debug.Log("dotaintent dispatch");
        googleAnalytics.DispatchHits();
    }

    /// <summary>
    /// On Android, fills name with the lowercased GL renderer string followed by the build
    /// fingerprint, device name, DEVICE, MODEL and MANUFACTURER, and returns true whatever those
    /// contain. On other platforms name is empty and the result is false.
    /// </summary>
    public static bool isEmulator(out string name)
    {
        Debug.Log("This is model: " + SystemInfo.deviceModel + "," + SystemInfo.graphicsDeviceName + "," + SystemInfo.graphicsDeviceVendor);

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass build = new AndroidJavaClass("android.os.Build");
            string Fingerprint = build.GetStatic<string>("FINGERPRINT") + "," + SystemInfo.deviceName;
            string Device = build.GetStatic<string>("DEVICE");
            string Model = build.GetStatic<string>("MODEL");
            string Manufacturer = build.GetStatic<string>("MANUFACTURER");
            AndroidJavaClass GLES20 = new AndroidJavaClass("android.opengl.GLES20");
            int GL_RENDERER = GLES20.GetStatic<int>("GL_RENDERER");
            // If glGetString returns null, ?. leaves name null, and the += below still yields the
            // remaining fields because string concatenation treats null as empty.
            name = GLES20.CallStatic<string>("glGetString", GL_RENDERER)?.ToLower();
            name += Fingerprint + Device + Model + Manufacturer;
            return true;

        }
        name = string.Empty;
        return false;

    }

    void Start()
    {

        Debug.Log("graphicvender" + SystemInfo.graphicsDeviceVendor);
        string name = string.Empty;
        // Only the resulting name is logged; the return value is not used here.
        isEmulator(out name);

        Debug.Log("This is on: " + name);


        // GetInt returns 0 for a missing key, so only the first launch forces Thai and then sets
        // the key, leaving later launches on the saved choice.
        if (PlayerPrefs.GetInt("dotafirstrun") == 0)
        {
            UserSaveGameData.Config.Language = "Thai";
            I2.Loc.LocalizationManager.CurrentLanguage = "Thai";
            PlayerPrefs.SetInt("dotafirstrun", 1);
        }

        GameObject versiontext = GameObject.Find("versiontext");
        // Shows forceupdate_version, e.g. 1.5 as "1.5", but the object is hidden straight away.
        versiontext.GetComponent<Text>().text = forceupdate_version + string.Empty;
        versiontext.SetActive(false);


        Debug.Log("DOTA2 : START");
        // Every outcome of this request either starts ContinueStartup or shows a dialog that
        // quits; failure and error also turn on guestmode.
        SConnect st = new SConnect(new RQstopsupport(),
            new OnConnectionSuccessResult((ZSResponse pResponse) =>
            {
                if (pResponse.status == 1)
                {
                    isshowversiononmenu = pResponse.showversion;

                    platfrom_ p = pResponse.android;

                    string msg = null;
                    bool force = false;
                    // A closed app shows the close message; force stays false, so that dialog
                    // quits without opening the store link.
                    if (!p.open.is_open)
                    {
                        msg = LocalizationManager.CurrentLanguage.Equals("English") ? p.open.close_msg_en : p.open.close_msg_th;
                    }

                    if (msg == null)
                    {
                        string msgj = string.Empty;
                        // Entries are read in order, and the loop stops at the first v above
                        // forceupdate_version, so the last entry at or below it sets force,
                        // guestmode, shop and salingway. With v values 1.0, 1.5 and 2.0 and
                        // version 1.5, the 1.5 entry wins and 2.0 ends the loop.
                        for (int i = 0; i < p.vc.Length; i++)
                        {
                            if (forceupdate_version >= p.vc[i].v)
                            {
                                Debug.Log("dota version" + p.vc[i].v + "," + p.vc[i].force + " myv: " + forceupdate_version);
                                msgj = LocalizationManager.CurrentLanguage.Equals("English") ? p.update.update_msg_en : p.update.update_msg_th;
                                force = p.vc[i].force;


                                guestmode = p.vc[i].guestmode;

                                SceneMenuMatch3.isenableshop = p.vc[i].shop;

                                mywaytosale = p.vc[i].salingway;
                                if (mywaytosale != null)
                                {
                                    Debug.Log("waay");
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        // The update message is shown only when the chosen entry is forced;
                        // otherwise startup continues without a dialog.
                        if (force)
                        {
                            msg = msgj;
                        }
                    }

                    if (msg == null)
                    {
                        StartCoroutine(ContinueStartup());
                    }
                    else
                    {

                        ShowMessageBox.ShowMessage(msg, (ShowMessageBox pMsg) =>
                       {
                           pMsg.Close();
                           // For a forced update the store link opens before the app quits.
                           if (force)
                           {
                               Application.OpenURL(p.update.link_app);
                           }
                           Application.Quit();
                       }, null, null, null, "Yes", "No", "OK");
                    }
                }
                else
                {
                    // A status other than 1 continues startup without changing guestmode.
                    StartCoroutine(ContinueStartup());
                }
            }), true, new OnConnectionFailedResult((ZSResponse pResponse) =>
             {
                 StartCoroutine(ContinueStartup());
                 guestmode = true;

             }), new OnConnectionError((string perror) =>
              {
                  StartCoroutine(ContinueStartup());
                  guestmode = true;
              }), 1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Releases the interstitial ad if one was created.
    /// </summary>
    void OnDestroy()
    {
        if (interstitial != null)
            interstitial.Destroy();
    }
}
