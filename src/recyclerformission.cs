/*
 * Lists missions in a recycled scroll view. Start requests the missions, stores them and calls the
 * inherited init, which then uses getsize and updatedata to build rows. Each row shows the largest
 * reward with its sprite, the localized name, a percentage and bar, and either an accept button or
 * a cleared object. Accepting sends RQacceptmission; on success the mission is marked accepted and
 * the button is swapped for the cleared object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using System;
/// <summary>
/// Binds one Mission from missions to a recycled row.
/// </summary>
public class recyclerformission : bprecyclerview {
    private Mission[] missions;
    private List<Sprite> listsp = null;
    public Sprite sp_item1, sp_item2, sp_item3, sp_item4, sp_item5, sp_coin, sp_diamond, sp_energy;
    public override void updatedata(int index, GameObject instance)
    {

        Mission adata = missions[index];
        // Cleared or accepted missions show as full. Otherwise progress is read as a percent: 45
        // becomes .45 and "45%".
        float percentvalue = adata.cleared > 0 || adata.accepted > 0 ? 1 : .01f * adata.progress;

        /////////////////////////// display reward
        int max = 0;
        // Indexes follow the sprite order built in Start. Strict > keeps the earlier field on
        // ties, and all-zero rewards show the coin sprite with "x0".
        int maxidx = 0;
        if (adata.coin > max)
        {
            max = adata.coin;
            maxidx = 0;
        }
        if (adata.diamonds > max)
        {
            max = adata.diamonds;
            maxidx = 1;
        }
        if (adata.energy > max)
        {
            max = adata.energy;
            maxidx = 2;
        }
        if (adata.item01 > max)
        {
            max = adata.item01;
            maxidx = 3;
        }
        if (adata.item02 > max)
        {
            max = adata.item02;
            maxidx = 4;
        }
        if (adata.item03 > max)
        {
            max = adata.item03;
            maxidx = 5;
        }
        if (adata.item04 > max)
        {
            max = adata.item04;
            maxidx = 6;
        }
        if (adata.item05 > max)
        {
            max = adata.item05;
            maxidx = 7;
        }
         instance.transform.GetChild(0).GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "x" + max;
         // Any language other than English shows the Thai name.
         instance.transform.GetChild(2).GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = I2.Loc.LocalizationManager.CurrentLanguage.Equals("English") ? adata.mission_name_en : adata.mission_name_th;


         instance.transform.GetChild(5).gameObject.GetComponent<UnityEngine.UI.Text>().text =Mathf.RoundToInt(percentvalue*100)+"%";
        /////////////////////////// end display reward
        RectTransform stripe = instance.transform.GetChild(3).gameObject.GetComponent<RectTransform>();
        RectTransform stripes = instance.transform.GetChild(3).GetChild(0).gameObject.GetComponent<RectTransform>();
        Button accept = instance.transform.GetChild(2).GetChild(1).gameObject.GetComponent<UnityEngine.UI.Button>();
        // Rows are reused for other indexes, so listeners from an earlier binding are cleared;
        // otherwise one tap could send the accept request for a mission this row showed before.
        accept.onClick.RemoveAllListeners();
        UnityEngine.UI.Image img = instance.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>();
        img.sprite = listsp[maxidx];
        GameObject cleared = instance.transform.GetChild(2).GetChild(2).gameObject;
        if (adata.accepted > 0)
        {
            Debug.Log(adata.accepted+",,"+instance.name);
            accept.gameObject.SetActive(false);
            cleared.SetActive(true);
        }
        else
        {
            
            cleared.SetActive(false);
            accept.gameObject.SetActive(true);
            accept.onClick.AddListener(() =>
            {
                new SConnect(new RQacceptmission(UserSaveGameData.Config.Token, adata.mission_id), (ZSResponse pResponse) =>
                {
                    if (pResponse.status == 1)
                    {
                        User.Obj(pResponse.data.user);
                        // Setting accepted on the stored Mission makes later rebinds of this index
                        // show the cleared state without another request.
                        adata.accepted = 1;
                        // Unity's overloaded null check also treats destroyed objects as null, so
                        // these objects are only touched while they still exist.
                        if (accept != null)
                        {
                            accept.onClick.RemoveAllListeners();
                            accept.gameObject.SetActive(false);
                        }
                        if(cleared!=null)
                        cleared.SetActive(true);
                    }
                });
            });
        }
        float percentsized = stripe.rect.width;
        // Pulls the fill's right edge in by the unfinished share of the stripe width: a width of
        // 400 at .45 gives -220.
        stripes.offsetMax = new Vector2(-percentsized * (1-percentvalue), stripes.offsetMax.y);
    }
    public override int getsize()
    {
        // The list is empty until the missions arrive. init() then builds the rows from missions.
        if (missions == null)
            return 0;
        return missions.Length;
    }
    void Start()
    {

        // listsp must be filled before init leads to updatedata, which indexes it with maxidx 0 to
        // 7.
        listsp = new List<Sprite>();
        listsp.Add(sp_coin);
        listsp.Add(sp_diamond);
        listsp.Add(sp_energy);
        listsp.Add(sp_item1);
        listsp.Add(sp_item2);
        listsp.Add(sp_item3);
        listsp.Add(sp_item4);
        listsp.Add(sp_item5);
        new SConnect(new RQloadmission(UserSaveGameData.Config.Token), (ZSResponse pResponse) =>
        {
            if (pResponse.status == 1)
            {
                User.Obj(pResponse.data.user);
                missions = pResponse.data.clr_missions;
                init();
            }

        });
        Debug.Log("mee");
        // Finds a button named closeoption and makes it request SceneMenu from the scene's
        // SceneManage.
        GameObject.Find("closeoption").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            SceneManage sc = (SceneManage)FindObjectOfType(typeof(SceneManage));
            sc.SetNextScene("SceneMenu");
        });
    }
}
