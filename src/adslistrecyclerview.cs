/*
 * Shows a scrolling list of ads and opens the ad scene for the one whose play button is pressed.
 * Start looks up the back button, the total-diamond label and the scene manager, and loads
 * translated unit strings. It then requests the ads with the saved token; on success it keeps the
 * usable ads in data and calls init. updatedata fills each recycled row from data and starts
 * loadmorepic, which downloads the row's picture and frees it once the row is gone.
 */
using Opencoding.Console;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class adslistrecyclerview : bprecyclerview
{
    

    /// <summary>
    /// Stays null until the load callback fills it, so until then getsize returns 0 and updatedata
    /// returns at once.
    /// </summary>
    private List<AdsList> data;

    
    SceneManage smg;    
    private string views;
    private string timemins;
    string diamonds_unit;
    

    

    /// <summary>
    /// Set in Start from the current language; true shows English titles, false Thai ones.
    /// </summary>
    bool iseng = true;

    public adslistrecyclerview()
    {

    }

    public override void updatedata(int index, GameObject instance)
    {
        if (data == null || data.Count == 0)
        {
            return;
        }
        // Wraps the index so rows past the end reuse entries; with 5 ads, index 7 shows ad 2.
        index = index % data.Count;
        AdsList ads = data[index];
        // These lookups depend on the row prefab's child order: child 1 holds title, views and
        // time; child 0's child 1 is the picture; child 2 is the play button.
        Text title = instance.transform.GetChild(1).GetChild(0).gameObject.GetComponent<Text>();
        Text views = instance.transform.GetChild(1).GetChild(1).GetChild(0).gameObject.GetComponent<Text>();
        Text time = instance.transform.GetChild(1).GetChild(2).gameObject.GetComponent<Text>();
        Image image_ = instance.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Image>();
        Button play = instance.transform.GetChild(2).gameObject.GetComponent<Button>();
        title.text = iseng ? ads.title_en : ads.title_th;
        views.text = ads.viewed + " " + this.views;
        // For example 125 seconds gives min 2 and second 5, padded to "02" and "05".
        int min = ads.lenghtsecond / 60;
        int second = ads.lenghtsecond % 60;
        String smin = min > 9 ? "" + min : "0" + min;
        String ssecond = second > 9 ? "" + second : "0" + second;

        // The "%d" placeholder becomes "02.05", so a translation without "%d" shows no length.
        time.text = timemins.Replace("%d", smin + "." + ssecond + "");

        StartCoroutine(loadmorepic(image_, ads.image));
        play.onClick.AddListener(() =>
        {
            // The chosen ad is handed to the next scene through a static field before the scene
            // switch.
            sceneads.ads = ads;

            smg.SetNextScene("SceneADS");
        });
    }
    IEnumerator loadmorepic(Image i, String img)
    {
        // Strips backslashes and one quote at each end, so a JSON-escaped quoted URL becomes a
        // plain URL.
        img = img.Replace("\\", "");
        if (img.StartsWith("\""))
        {
            img = img.Substring(1, img.Length - 1);
        }
        if (img[img.Length - 1].CompareTo('"') == 0)
        {
            img = img.Substring(0, img.Length - 1);
        }
      
        print(img);
        print(img);
        WWW www = new WWW(img);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texs = www.texture;
            www.Dispose();

            if (texs != null)
            {
                if (i != null)
                {
                    i.color = new Color(255, 255, 255, 255);
                }

                // The sprite spans the whole texture, pivot centred, 100 pixels per unit.
                Sprite mysprite = Sprite.Create(texs, new Rect(0.0f, 0.0f, texs.width, texs.height), new Vector2(0.5f, 0.5f), 100.0f);
                if (i != null)
                {
                    i.sprite = mysprite;
                }
                if (i != null)
                {
                    i.enabled = true;
                }
                // The picture is released once its row is destroyed as the list scrolls past it.
                while (i != null)
                {
                    yield return null;
                }
                Destroy(mysprite);
                Destroy(texs);
            }
        }
        else
        {
            www.Dispose();
        }
    }
    public override int getsize()
    {
        return data == null ? 0 : data.Count;
    }

    void Start()
    {
        GameObject goback = GameObject.Find("GOBACK");
        GameObject totaldiamondgain = GameObject.Find("totaldimon");
        smg = FindObjectOfType<SceneManage>();
        goback.GetComponent<Button>().onClick.AddListener(() =>
        {
            smg.SetNextScene("sceneselectads");

        });
        // Each term starts with an English default and is reset to it when lookup fails, since the
        // out parameter overwrites it.
        views = "views";
        bool trans = I2.Loc.LocalizationManager.TryGetTermTranslation("view", out views);
        if (!trans)
        {
            views = "views";
        }
        diamonds_unit = "Diamond";
        trans = I2.Loc.LocalizationManager.TryGetTermTranslation("Diamond", out diamonds_unit);
        if (!trans)
        {
            diamonds_unit = "Diamond";
        }
        timemins = "time %d mins";
        trans = I2.Loc.LocalizationManager.TryGetTermTranslation("time mins", out timemins);
        if (!trans)
        {
            timemins = "time %d mins";
        }
        iseng = I2.Loc.LocalizationManager.CurrentLanguage.Equals("English");
        new SConnect(new RQLoadAds(UserSaveGameData.Config.Token), new OnConnectionSuccessResult(pResponse =>
        {
           String totaldiamondgain_ = "0";
            if (pResponse.data.ads_list!=null)
            {
                User.Obj(pResponse.data.user);
                data = new List<AdsList>();
                for (int i = 0; i < pResponse.data.ads_list.Length; i++)
                {
                    AdsList ad = pResponse.data.ads_list[i];
                    // Ads with ads_type 0 are left out of the list.
                    if (ad.ads_type!=0)
                    {
                        data.Add(ad);
                    }
                }
                // The total stays "0" when the summary or its field is missing.
                if (pResponse.data.ads_log_sum != null)
                {
                    if (pResponse.data.ads_log_sum.totaldiamond_gain!=null)
                    {
                        totaldiamondgain_ = pResponse.data.ads_log_sum.totaldiamond_gain;
                    }
                }
                // Runs only after data is filled, so getsize reports the filtered count.
                init();
                
            }
            
            // The total gained from ads is set even when the response has no ads list.
            totaldiamondgain.GetComponent<Text>().text = totaldiamondgain_;
        }), true);
    }

}
