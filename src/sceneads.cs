/*
 * Shows the detail page of the advertisement held in the static ads field: texts, duration,
 * reward, images and share counts. Start loads localized labels, finds widgets by name and child
 * index, fills them, starts image downloads and wires four share buttons and a play button. Each
 * share button starts shareincrement, which posts the share and, on success, replaces ads with the
 * returned record and redraws the texts. Depending on ads_type, the play button either hands the
 * ad to SceneVDO through static fields on advertisepage or reports it and opens its link.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Newtonsoft.Json;

public class sceneads : MonoBehaviour {
    /// <summary>
    /// Static, so a value set by another scene is visible here; shareincrement replaces it.
    /// </summary>
    public static AdsList ads = null ;
    private Image member_imageframe;
    private Image member_display_pic;
    private GameObject member_playbutton;
    private Text member_viewed_text, member_title;
    private Button member_fb;
    private Button member_tw;
    private Button member_gg;
    private Button member_line;
    private Text member_fb_text, member_tw_text, member_gg_text, member_line_text, member_description,member_time,times,member_category;
    

    private GameObject diamondicon, Hicon, rewardtext;

    private string diamonds_unit, timemins;
      private string energy;
    private string description;
    private string category;
    private bool isThai = true;
    #region widget funcion
    IEnumerator loadmorepic(Image i, string img)
    {
        img = img.Replace("\\", string.Empty);
        if (img.StartsWith("\""))
        {
            img = img.Substring(1, img.Length - 1);
        }
        if (img[img.Length - 1] == '"')
        {
            img = img.Substring(0, img.Length - 1);
        }
        print(img);
        print(img);

        WWW www = new WWW(img);
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            Texture2D texs = www.texture;
            if (texs != null)
            {
                i.color = new Color(255, 255, 255, 255);
                // Uses the whole texture, with a centered pivot and 100 pixels per unit.
                Sprite mysprite = Sprite.Create(texs, new Rect(0, 0, texs.width, texs.height), new Vector2(.5f, .5f), 100);
                i.sprite = mysprite;
            }
        }
        www.Dispose();
        // The play button appears once the download ends, whether it succeeded or not.
        if (member_playbutton != null) member_playbutton.SetActive(true);
    }
    /// <summary>
    /// Fills texts in the current language, prefixing the localized description and category
    /// labels, and writes the four share counts. isThai must be decided before the call.
    /// </summary>
    void updatetext()
    {
        if (isThai)
        {
            member_description.text = description + ads.desc_th;
            member_title.text = ads.title_th;
            member_category.text = category + ads.category_th;
        }
        else
        {
            member_description.text = description + ads.desc_en;
            member_title.text = ads.title_en;
            member_category.text = category + ads.category_en;
        }
        member_fb_text.text = "" + ads.share_fb;
        member_tw_text.text = "" + ads.share_tw;
       member_gg_text.text = "" + ads.share_gg;
        member_line_text.text = "" + ads.share_line;
    }
    #endregion
    // Use this for initialization
    void Start()
    {

       
        description = "description - ";
        // TryGetTermTranslation writes its out argument even when it fails, so each default is
        // assigned again when the term is missing.
        bool ress = I2.Loc.LocalizationManager.TryGetTermTranslation("description", out description);
        if (!ress) description = "description - ";
        category = "category - ";
        ress = I2.Loc.LocalizationManager.TryGetTermTranslation("category", out category);
        if (!ress) category = "category - ";
        diamonds_unit = "Diamond";
        ress = I2.Loc.LocalizationManager.TryGetTermTranslation("Diamond", out diamonds_unit);
        if (!ress) diamonds_unit = "Diamond";
        timemins = "time %d mins";
        ress = I2.Loc.LocalizationManager.TryGetTermTranslation("time mins", out timemins);
        if (!ress) timemins = "time %d mins";
        energy = "Heart";
        ress = I2.Loc.LocalizationManager.TryGetTermTranslation("Energy", out energy);
        if (!ress) energy = "Heart";

        // Shows the pending message once and clears the flag.
        if(SceneMenuMatch3.havetoshowfulldi)
        {
            SceneMenuMatch3.Showfulldmsg();
            SceneMenuMatch3.havetoshowfulldi = false;
        }
         member_display_pic = GameObject.Find("memberdisplaypix").GetComponent<Image>();
         member_category = GameObject.Find("cat_member").GetComponent<Text>() ;
       Transform item = this.transform.GetChild(0);

       member_imageframe = item.GetChild(0).GetChild(1).gameObject.GetComponent<Image>();
       member_playbutton = item.GetChild(0).GetChild(2).gameObject;
       member_title = item.GetChild(1).GetChild(0).gameObject.GetComponent<Text>();
       member_viewed_text = item.GetChild(2).GetChild(1).gameObject.GetComponent<Text>();

       member_fb = item.GetChild(3).GetChild(0).gameObject.GetComponent<Button>();
       member_tw = item.GetChild(3).GetChild(1).gameObject.GetComponent<Button>();
       member_gg = item.GetChild(3).GetChild(2).gameObject.GetComponent<Button>();
       member_line = item.GetChild(3).GetChild(3).gameObject.GetComponent<Button>();


       member_fb_text = item.GetChild(3).GetChild(0).GetChild(0).gameObject.GetComponent<Text>();
       member_tw_text = item.GetChild(3).GetChild(1).GetChild(0).gameObject.GetComponent<Text>();
       member_gg_text = item.GetChild(3).GetChild(2).GetChild(0).gameObject.GetComponent<Text>();
       member_line_text = item.GetChild(3).GetChild(3).GetChild(0).gameObject.GetComponent<Text>();
       member_description = item.GetChild(4).GetChild(0).gameObject.GetComponent<Text>();


         times = GameObject.Find("timees").GetComponent<Text>();
          diamondicon = GameObject.Find("diamondicon");
          Hicon = GameObject.Find("Hearticon");
          rewardtext = GameObject.Find("rewardtext");
          // ads is read from here on, so it must be set before Start runs; the null check further
          // down guards only the share and play setup.
          int tmins = ads.lenghtsecond / 60;
          int tsec = ads.lenghtsecond % 60;
          // Formats the duration as two-digit minutes and seconds joined by a dot and puts it in
          // place of %d: 125 seconds gives "02.05".
          string smin = tmins > 9 ? "" + tmins : "0" + tmins;
          string ssec = tsec > 9 ? "" + tsec : "0" + tsec;
          times.text = timemins.Replace("%d", smin + "." + ssec);
          bool isenergy=false;
          // A positive hearts_reward shows the heart icon and hearts amount. Otherwise the diamond
          // icon and diamonds_reward are shown.
          if (ads.hearts_reward > 0)
          {
              isenergy = true;
              diamondicon.SetActive(false);
          }
          else Hicon.SetActive(false);
          
          rewardtext.GetComponent<Text>().text = (isenergy ? ads.hearts_reward : ads.diamonds_reward) + " " + (isenergy ? energy: diamonds_unit);

        transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            this.gameObject.GetComponent<SceneManage>().SetNextScene("sceneadslist");
        });
        // Any language other than "Thai" uses the English texts. This is set before updatetext
        // runs below.
        if ("Thai" != UserSaveGameData.Config.Language) isThai = false;


        if (ads != null)
        {
            // The label's own "/d" placeholder becomes the view count.
            member_viewed_text.text = member_viewed_text.text.Replace("/d", "" + ads.viewed);
            
            // The picture uses url_image when present, else image.
            string displayimg = string.IsNullOrEmpty(ads.url_image) ? ads.image : ads.url_image;
            // The share link is url_video by default, image for ads_type 2, and url_link whenever
            // it is non-empty.
            string shareurl = ads.url_video;
            if(ads.ads_type==2)
			{
				shareurl=ads.image;
			}
            shareurl=string.IsNullOrEmpty(ads.url_link) ? shareurl : ads.url_link;
           updatetext();
            if(!string.IsNullOrEmpty(ads.url_circle_pic))
            StartCoroutine(loadmorepic(member_display_pic, ads.url_circle_pic));

            StartCoroutine(loadmorepic(member_imageframe, displayimg));
            member_fb.onClick.AddListener(() =>
            {
                FBManager.Obj.FeedShare(shareurl, ads.title_en, ads.desc_en, ads.desc_th, string.Empty, result =>
                {
                    // A cancelled or failed share is only logged. Any other result counts as a
                    // share, with or without a post id.
                    if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("ShareLink Error: " + result.Error);
                    }
                    else if (!String.IsNullOrEmpty(result.PostId))
                    {
                        StartCoroutine(shareincrement("fb"));
                        // Print post identifier of the shared content
                        Debug.Log(result.PostId);
                    }
                    else
                    {
                        StartCoroutine(shareincrement("fb"));
                         Debug.Log("ShareLink success!");
                    }
                });

            });
            member_tw.onClick.AddListener(() =>
            {
                string tw = "http://twitter.com/intent/tweet";
                // Title, link and description are URL-escaped before going into the query string.
                Application.OpenURL(tw
                  + "?text=" + WWW.EscapeURL(ads.title_en)
                  + "&url=" + WWW.EscapeURL(shareurl)
                  + "&related=" + WWW.EscapeURL(ads.desc_en)
                  + "&lang=" + WWW.EscapeURL("en")
                                                  
                                                  );
                StartCoroutine(shareincrement("tw"));
            });
            member_gg.onClick.AddListener(() =>
            {
                Application.OpenURL("https://plus.google.com/share?url=" + WWW.EscapeURL(shareurl));
                StartCoroutine(shareincrement("gg"));
            });
            member_line.onClick.AddListener(() =>
            {
                Application.OpenURL("http://line.me/R/msg/text/?" + WWW.EscapeURL(shareurl));
                StartCoroutine(shareincrement("line"));

            });

            member_playbutton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
				// ads_type 2 opens SceneVDO with the picture, 3 with the video url, and 1 reports
				// the ad and opens url_link. Other values do nothing.
				if (ads.ads_type == 2)
				{
					  advertisepage.adsID = ads.advertise_id;
					  advertisepage.imageurl = displayimg;
					 advertisepage.isimage = 1;
                     advertisepage.adsvertisement = ads;
					 this.gameObject.GetComponent<SceneManage>().SetNextScene("SceneVDO");
				}
				else if (ads.ads_type == 3)
				{
					  advertisepage.adsvertisement = ads;
					 advertisepage.adsID = ads.advertise_id;
					 advertisepage.url = ads.url_video;
					 advertisepage.isimage = 0;
					 this.gameObject.GetComponent<SceneManage>().SetNextScene("SceneVDO");
				}
                else if (ads.ads_type == 1)
                {
                    new SConnect(new RQAdsReport(UserSaveGameData.Config.Token, ads.advertise_id), (ZSResponse pResponse) =>
                    {
                        // The user and message are applied only when data came back; status is not
                        // checked here.
                        if (pResponse.data != null)
                        {
                            User.Obj(pResponse.data.user);
                            Application.OpenURL(ads.url_link);
                            SceneMenuMatch3.Showfulldmsg(pResponse.data);
                        }


                    });
                }
				
            });
        }
    }
    /// <summary>
    /// Posts to server_config.SURL with the command shareads, sending a JSON string with the token,
    /// ad id and share name in the form field data.
    /// </summary>
    IEnumerator shareincrement(string sharename)
    {
        string urlx = server_config.SURL + "?cmd=shareads";
        WWWForm form = new WWWForm();
        string data = "{\"token\":\"" + UserSaveGameData.Config.Token + "\",\"advertise_id\":\"" + ads.advertise_id + "\",\"sharename\":\"" + sharename + "\"}";
        form.AddField("data", data);
        WWW w = new WWW(urlx, form);
		
        Debug.Log("dotaF:" + data);
        yield return w;

        if (string.IsNullOrEmpty(w.error))
        {
            JSONObject j = new JSONObject(w.text);
            // On status 1 the returned advertised record replaces ads, and updatetext redraws the
            // share counts. Other statuses are only logged; a network error does nothing.
            if ((int)j.GetField("status").n == 1)
            {
                string temp = j.GetField("data").GetField("advertised").ToString();
                Debug.Log("dotaT:" + temp);
                ads = Newtonsoft.Json.JsonConvert.DeserializeObject<AdsList>(temp);
                updatetext();
            }
            else
            {
                Debug.Log("dotaF:" + w.text);
            }
        }
    }
    // Update is called once per frame
    void Update () {
	
	}
}
