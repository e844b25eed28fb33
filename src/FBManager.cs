/*
 * Wraps the Facebook Unity SDK in a persistent singleton that initializes the SDK once, runs login
 * and fills static profile and friend fields from Graph API replies. Obj creates the component on
 * first use, and its Awake starts FB.Init, whose SetInit callback reuses a saved ID when a session
 * already exists. FBLogin stores three outcome callbacks in static fields. AuthCallBack picks
 * error, cancel or success from the reply. On success, readUserName sets the profile fields and
 * fires the success callback, while readFriend fills the friend ID list separately. All pending
 * callbacks are cleared after each outcome.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signature of the parameterless callbacks FBLogin receives for the success, error and cancel
/// outcomes.
/// </summary>
public delegate void OnProcessFinish();
public class FBManager : MonoBehaviour
{
    private static FBManager _sInstance = null;
    private float m_fTime;
    public static string strFirstName = string.Empty;
    public static string strFBID = string.Empty;
    public static string strFBImg = string.Empty;
    public static string strAvartarImg = string.Empty;
    public static string strEmail = string.Empty;
    public string strErrorMessage = string.Empty;
    /// <summary>
    /// Static, so FB.Init runs at most once per process, even if several FBManager components wake.
    /// </summary>
    public static bool bCallInit = false;
    
    /// <summary>
    /// Callbacks for the current login attempt; a new FBLogin call overwrites any that are still
    /// pending.
    /// </summary>
    private static OnProcessFinish pOnLoggedIn = null;
    private static OnProcessFinish pOnErrorLogin = null;
    private static OnProcessFinish pOnCancelLogin = null;
    /// <summary>
    /// Friend IDs from the most recent friends reply; it is replaced, not appended to, on each
    /// reply.
    /// </summary>
    public static List<string> m_listString = new List<string>();

    /// <summary>
    /// Adding the component runs its Awake, which calls CallFBInit, so the first access to Obj also
    /// starts SDK initialization; the object survives scene loads.
    /// </summary>
    public static FBManager Obj
    {
        get
        {
            if (_sInstance == null)
            {
                GameObject go = new GameObject("FBManager");
                go.AddComponent<FBManager>();
                _sInstance = go.GetComponent<FBManager>();
                DontDestroyOnLoad(go);
            }
            return _sInstance;
        }
    }

    public void CallFBInit()
    {
        if (!bCallInit)
        {
                bCallInit = true;
                // SetInit runs once the SDK finishes initializing, and OnHideUnity runs when the
                // SDK shows or hides the game.
                FB.Init(SetInit, OnHideUnity);
            Debug.Log("dota2 : fbinit");
        }
    }
    
    private void Awake()
    {
        CallFBInit();
        Debug.Log("dota2 : FBAWAKE");
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("(FBManager.OnHideUnity): isGameShown = " + isGameShown);
    }
    
    private void SetInit()
    {
        FB.ActivateApp();
        Debug.Log("dotafacebook: activateapp");
        // A session that survived from earlier reuses the FBID saved in the config instead of
        // asking the Graph API for the profile.
        if (FB.IsLoggedIn)
        {
            Debug.Log("(FBManager.SetInit): Facebook Logged in");
            GameID.ID();

            GameID.Stobj.UserID = UserSaveGameData.Config.FBID;

            strFBID = UserSaveGameData.Config.FBID;
        }
        else
        {
            GameID.ID();
            Debug.Log("(FBManager.SetInit): Facebook not Logged in");
        }
    }
    
    public void FBLogin(OnProcessFinish OnLoggedIn = null, OnProcessFinish OnErrorLogin = null, OnProcessFinish OnCancelLogin = null)
    {
        pOnLoggedIn = OnLoggedIn;
        pOnErrorLogin = OnErrorLogin;
        pOnCancelLogin = OnCancelLogin;

        // Logging out first means each FBLogin call goes through a fresh login rather than reusing
        // the current session.
        FB.LogOut();
        
        var perms = new List<string>() { "public_profile" };
        Debug.Log("dota3 fblogin: ");
        FB.LogInWithReadPermissions(perms, AuthCallBack);
    }
    
    public static bool IsFBLoggedIn
    {
        get
        {
            // FB.IsLoggedIn is read only after initialization; before that the property reports
            // false.
            if (FB.IsInitialized)
                return FB.IsLoggedIn;
            return false;

        }
    }
    
    public void FBLogout()
    {
        FB.LogOut();

        Debug.Log("dota3 fblogout: ");

    }
    
    public void AppInvite(string url, string img_url)
    {
        FB.Mobile.AppInvite(new System.Uri(url), new Uri(img_url), null);
    }
    
    public void FeedShare(string link, string link_name, string link_caption, string link_desc, string img_link = "", FacebookDelegate<IShareResult> callback = null)
    {
        // An empty img_link becomes a null image, so no picture URI is passed to the share dialog.
        var image = img_link.Equals(string.Empty) ? null : new System.Uri(img_link);

        FB.FeedShare(
            string.Empty,
            new Uri(link),
            link_name,
            link_caption,
            link_desc,
            image,
            string.Empty, callback);
    }
    
    void AuthCallBack(IResult result)
    {
        Debug.Log("(FBManager.AuthCallBack): Get In");
        // The order of checks decides the outcome: an error calls the error callback, no error
        // without a session calls the cancel callback, and a session starts two Graph requests.
        if (result.Error != null)
        {
            Debug.Log("(FBManager.AuthCallBack): result.Error = " + result.Error + " :: " + result.RawResult);
            strErrorMessage = result.Error;
            if (pOnErrorLogin != null)
            {
                pOnErrorLogin();
            }
            pOnLoggedIn = null;
            pOnErrorLogin = null;
            pOnCancelLogin = null;
        }
        else
        {
            Debug.Log("(FBManager.AuthCallBack): FB.IsLoggedIn = " + FB.IsLoggedIn);
            if (FB.IsLoggedIn)
            {
                FB.API("/me?fields=first_name,id", HttpMethod.GET, readUserName);
                // The success callback does not wait for this request; it fires from readUserName,
                // so m_listString may still be empty when it runs.
                FB.API("/me/friends?fields=id,name", HttpMethod.GET, readFriend);
            }
            else
            {
                if (pOnCancelLogin != null)
                {
                    pOnCancelLogin();
                }
                pOnLoggedIn = null;
                pOnErrorLogin = null;
                pOnCancelLogin = null;
            }
        }
    }
    
    void readUserName(IResult result)
    {
        Debug.Log(result.RawResult);
        Debug.Log(result.ResultDictionary["first_name"]);
        Debug.Log(result.ResultDictionary["id"]);
        Debug.Log("http://graph.facebook.com/" + result.ResultDictionary["id"] + "/picture?type=normal");

        Debug.Log("assign name to member");
        strFirstName = string.Empty + result.ResultDictionary["first_name"];
        // For example, an id of 123 gives strFBID "FB_123".
        strFBID = "FB_" + result.ResultDictionary["id"];
        strFBImg = "http://graph.facebook.com/" + result.ResultDictionary["id"] + "/picture?type=normal";

        // Saving the ID in the config lets SetInit restore it on the next launch without another
        // profile request.
        GameID.Stobj.UserID = strFBID;
        UserSaveGameData.Config.FBID = strFBID;
        Debug.Log("done assigned name to member");

        if (pOnLoggedIn != null)
        {
            Debug.Log("Call pOnLoggedIn");
            pOnLoggedIn();
        }
        else
        {
            Debug.Log("Not Call pOnLoggedIn");
        }
        Debug.Log("done call pOnLoggedIn");

        // Clearing the callbacks here means a later reply cannot fire callbacks from an earlier
        // attempt.
        pOnLoggedIn = null;
        pOnErrorLogin = null;
        pOnCancelLogin = null;
    }
    
    void readPicture(IResult result)
    {
        Debug.Log(result.ResultDictionary["picture"]);
        if (pOnLoggedIn != null)
        {
            Debug.Log("Call pOnLoggedIn");
        }
        else
        {
            Debug.Log("Not Call pOnLoggedIn");
        }
        pOnLoggedIn = null;
        pOnErrorLogin = null;
        pOnCancelLogin = null;
    }
    
    void readFriend(IResult result)
    {
        m_listString.Clear();
        IDictionary<string, object> data = result.ResultDictionary;
        // The reply is expected to hold a "data" list of dictionaries; each entry adds its "id",
        // so two friends give two IDs.
        List<object> friends = (List<object>)data["data"];
        if (friends.Count > 0)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                Dictionary<string, object> dict = (Dictionary<string, object>)friends[i];
                m_listString.Add((string)dict["id"]);
            }
        }
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so m_fTime adds up the
        // time covered by fixed steps.
        m_fTime = m_fTime + Time.deltaTime;
    }
    
    private void Update()
    {
    }
}
