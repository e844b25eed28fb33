/*
 * Runs the main menu of the match-3 game. Start finds the canvases by name and caches their
 * children by child index. It then attaches button listeners that change scenes, start a game
 * through the server, redeem item codes and share links. When is_phase1_5 is false it also loads a
 * bottom banner and a server-driven ad slider. CreateAds and DownloadImageDetail share the
 * fin_download and numads counters to reveal the slider once its images are ready. The redeem
 * coroutine GetCodeItem and the continue button share the redeem_continue flag. The static flags
 * is_phase1 and is_phase1_5 decide which of these features are active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Networking;
using I2.Loc;
using GoogleMobileAds.Api;
using Facebook.Unity;
using UnityEngine.Advertisements;


public class SceneMenuMatch3 : MonoBehaviour
{

    /// <summary>
    /// Seconds since the scene started, added up in FixedUpdate and used only for the five-second
    /// auto-play check.
    /// </summary>
    private float m_fTime = 0f;
    private Animator dino_anim;

    /// <summary>
    /// The member_* fields are filled by InitVariableUIObject from fixed child positions under
    /// "Canvas". Reordering those children changes which object each field holds, and so which
    /// button gets which listener in Start.
    /// </summary>
    private GameObject member_play;
    private GameObject member_rank;
    private GameObject member_reward;
    private GameObject member_shop;
    private GameObject member_item;
    private GameObject member_img_0;
    private GameObject member_horizontalscrollsnap;
    /// <summary>
    /// The sub_* fields are filled by InitVariableUIObject_Sub from fixed child positions under
    /// "CanvasItemCode", the item-code redeem popup.
    /// </summary>
    private GameObject sub_code_btn;
    private GameObject sub_text;
    private GameObject sub_blockinput;
    private GameObject sub_item_code;
    private GameObject sub_you_got;
    private GameObject sub_item_name;
    private GameObject sub_item_amt;
    private GameObject sub_item_img;
    private GameObject sub_continue;
    private GameObject sub_code_input;
    private GameObject sub_item_code1;
    private GameObject sub_ok_btn;
    private GameObject sub_back;
    private GameObject sub_wait;
    private GameObject waitloading;
    private GameObject sharefb;
    private GameObject shareline;
    private GameObject membershowversion;
    /// <summary>
    /// Number of ads in the last ads_list. It is the target that fin_download must reach before the
    /// slider is shown.
    /// </summary>
    private int numads;
    private bool autoNext;
    /// <summary>
    /// advertise_id of the ad most recently sent to Unity Ads through the last branch of CreateAds.
    /// AdCallbackhandler reports it when the ad finishes.
    /// </summary>
    private int unityAdsID;

    /// <summary>
    /// When true, no banner or ad list is loaded, the share buttons are hidden, and image and video
    /// ads open SceneVDO instead of playing in this scene.
    /// </summary>
    public static bool is_phase1_5 = true;
    public static bool isenablebundleshop = false;

    /// <summary>
    /// When true, the missions button is hidden and Play asks the server to start a game. When
    /// false, Play goes straight to SceneMap.
    /// </summary>
    public static bool is_phase1 = true;
    /// <summary>
    /// Read by disableshop to show the shop button or hide it.
    /// </summary>
    public static bool isenableshop = true;
    /// <summary>
    /// Built once when the class is first used: the server URL's "https" is swapped for "http",
    /// then the share path and a query are appended. Because the query already starts with "?",
    /// callers append "&amp;source=..." to it.
    /// </summary>
    public static string share_url = server_config.SURL.Replace("https", "http")+"sharelink.php/" + "?vers=lasp";
    /// <summary>
    /// When true, the next FixedUpdate shows the no-more-free message once and clears the flag.
    /// </summary>
    public static bool havetoshowfulldi = false;

    /// <summary>
    /// Ad unit id passed to the BannerView made in RequestBanner.
    /// </summary>
    public static string admobID = "ca-app-pub-0000000000000000/0000000000";
    /// <summary>
    /// Game id given to Advertisement.Initialize in Awake.
    /// </summary>
    public static string gameID = "UNITY_ADS_GAME_ID";


    /// <summary>
    /// CanvasAds: child 0 is the full image-ad panel and child 1 its close button. Both are shown
    /// for image ads and hidden again by that button.
    /// </summary>
    private Transform adsCanvas;
    /// <summary>
    /// With the shop disabled, the shop button is hidden and the item button's local x is set to 0,
    /// keeping its y and z. With the shop enabled, the shop button is just made active.
    /// </summary>
    void disableshop()
    {
        if (!isenableshop)
        {
            member_shop.SetActive(false);
            Vector3 itemPosition;
            itemPosition = member_item.GetComponent<RectTransform>().localPosition;
            itemPosition.x = 0;
            member_item.GetComponent<RectTransform>().localPosition = itemPosition;
        }
        else
        {
            member_shop.SetActive(true);

        }
    }

    /// <summary>
    /// Canvas layout assumed here: child 1 holds the Play, Rank, Reward, Shop and Item buttons at
    /// indices 0 to 4. Child 2 is the template ad image and child 3 the horizontal scroll snap.
    /// This must run before Start adds listeners, because those listeners read these fields.
    /// </summary>
    void InitVariableUIObject(GameObject root)
    {

        member_play = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
        member_rank = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject;
        member_reward = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
        member_shop = root.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject;
        member_item = root.transform.GetChild(1).gameObject.transform.GetChild(4).gameObject;
        member_img_0 = root.transform.GetChild(2).gameObject;
        waitloading = GameObject.Find("waiting_082");
        member_horizontalscrollsnap = root.transform.GetChild(3).gameObject;
        membershowversion = GameObject.Find("membershowversion");
        if (SceneInit.isshowversiononmenu)
        {
            // Adding "" turns the version value into the label text.
            membershowversion.GetComponent<UnityEngine.UI.Text>().text = SceneInit.forceupdate_version+"";
        }
  
    }
    /// <summary>
    /// Popup layout assumed here: child 0 is the code button, with its label as child 0. Child 1 is
    /// the input blocker and child 2 the panel. In the panel, child 2 is the "you got" view, whose
    /// child 1 holds name, amount and icons and whose child 2 is Continue. Child 3 is the code
    /// entry, with its text at 1/0, OK at 2 and Back at 3. Child 4 is the wait view.
    /// </summary>
    void InitVariableUIObject_Sub(GameObject root)
    {

        sub_code_btn = root.transform.GetChild(0).gameObject;
        sub_text = root.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;
        sub_blockinput = root.transform.GetChild(1).gameObject;
        sub_item_code = root.transform.GetChild(2).gameObject;
        sub_you_got = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject;

        sub_item_name = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject.transform.GetChild(1)
            .gameObject.transform.GetChild(0).gameObject;
        sub_item_amt = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject
            .transform.GetChild(1).gameObject;
        sub_item_img = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject
            .transform.GetChild(2).gameObject;
        sub_continue = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject;

        sub_code_input = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject;
        sub_item_code1 = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject
            .transform.GetChild(0).gameObject;
        sub_ok_btn = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(2).gameObject;
        sub_back = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(3).gameObject;

        sub_wait = root.transform.GetChild(2).gameObject.transform.GetChild(4).gameObject;
        // The code button starts hidden, so its listener in Start fires only if the button is
        // activated again.
        sub_code_btn.SetActive(false);
    }
    private void Awake()
    {
        // Runs in Awake, so Unity Ads is initialised before this scene's Start. The second
        // argument turns test mode off.
        Advertisement.Initialize(gameID, false);
    }
    // Use this for initialization
    void Start()
    {
        advertisepage.isgotoshop = false;
        Debug.Log("first time play = " + UserSaveGameData.Config.FirstTimePlay);
        // Both canvases must be cached before the listeners below, which capture these fields.
        InitVariableUIObject(GameObject.Find("Canvas"));
        InitVariableUIObject_Sub(GameObject.Find("CanvasItemCode"));
        sharefb = GameObject.Find("facebookshare_082");
        
        shareline = GameObject.Find("lineshare_082");
        adsCanvas = GameObject.Find("CanvasAds").transform;

        GameObject missions_menu = GameObject.Find("missions");
        // With is_phase1 the missions object is deactivated and gets no listener.
        if (is_phase1)
            missions_menu.SetActive(false);
        else
            missions_menu.GetComponent<Button>().onClick.AddListener(() =>
            {
                gameObject.GetComponent<SceneManage>().SetNextScene("scenemission");
            });

        // In phase 1 the server is asked to start a game with the saved token and 0. The token is
        // replaced only by a non-empty one, the user only when present, and the stage config is
        // parsed from JSON or cleared. The game and stage are then stored on ScenePlayMatch3
        // before moving to SceneStoryStart.
        member_play.GetComponent<Button>().onClick.AddListener(() =>
        {

            if (is_phase1)
            {
                new SConnect(new RQGameStart(UserSaveGameData.Config.Token,0), (ZSResponse pResponse) =>
                {
                    if (pResponse.data.token != null && pResponse.data.token != "")
                    {
                        UserSaveGameData.Config.Token = pResponse.data.token;
                    }
                    if(pResponse.data.user!=null)
                        User.Obj(pResponse.data.user);
                    if (pResponse.data.stage != null)
                        {
                        ScenePlayMatch3.jsstageconfig = new JSONObject(pResponse.data.stage.config_file);
                        }
                    else
                        ScenePlayMatch3.jsstageconfig = null;
                    ScenePlayMatch3.m_pGame = pResponse.data.game;
                    ScenePlayMatch3.m_stage = pResponse.data.stage;
                    ScenePlayMatch3.m_nCoinInStage = ScenePlayMatch3.m_pGame.coininstage;
                    ScenePlayMatch3.m_nTypeHeroes = ScenePlayMatch3.m_pGame.findchar;

                    gameObject.GetComponent<SceneManage>().SetNextScene("SceneStoryStart");
                });
            }
                   
            else
            {
                gameObject.GetComponent<SceneManage>().SetNextScene("SceneMap");
            }
            
        });
        // Rank, Item, Shop and Reward each only switch scenes through SceneManage.SetNextScene.
        member_rank.GetComponent<Button>().onClick.AddListener(() =>
        {

            gameObject.GetComponent<SceneManage>().SetNextScene("SceneRanking");
        });
        member_item.GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.GetComponent<SceneManage>().SetNextScene("SceneShopItem");
        });
        member_shop.GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.GetComponent<SceneManage>().SetNextScene("SceneShopping");

        });

        member_reward.GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.GetComponent<SceneManage>().SetNextScene("SceneRewards");
        });


        // The open animation is started before the panel is activated, and the blocker covers the
        // menu underneath.
        sub_code_btn.GetComponent<Button>().onClick.AddListener(() =>
        {

            sub_item_code.GetComponent<Animator>().Play("stageclear_animation_ipad");
            sub_item_code.SetActive(true);
            sub_blockinput.SetActive(true);

        });
        // Back plays "close" and removes the blocker but leaves the panel object active.
        sub_back.GetComponent<Button>().onClick.AddListener(() =>
        {

            sub_item_code.GetComponent<Animator>().Play("close");
            sub_blockinput.SetActive(false);

        });

        // The code is read from the Text child before the InputField is cleared, so the text sent
        // is what was displayed at the moment OK was pressed.
        sub_ok_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            sub_code_input.SetActive(false);
            sub_wait.SetActive(true);
            String code = sub_item_code1.GetComponent<Text>().text;
            sub_item_code1.GetComponent<InputField>().text = string.Empty;
            // Serves both as the request's failure callback and for replies that are not a valid
            // redeem. Closing the message hides the wait and "you got" views and shows the code
            // entry again.
            OnConnectionFailedResult wrong_code = (ZSResponse fResponse) =>
            {
                ShowMessageBox.ShowMessage("wrong code", (ShowMessageBox pMsg) =>
                {
                    sub_wait.SetActive(false);
                    sub_you_got.SetActive(false);
                    sub_code_input.SetActive(true);
                    pMsg.Close();
                });
            };
            new SConnect(new RQRedeemItemCode(UserSaveGameData.Config.Token, code), (ZSResponse pResponse) =>
            {


                if (pResponse.data != null)
                {
                    User.Obj(pResponse.data.user);
                    // Only status 1 with a redeem result starts the reward display. Any other
                    // answer, one without data, and a failed request show "wrong code" and return
                    // to the input view.
                    if (pResponse.status == 1 && pResponse.data.redeem_result != null)
                    {
                        StartCoroutine(GetCodeItem(pResponse.data.redeem_result));
                    }
                    else
                    {
                        wrong_code(pResponse);
                    }
                }
                else
                {
                    wrong_code(pResponse);
                }
            }, false, wrong_code);
        });
        // Only sets the flag; GetCodeItem polls it on each physics step to move to the next
        // reward.
        sub_continue.GetComponent<Button>().onClick.AddListener(() =>
        {
            redeem_continue = true;
        });

        // Close button of the image-ad panel; it hides the panel and itself.
        adsCanvas.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            adsCanvas.GetChild(0).gameObject.SetActive(false);
            adsCanvas.GetChild(1).gameObject.SetActive(false);
        });

        dino_anim = GameObject.Find("logo_dino").GetComponent<Animator>();
        dino_anim.Play("logodino_in_menu");


        // The banner and the ad list below are loaded only outside phase 1.5.
        if (!is_phase1_5)
            RequestBanner();

        if (!is_phase1_5)
            new SConnect(new RQLoadAds(UserSaveGameData.Config.Token), (ZSResponse pResponse) =>
            {
                if (pResponse.data.ads_list != null && pResponse.data.ads_list.Length > 0)
                {
                    User.Obj(pResponse.data.user);
                    Transform ads_btn0 = member_horizontalscrollsnap.transform.GetChild(0);
                    HorizontalScrollSnap_new slider = member_horizontalscrollsnap.GetComponent<HorizontalScrollSnap_new>();
                    // The slider stays hidden until numads ads have their image downloaded, an
                    // ad with no image counting at once.
                    member_horizontalscrollsnap.SetActive(false);
                    numads = pResponse.data.ads_list.Length;
                    for (int i = 0; i < pResponse.data.ads_list.Length; i++)
                    {
                        // Each ad gets its own clone of the template image. CreateAds wires the
                        // clone's first child, so the template must keep that child layout.
                        Transform ads_btn = Instantiate(member_img_0.transform, member_img_0.transform.position, member_img_0.transform.rotation);
                        ads_btn.gameObject.SetActive(true);
                        ads_btn.name = pResponse.data.ads_list[i].name;
                        slider.AddChild(ads_btn.gameObject);
                        CreateAds(ads_btn.GetChild(0), pResponse.data.ads_list[i]);
                    }

                    // A second copy of the first ad is added after the loop, so n ads give n+1
                    // slider pages (3 ads give 4). This reads ads_list[0]; an empty list, like a
                    // missing one, is passed over above.
                    Transform ads_btn2 = Instantiate(member_img_0.transform, member_img_0.transform.position, member_img_0.transform.rotation);
                    ads_btn2.gameObject.SetActive(true);
                    ads_btn2.name = pResponse.data.ads_list[0].name;
                    CreateAds(ads_btn2.GetChild(0), pResponse.data.ads_list[0]);
                    slider.AddChild(ads_btn2.gameObject);
                    // The template is destroyed only after every clone, including the duplicate,
                    // has been made from it.
                    Destroy(member_img_0);

                    // With fewer than two ads there is one real page plus its duplicate, so auto
                    // scroll and dragging are both turned off.
                    if (numads < 2)
                    {
                        slider.autoScroll = false;
                        member_horizontalscrollsnap.GetComponent<ScrollRect>().enabled = false;
                    }
                }
            },true);
        disableshop();

        // Push registration runs only when all three values are set, and the waiting overlay stays
        // up until setidtoserver ends.
        if (SceneInit.suuid != null && SceneInit.sproviderName != null && SceneInit.sregistrationId != null)
        {
            waitloading.SetActive(true);
            StartCoroutine(setidtoserver(SceneInit.suuid, SceneInit.sproviderName, SceneInit.sregistrationId));
        }
        else
        {
            waitloading.SetActive(false);
        }

        // The share buttons are hidden in phase 1.5, but their listeners below are still attached.
        if (is_phase1_5)
        {
            sharefb.SetActive(false);
            shareline.SetActive(false);
        }

        // Facebook share of share_url tagged with source=fb. A cancel or an error is only logged;
        // any other result, with or without a post id, asks the server for the share reward with
        // isfb 1.
        sharefb.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("dotashare urlx" + server_config.SURL);
            FBManager.Obj.FeedShare(share_url + "&source=fb", "Dino Monster", "Come get the prices",
            "Play the game and earn real items.\nPlay Dino Monster.", "", result =>
              {
                  if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                  {
                      Debug.Log("ShareLink Error: " + result.Error);
                  }
                  else if (!String.IsNullOrEmpty(result.PostId))
                  {
                      StartCoroutine(getsomemoredaimond());
                      Debug.Log(result.PostId);
                  }
                  else
                  {
                      StartCoroutine(getsomemoredaimond());
                      // Share succeeded without postID
                      Debug.Log("ShareLink success!");
                  }
              });
        });
        // Opens a message-share URL holding the escaped share link with source=line. The reward
        // request, with isfb 0, starts right away and does not wait for the user to send anything.
        shareline.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("dotashare urlx" + server_config.SURL);

            string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(share_url + "&source=line");
            Application.OpenURL(url);
            StartCoroutine(getsomemoredaimond(0));


        });

    }
    /// <summary>
    /// Static coroutine, so it has to be started through an instance's StartCoroutine. It shows the
    /// connection overlay, posts the share claim, and updates the user on status 1 or shows an
    /// alert otherwise. It then runs the optional action and removes the overlay.
    /// </summary>
    public static IEnumerator getsomemoredaimond(int isfb = 1, Action anaction = null)
    {
        UnityEngine.Object prefab = PrefabLoader.Load("ui/ShowConnection", true);
        GameObject go = Instantiate(prefab) as GameObject;
        string token = UserSaveGameData.Config.Token.Trim();

        string url = server_config.SURL + "?cmd=shareddaimond";

        WWWForm form = new WWWForm();
        // The data field is a hand-built JSON string in which isfb is sent as a string. For
        // example, isfb 0 with token "abc" gives {"isfb":"0","token":"abc"}.
        form.AddField("data", "{\"isfb\":\"" + isfb + "\",\"token\":\"" + token + "\"}");
        WWW www = new WWW(url, form);

        yield return www;

        Debug.Log("dota10: " + www.text);
        ZSResponse pResult = ZSResponse.Decode(www.text);
        if (pResult.status == 1)
        {
            User.Obj(pResult.data.user);
        }
        else
        {
            advertisepage.justalert(pResult);
        }
        if (anaction != null)
            anaction();

        Destroy(go);

    }

    /// <summary>
    /// The flag check runs before the timer, so a set flag shows its message on the next physics
    /// step.
    /// </summary>
    void FixedUpdate()
    {
        if (havetoshowfulldi)
        {
            Showfulldmsg();
            havetoshowfulldi = false;
        }
        m_fTime += Time.deltaTime;
        // In auto play, once more than five seconds have passed and autoNext is false,
        // SetNextScene("SceneMap") is called again on every later physics step.
        if (M3Table.sAutoPlay)
            if (m_fTime > 5f && !autoNext)
            {
                gameObject.GetComponent<SceneManage>().SetNextScene("SceneMap");
            }
    }

    void OnDestroy()
    {
        // bannerView is set only when RequestBanner ran, that is outside phase 1.5.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    /// <summary>
    /// Shows the no_more_free_h message box; closing it plays the tick sound and closes the box.
    /// </summary>
    public static void Showfulldmsg()
    {
        ShowMessageBox.ShowMessage("no_more_free_h", (ShowMessageBox pMsg) =>
        {
            SoundManage.PlaySoundByName("SOUND/TICK");
            pMsg.Close();
        });
    }
    /// <summary>
    /// Shows the message only when the server marks the response with isfinal == 1.
    /// </summary>
    public static void Showfulldmsg(ResponseData data)
    {
        if (data.isfinal == 1)
        {
            Showfulldmsg();
        }
    }

    /// <summary>
    /// A non-empty image hides the button's first child and downloads the picture, counting toward
    /// numads. An ad without an image counts at once, and the last count reveals the slider. The
    /// click action depends on ads_type: 1 opens a link, 2 shows an image, 3 plays a video, and any
    /// other value plays a Unity Ads ad.
    /// </summary>
    public void CreateAds(Transform adsBtn, AdsList ads)
    {
        if (!ads.image.Equals(""))
        {
            adsBtn.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(DownloadImageDetail(ads.image, adsBtn, numads));
        }
        else
        {
            fin_download++;
            // numads is set before the loop in Start, so an image-less ad is compared with the
            // full count. Example: with 3 ads where one has no image, that ad makes the count 1
            // and two downloads bring it to 3. The duplicate page also downloads with amt numads,
            // so any numads of the numads+1 downloads can be the ones that reveal the slider.
            if (fin_download >= numads)
            {
                fin_download = 0;
                member_horizontalscrollsnap.SetActive(true);
            }
        }
        adsBtn.GetComponent<Button>().onClick.AddListener(() =>
        {

            if (ads.ads_type == 1)
            {
                // The link is opened only after the view report comes back with data; a reply
                // without data opens nothing.
                new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, ads.advertise_id), (ZSResponse pResponse) =>
                {
                    if (pResponse.data != null)
                    {
                        User.Obj(pResponse.data.user);
                        Application.OpenURL(ads.url_link);
                        Showfulldmsg(pResponse.data);
                    }
                });
            }
            else if (ads.ads_type == 2)
            {
                if (!is_phase1_5)
                {
                    new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, ads.advertise_id), (ZSResponse pResponse) =>
                    {
                        if (pResponse.data != null)
                        {
                            User.Obj(pResponse.data.user);
                            adsCanvas.GetChild(1).gameObject.SetActive(true);
                            adsCanvas.GetChild(0).gameObject.SetActive(true);
                            // amt 0 makes DownloadImageDetail show the panel's close button
                            // instead of counting toward the slider.
                            StartCoroutine(DownloadImageDetail(ads.url_image, adsCanvas.GetChild(0).GetChild(1), 0));
                        }
                    });
                }
                else
                {
                    // These static fields on advertisepage pass the ad to SceneVDO. isimage 1
                    // means an image and 0 a video.
                    advertisepage.adsID= ads.advertise_id;
                    advertisepage.imageurl = ads.url_image;
                    advertisepage.isimage = 1;
                    advertisepage.adsvertisement = ads;
                    gameObject.GetComponent<SceneManage>().SetNextScene("SceneVDO");
                }

            }
            else if (ads.ads_type == 3)
            {
                if (!is_phase1_5)
                {
                    // Reset so that PlayStreamingVideo's count reaches 1 and it shows the banner
                    // again afterward.
                    isPlayVideo = 0;
                    StartCoroutine(PlayStreamingVideo(ads.url_video, ads.advertise_id));
                }
                else
                {
                    advertisepage.adsvertisement = ads;
                    advertisepage.adsID = ads.advertise_id;
                    advertisepage.url = ads.url_video;
                    advertisepage.isimage = 0;
                    gameObject.GetComponent<SceneManage>().SetNextScene("SceneVDO");
                }
            }
            else
            {
                //Unity Ads 
                unityAdsID = ads.advertise_id;
                // An empty zone is turned into null by ShowAd, which selects the default
                // placement.
                ShowAd("");
            }

        });
    }

    /// <summary>
    /// Index of the reward step being shown, from 0 to 7: diamond, energy, coin, then item1 to
    /// item5. Each wait loop in GetCodeItem runs while the index equals its step.
    /// </summary>
    private int cur_redeem = 0;
    /// <summary>
    /// Set by the Continue button, or by GetCodeItem itself for a zero amount so that step passes
    /// without waiting for a click.
    /// </summary>
    private bool redeem_continue = false;
    /// <summary>
    /// Shows the eight reward kinds in a fixed order. For a positive amount it plays the next-item
    /// animation, waits 0.25 s, fills the localized name and "x amount", and shows icon child k,
    /// the step index. It then polls every physics step until Continue is pressed. Example: diamond
    /// 0 and energy 5 skip the diamond step after one physics step, then show "x 5" with icon 1
    /// until Continue.
    /// </summary>
    private IEnumerator GetCodeItem(RedeemResult redeem)
    {
        cur_redeem = 0;
        // Short pause before the wait view is swapped for the reward view.
        yield return new WaitForSeconds(.5f);
        sub_wait.SetActive(false);
        sub_you_got.SetActive(true);

        if (redeem.diamond > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Diamond");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.diamond;
            sub_item_img.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        // Consuming the flag hides this step's text and icon and clears the flag before the next
        // step, so one click advances exactly one step.
        while (cur_redeem == 0)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(0).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        // Energy uses icon child 1; the later steps follow the same pattern with children 2 to 7.
        if (redeem.energy > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Energy");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.energy;
            sub_item_img.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 1)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(1).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.coin > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Coin");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.coin;
            sub_item_img.transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 2)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(2).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.item1 > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Item1");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.item1;
            sub_item_img.transform.GetChild(3).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 3)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(3).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.item2 > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Item2");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.item2;
            sub_item_img.transform.GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 4)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(4).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.item3 > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Item3");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.item3;
            sub_item_img.transform.GetChild(5).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 5)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(5).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.item4 > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Item4");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.item4;
            sub_item_img.transform.GetChild(6).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 6)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(6).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        if (redeem.item5 > 0)
        {
            sub_item_code.GetComponent<Animator>().Play("itemcode_nextitem");
            yield return new WaitForSeconds(.25f);
            sub_item_name.SetActive(true);
            sub_item_amt.SetActive(true);
            sub_item_name.GetComponent<Text>().text = ScriptLocalization.Get("Item5");
            sub_item_amt.GetComponent<Text>().text = "x " + redeem.item5;
            sub_item_img.transform.GetChild(7).gameObject.SetActive(true);
        }
        else
        {
            redeem_continue = true;
        }
        while (cur_redeem == 7)
        {
            yield return new WaitForFixedUpdate();
            if (redeem_continue)
            {
                sub_item_name.SetActive(false);
                sub_item_amt.SetActive(false);
                sub_item_img.transform.GetChild(7).gameObject.SetActive(false);
                redeem_continue = false;
                cur_redeem++;
            }
        }
        // After the last step the popup closes, the blocker is removed and the code entry is
        // restored, so another code can be entered.
        sub_item_code.GetComponent<Animator>().Play("close");
        sub_blockinput.SetActive(false);
        sub_you_got.SetActive(false);
        sub_code_input.SetActive(true);
        cur_redeem = 0;
    }

    /// <summary>
    /// Number of slider images finished so far. It is reset to 0 each time it reaches its target.
    /// </summary>
    int fin_download = 0;
    /// <summary>
    /// After the download it waits parent z / 5 seconds; a parent at z 10 waits 2 s and one at z 0
    /// does not wait. The pixels go into a new texture, which becomes a sprite pivoted at the
    /// centre at 100 pixels per unit. amt above 0 counts toward revealing the slider, and amt 0
    /// shows the image-ad close button.
    /// </summary>
    IEnumerator DownloadImageDetail(string url, Transform imageOBJ, int amt)
    {
        WWW www = new WWW(url);
        yield return www;
        yield return new WaitForSeconds(imageOBJ.parent.position.z / 5);
        Texture2D downloaded = www.texture;
        // RGB24 with mipmaps: the new texture has no alpha channel, so transparent parts of the
        // downloaded image do not stay transparent.
        Texture2D texture = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGB24, true);
        // The texture read from www is destroyed as soon as its size has been taken; only the new
        // texture is used after that.
        Destroy(downloaded);
        www.LoadImageIntoTexture(texture);
        texture.filterMode = FilterMode.Bilinear;
        Rect rec = new Rect(0, 0, texture.width, texture.height);
        Sprite spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);

        imageOBJ.GetComponent<Image>().sprite = spriteToUse;

        if (amt > 0)
        {
            fin_download++;
            if (fin_download >= amt)
            {
                fin_download = 0;
                member_horizontalscrollsnap.SetActive(true);
            }

        }
        else
        {
            adsCanvas.GetChild(1).gameObject.SetActive(true);
        }
        www.Dispose();
        www = null;
    }

    public void ShowAd(string zone = "")
    {
        // An empty zone becomes null, which selects the default placement.
        if (string.Equals(zone, ""))
        {
            zone = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // If no ad is ready, nothing is shown and no result callback runs, so nothing is reported.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }
    /// <summary>
    /// Only a finished ad reports unityAdsID to the server; a skipped or failed ad is only logged.
    /// </summary>
    private void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, unityAdsID), (ZSResponse pResponse) =>
                {
                    if (pResponse.data != null)
                    {
                        User.Obj(pResponse.data.user);
                        Showfulldmsg(pResponse.data);

                    }
                });
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }

    /// <summary>
    /// Saves the time scale and sets it to 0. One frame is yielded first so that isShowing can
    /// become true, then it waits until the ad closes and restores the saved scale.
    /// </summary>
    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }

    int isPlayVideo = 0;
    /// <summary>
    /// Hides the banner, turns the screen to landscape and waits until the resolution reports width
    /// at least height. It then plays the movie full screen with its controls hidden, returns to
    /// portrait and waits for height at least width. The view is reported only after that.
    /// </summary>
    IEnumerator PlayStreamingVideo(string URL, int adsID)
    {
        bannerView.Hide();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        while (Screen.currentResolution.height > Screen.currentResolution.width)
        {
            yield return null;
        }
        Handheld.PlayFullScreenMovie(URL, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        // Two end-of-frame waits come before switching the orientation back to portrait.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Screen.orientation = ScreenOrientation.Portrait;
        while (Screen.currentResolution.height < Screen.currentResolution.width)
        {
            yield return null;
        }
        new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, adsID), (ZSResponse pResponse) =>
        {
            if (pResponse.data != null)
            {
                User.Obj(pResponse.data.user);
                Showfulldmsg(pResponse.data);
            }
        });

        isPlayVideo++;
        // CreateAds resets isPlayVideo to 0 before starting this coroutine, so here it is at least
        // 1 and the banner is shown again.
        if (isPlayVideo >= 1)
        {
            bannerView.Show();
        }
    }

    /// <summary>
    /// Stays null unless RequestBanner ran.
    /// </summary>
    BannerView bannerView;
    /// <summary>
    /// Loads a standard banner at the bottom of the screen. When a click on it leaves the app, the
    /// server is told about a "banner" click. If the reply has data but no stage_reward, the
    /// no-more-free message is shown.
    /// </summary>
    private void RequestBanner()
    {
        bannerView = new BannerView(admobID, AdSize.Banner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.OnAdLeavingApplication += (sender, args) =>
        {
            Debug.Log("dota10: ads clicked");
            new SConnect(new RQadmobclicked(UserSaveGameData.Config.Token, "banner"), (ZSResponse pResponse) =>
            {
                // A reply without data is ignored, so neither the user update nor the message
                // happens.
                if (pResponse.data == null)
                    return;
                User.Obj(pResponse.data.user);
                if (pResponse.data.stage_reward == null)
                {
                    ShowMessageBox.ShowMessage("no_more_free_h", (ShowMessageBox pMsg) =>
                    {
                        SoundManage.PlaySoundByName("SOUND/TICK");
                        pMsg.Close();
                    });
                }

            });
        };
        bannerView.LoadAd(request);
    }

    /// <summary>
    /// Posts the push token, device id, opennoti 1, the current user id, platform "android" and
    /// bDev 0 to the push-set URL. The result is only logged, and the waiting overlay is hidden
    /// whether the request succeeds or fails.
    /// </summary>
    IEnumerator setidtoserver(string uuid, string providerName, string registrationId)
    {


        string url = server_config.SURLO_pushset;

        WWWForm wwwf = new WWWForm();
        wwwf.AddField("pushtoken", registrationId
            );
        wwwf.AddField("deviceid", uuid.ToString()
            );
        wwwf.AddField("opennoti", 1.ToString());
        wwwf.AddField("uid", User.Obj(null).userID.ToString());
        wwwf.AddField("platform", "android"
            );
        wwwf.AddField("bDev", 0.ToString());
        WWW www = new WWW(url, wwwf);
        Debug.Log("UTNotifications pushsetx" + url);
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            Debug.Log("UTNotifications pushset" + www.text);
        }
        else
        {
            Debug.Log("UTNotifications pushset error" + www.error);
        }
        waitloading.SetActive(false);
    }


}
