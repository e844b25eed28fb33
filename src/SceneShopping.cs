using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using UnityEngine.UI.Extensions; 
using System.IO;


public class SceneShopping : MonoBehaviour
{
    private const float list_lower_offset = 230f;
    private const float content_height = 350f;

    private ProductList[] products, myproducts;
    private OrderList[] myorders;

    private ProductList sel_product;
    private Product sel_detail;

    public int shop_amt;
    public int myorder_amt;

    Animator anim;
	public State state = State.SHOP;

    Coroutine animstate;
    bool busy = false;
    SConnect ordering;

    Transform[] shopitems, myitems;
    public float list_dist;
    public int top_id;

    public float myorder_dist;
    public int top_md;

    RectTransform order_rect, myorder_rect;

    GameObject member_canvas;
    GameObject member_scroll_item;
    GameObject member_content_order;

    GameObject member_scroll_myorder;
    GameObject member_content_myorder;

    GameObject member_scroll_itemdesc;
    GameObject member_content_itemdesc;
        GameObject member_item_txt;

        GameObject member_horizontalscrollsnap;
        GameObject member_wait;
        GameObject member_buttonl;
        GameObject member_buttonr;

        GameObject member_coin_amt;
        GameObject member_item_desc;

    GameObject member_itemname;
    GameObject member_name_text;
    GameObject member_surname_text;
    GameObject member_address_text;
    GameObject member_toggle_idcard;
    GameObject member_toggle_passport;
    GameObject member_idcard_text;
    GameObject member_email_text;
    GameObject member_phone_text;

    GameObject member_coint_amt;
    GameObject member_myorder_btn;
    GameObject member_goldbuy_btn;
    GameObject member_confirm_btn;

    GameObject member_back;

    GameObject member_bigimg;
    GameObject member_btn_close;
    GameObject member_bigimg1;

    GameObject member_idimage;
    bool haspic = false;
    public Texture2D tobeupload;
    bool[] download_finish;



    public enum State
    {
        SHOP,
        MYORDER,
        ITEM_DETAIL,
        MYORDER_DETAIL,
        BUY_CONFIRM
    }

    void InitVariableUIObject(GameObject root)
    {
        member_canvas = root;

        //shop
        member_scroll_item = root.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject;
        member_content_order = root.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;

        //pack
        member_scroll_myorder = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject;
        member_content_myorder = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;

        //ItemSelection_detail
        member_scroll_itemdesc = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject;
        member_content_itemdesc = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;
            member_item_txt = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;

            member_horizontalscrollsnap = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
            member_wait = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject;
            member_buttonl = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
            member_buttonr = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject;

            member_coin_amt = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(3).gameObject;
            member_item_desc = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject;

        //BuyConfirmation
        member_itemname = root.transform.GetChild(4).gameObject.transform.GetChild(1).gameObject;
        member_name_text = root.transform.GetChild(4).gameObject.transform.GetChild(9).gameObject;
        member_surname_text = root.transform.GetChild(4).gameObject.transform.GetChild(10).gameObject;
        member_address_text = root.transform.GetChild(4).gameObject.transform.GetChild(11).gameObject;
        member_toggle_idcard = root.transform.GetChild(4).gameObject.transform.GetChild(12).gameObject.transform.GetChild(0).gameObject;
        member_toggle_passport = root.transform.GetChild(4).gameObject.transform.GetChild(12).gameObject.transform.GetChild(1).gameObject;
        member_idcard_text = root.transform.GetChild(4).gameObject.transform.GetChild(13).gameObject;
        member_email_text = root.transform.GetChild(4).gameObject.transform.GetChild(14).gameObject;
        member_phone_text = root.transform.GetChild(4).gameObject.transform.GetChild(15).gameObject;
        member_idimage = root.transform.GetChild(4).gameObject.transform.GetChild(16).gameObject;

        //Member
        member_coint_amt = root.transform.GetChild(5).gameObject.transform.GetChild(2).gameObject;
        member_myorder_btn = root.transform.GetChild(5).gameObject.transform.GetChild(3).gameObject;
        member_goldbuy_btn = root.transform.GetChild(5).gameObject.transform.GetChild(4).gameObject;
        member_confirm_btn = root.transform.GetChild(5).gameObject.transform.GetChild(5).gameObject;

        //BackButton
        member_back = root.transform.GetChild(6).gameObject;

        //bigimg
        member_bigimg = root.transform.GetChild(7).gameObject;
        member_bigimg1 = root.transform.GetChild(7).gameObject.transform.GetChild(1).gameObject;
        member_btn_close = root.transform.GetChild(7).gameObject.transform.GetChild(2).gameObject;

        if(!SceneMenuMatch3.is_phase1_5)
        {
            member_idimage.SetActive(false);
        }

    }
    static public string pptofile = null;
    public static IEnumerator UploadTexture(Texture2D tex, string uploadURL, string filename , string data)
    {

        pptofile = null;
        Debug.Log("dotaupload start uploading");
        byte[] bytes = tex.EncodeToPNG();
        WWWForm postForm = new WWWForm();
        postForm.AddBinaryData("theFile", bytes, filename, "image/png");
        postForm.AddField("data", data);
        WWW upload = new WWW(uploadURL, postForm);
        yield return upload;

       
        if (upload.error == null)
        {
            
            Debug.Log("dotaupload upload done :" + upload.text);
            JSONObject jso = new JSONObject(upload.text);
            if( jso.GetField("data")!=null  && jso.GetField("data").GetField("user") != null)
            {
                pptofile = jso.GetField("data").GetField("user").GetField("fbimg").str;
            }
            
        }
        else
        {
            Debug.Log("dotaupload Error during upload: " + upload.error);
        }
        upload.Dispose();


    }




    public static IEnumerator UploadFileCo(string localFileName, string uploadURL)
    {
        WWW localFile = new WWW("file:///" + localFileName);
        yield return localFile;

        if (localFile.error == null)
            Debug.Log("Loaded file successfully");
        else
        {
            Debug.Log("Open file error: " + localFile.error);
            yield break; // stop the coroutine here
        }

        WWWForm postForm = new WWWForm();
        postForm.AddBinaryData("theFile", localFile.bytes, localFileName, "text/plain");

        WWW upload = new WWW(uploadURL, postForm);
        yield return upload;

        if (upload.error == null)
            Debug.Log("upload done :" + upload.text);
        else
            Debug.Log("Error during upload: " + upload.error);
    }

    public static IEnumerator loadimagefromfile(GameObject image)
    {
        yield break;
    }
    // Use this for initialization
    void Start()
    {
        InitVariableUIObject(GameObject.Find("Canvas"));

        order_rect = member_content_order.GetComponent<RectTransform>();
        myorder_rect = member_content_myorder.GetComponent<RectTransform>();        

        shopitems = new Transform[member_content_order.transform.childCount];
        for (int i = 0; i < shopitems.Length; i++)
        {
            shopitems[i] = member_content_order.transform.GetChild(i);
        }

        myitems = new Transform[member_content_myorder.transform.childCount];
        for (int i = 0; i < myitems.Length; i++)
        {
            myitems[i] = member_content_myorder.transform.GetChild(i);
        }
        new SConnect(new RQProductList(UserSaveGameData.Config.Token), pEventSuccess: delegate (ZSResponse pResponse)
        {
            if (pResponse.data != null)
            {
                if (pResponse.data.user != null)
                {
                    User.Obj(pResponse.data.user);
                }
                if (pResponse.data.product_list != null)
                {
                    products = pResponse.data.product_list;
                    shop_amt = products.Length;
                    order_rect.sizeDelta = new Vector2(0, (content_height * shop_amt) + list_lower_offset);
                    BuildList(shopitems, products);
                }
            }
        });

        member_idimage.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            
            UnityEngine.Object prefab = PrefabLoader.Load("filechosser", true);
            GameObject cv = Instantiate(prefab) as GameObject;
            cv.transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate = delegate (string apath, Sprite asprite , Texture2D tex)
            {
                tobeupload = null;
                if (asprite == null || asprite.name == "_loading_555")
                {
                    UnityEngine.Debug.Log("dota40: + loading555");
                    UnityEngine.Object blackblock_prefab = PrefabLoader.Load("blackblock", false);
                    GameObject cvb = Instantiate(blackblock_prefab) as GameObject;
                    StartCoroutine(filesbrowers.loadmorepic(member_idimage.GetComponent<Image>(), apath, delegate (Texture2D atexture)
                    {
                        tobeupload = atexture;
                        Destroy(cvb);
                    }));
                    
                }
                else
                {
                    member_idimage.GetComponent<Image>().sprite = asprite;
                    tobeupload = tex;
                }
                haspic = true;
            }; 
        });



        anim = member_canvas.GetComponent<Animator>();

        member_myorder_btn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (busy)
            {
                return;
            }
            if (animstate != null)
            {
                StopCoroutine(animstate);
            }
            animstate = StartCoroutine(UpdateState(State.MYORDER, 0.4f));
            new SConnect(new RQLoadMyOrder(UserSaveGameData.Config.Token), pEventSuccess: delegate (ZSResponse mResponse)
            {

                   if (mResponse.data != null)
                    {
                        if(mResponse.data.order_list != null)
                        {
                            myorders = mResponse.data.order_list;
                            myorder_amt = myorders.Length;
                            myorder_rect.sizeDelta = new Vector2(0, (content_height * myorder_amt) + list_lower_offset);
                            myproducts = ConvertToProducts(myorders);
                            BuildList(myitems, myproducts);
                            anim.Play("shopping_myorder_in");
                        }

                        if (mResponse.data.user != null)
                        {
                            User.Obj(mResponse.data.user);
                        }

                    } 
            });
        });

        member_goldbuy_btn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (busy)
            {
                return;
            }
            if (animstate != null)
            {
                StopCoroutine(animstate);
            }
            animstate = StartCoroutine(UpdateState(State.BUY_CONFIRM, 0.35f));
            if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
            {
                member_itemname.GetComponent<Text>().text = sel_product.display_name_en;
            }
            else
            {
                member_itemname.GetComponent<Text>().text = sel_product.display_name_th;
            }
            anim.Play("shopping_confirm_in");
        });

        member_name_text.GetComponent<InputField>().text = User.sUser.r_firstname;
        member_surname_text.GetComponent<InputField>().text = User.sUser.r_lastname;
        member_address_text.GetComponent<InputField>().text = User.sUser.r_address;
        member_toggle_idcard.GetComponent<Toggle>().isOn = !(User.sUser.r_is_thaiid == 0);
        member_toggle_idcard.GetComponent<Toggle>().interactable= User.sUser.r_is_thaiid == 0;
        member_toggle_passport.GetComponent<Toggle>().isOn = User.sUser.r_is_thaiid == 0;
        member_toggle_passport.GetComponent<Toggle>().interactable = !(User.sUser.r_is_thaiid == 0);
        member_idcard_text.GetComponent<InputField>().text = User.sUser.r_thaiid;
        member_email_text.GetComponent<InputField>().text = User.sUser.r_email;
        member_phone_text.GetComponent<InputField>().text = User.sUser.r_tel;

        member_confirm_btn.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (busy || (ordering != null && ordering.m_pGO != null))
            {
                return;
            }
            int product_id = sel_product.product_id;
            string firstname = member_name_text.GetComponent<InputField>().text;
            string lastname = member_surname_text.GetComponent<InputField>().text;
            string email = member_email_text.GetComponent<InputField>().text;
            string address = member_address_text.GetComponent<InputField>().text;
            int address_country = 0;
            int is_thaiid;
            if (member_toggle_idcard.GetComponent<Toggle>().isOn)
            {
                is_thaiid = 1;
            }
            else
            {
                is_thaiid = 0;
            }

            string thaiid = member_idcard_text.GetComponent<InputField>().text;
            string phonenumber = member_phone_text.GetComponent<InputField>().text;
            if (string.IsNullOrEmpty(firstname) || string.IsNullOrEmpty(lastname) || string.IsNullOrEmpty(address)
                || string.IsNullOrEmpty(phonenumber) || string.IsNullOrEmpty(email) )
            {
                ShowMessageBox.ShowMessage("requied_f_blank", delegate (ShowMessageBox pMsg)
                {
                    pMsg.Close();
                });
                return;
            }

            if(string.IsNullOrEmpty(thaiid) )
            {
                thaiid = "_undefined_";
            }




            ordering = new SConnect(new RQOrderItem(UserSaveGameData.Config.Token,
                product_id, firstname, lastname,
                email, address, is_thaiid,
                thaiid, phonenumber), pEventSuccess: delegate (ZSResponse pResponse)
                {
                    if (pResponse.data != null)
                    {
                        if (busy)
                        {
                            return;
                        }
                        if (animstate != null)
                        {
                            StopCoroutine(animstate);
                        }
                        animstate = StartCoroutine(UpdateState(State.MYORDER, 0.45f));
                        anim.Play("shopping_desc_out");
                        if (pResponse.data.user != null)
                        {
                            User.Obj(pResponse.data.user);
                        }
                        member_coint_amt.GetComponent<Text>().text = "" + User.Obj().coin;

                            string dgg_data = "{\"order_id\":\"" + pResponse.data.order_id + "\",\"token\":\"" + UserSaveGameData.Config.Token + "\"}";
                            string dgg_filename = pResponse.data.order_id + "_.png";
                            if(haspic == true)
                            {
                                StartCoroutine(waitandupload(dgg_filename, dgg_data));
                            }
                    }
                });
        });

        member_toggle_idcard.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool ison)
        {
            if (member_toggle_idcard.GetComponent<Toggle>().isOn)
            {
                member_toggle_idcard.GetComponent<Toggle>().interactable = false;
                member_toggle_passport.GetComponent<Toggle>().interactable = true;
                member_toggle_passport.GetComponent<Toggle>().isOn = false;
            }
        });

        member_toggle_passport.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool ison)
        {
            if (member_toggle_passport.GetComponent<Toggle>().isOn)
            {
                member_toggle_passport.GetComponent<Toggle>().interactable = false;
                member_toggle_idcard.GetComponent<Toggle>().interactable = true;
                member_toggle_idcard.GetComponent<Toggle>().isOn = false;
            }
        });

        member_btn_close.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            member_bigimg.SetActive(false);
            UnityEngine.Debug.Log("CLOSEIT");
        });


        member_back.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            switch (state)
            {
                case State.SHOP:
                if (busy)
                {
                    return;
                }
                GetComponent<SceneManage>().SetNextScene("SceneMenu");
                break;
                

                case State.MYORDER:
                if (busy)
                {
                    return;
                }
                if (animstate != null)
                {
                    StopCoroutine(animstate);
                }
                animstate = StartCoroutine(UpdateState(State.SHOP, 0.45f));
                anim.Play("shopping_order_in");
                break;

                case State.MYORDER_DETAIL:
                if (busy)
                {
                    return;
                }
                if (animstate != null)
                {
                    StopCoroutine(animstate);
                }
                animstate = StartCoroutine(UpdateState(State.MYORDER, 0.45f));
                member_horizontalscrollsnap.transform.parent.gameObject.SetActive(true);
                anim.Play("shopping_mydesc_out");
                ClearDetail();
                break;

                case State.ITEM_DETAIL:
                if (busy)
                {
                    return;
                }
                if (animstate != null)
                {
                    StopCoroutine(animstate);
                }
                animstate = StartCoroutine(UpdateState(State.SHOP, 0.45f));
                member_horizontalscrollsnap.transform.parent.gameObject.SetActive(true);
                anim.Play("shopping_desc_out");
                ClearDetail();
                break;

                case State.BUY_CONFIRM:
                if (busy)
                {
                    return;
                }
                if (animstate != null)
                {
                    StopCoroutine(animstate);
                }
                animstate = StartCoroutine(UpdateState(State.ITEM_DETAIL, 0.35f));
                anim.Play("shopping_confirm_out");
                break;
            }

        });

    }
    IEnumerator waitandupload(string filename , string data)
    {
        UnityEngine.Object prefab = PrefabLoader.Load("blackblock", false);
        GameObject cv = Instantiate(prefab) as GameObject;
        while(tobeupload == null)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return UploadTexture(tobeupload, server_config.SURL_uploadtoorder, filename , data);
        Destroy(cv);
        yield break;
    }
    ProductList[] ConvertToProducts(OrderList[] orders)
    {
        ProductList[] temp_prod = new ProductList[orders.Length];
        for (int i = 0; i < orders.Length; i++)
        {
            temp_prod[i] = new ProductList();
            temp_prod[i].product_id = orders[i].product_id;
            temp_prod[i].name = orders[i].name;
            temp_prod[i].product_code = orders[i].product_code;
            temp_prod[i].display_name_en = orders[i].display_name_en;
            temp_prod[i].display_name_th = orders[i].display_name_th;
            temp_prod[i].short_desc_en = orders[i].short_desc_en;
            temp_prod[i].short_desc_th = orders[i].short_desc_th;
            temp_prod[i].show_price_coin = orders[i].buy_price;
            temp_prod[i].real_price_coin = orders[i].real_price_coin;
            temp_prod[i].img_main = orders[i].img_main;
            temp_prod[i].num_stock = orders[i].num_stock;
            temp_prod[i].num_sold = orders[i].num_sold;
            temp_prod[i].start_time = orders[i].start_time;
            temp_prod[i].end_time = orders[i].end_time;
            temp_prod[i].start_time_1970 = 0;
		    temp_prod[i].end_time_1970 = 0;
        }

        return temp_prod;
    }

    void ClearDetail()
    {
            member_item_txt.GetComponent<Text>().text = string.Empty;

        Transform imgs_root = member_horizontalscrollsnap.transform.GetChild(0);
        for (int i = 1; i < imgs_root.childCount; i++ )
        {
            Destroy(imgs_root.GetChild(i).gameObject);
        }
        imgs_root.GetChild(0).GetChild(0).GetComponent<Image>().sprite = null;
        member_horizontalscrollsnap.SetActive(false);

        member_coin_amt.GetComponent<Text>().text = "-";
        member_item_desc.GetComponent<Text>().text = string.Empty;

    }

    void BuildList (Transform[] list, ProductList[] plist)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (i >= plist.Length)
            {
                list[i].gameObject.SetActive(false);
                continue;
            }
            list[i].gameObject.SetActive(true);
            UpdateItem(list[i], plist[i], i);
        }
    }

    void UpdateItem(Transform item, ProductList product, int id, string[] imgs = null)
    {
        item.GetChild(0).GetComponent<Image>().sprite = null;
        item.GetChild(0).GetChild(0).gameObject.SetActive(true);

        item.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        
        item.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
        {
            if (busy)
            {
                return;
            }
            if (animstate != null)
            {
                StopCoroutine(animstate);
            }
            if (item.name.Contains("my"))
            {
                animstate = StartCoroutine(UpdateState(State.MYORDER_DETAIL, 0.45f));
            }
            else
            { 
                animstate = StartCoroutine(UpdateState(State.ITEM_DETAIL, 0.45f));
            }

            sel_product = product;
                
                if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
                {
                    member_item_txt.GetComponent<Text>().text = product.display_name_en;
                }
                else
                {
                    member_item_txt.GetComponent<Text>().text = product.display_name_th;
                }
                
                member_coin_amt.GetComponent<Text>().text = product.show_price_coin + ("");
                if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
                {
                    member_item_desc.GetComponent<Text>().text = product.short_desc_en;
                }
                else
                {
                    member_item_desc.GetComponent<Text>().text = product.short_desc_th;
                }
                
            

            if (item.name.Contains("my"))
            {
                anim.Play("shopping_mydesc_in");

                imgs = myorders[id].images;
                CreateImage(imgs);
            }
            else
            {
                new SConnect(new RQProductDetail(UserSaveGameData.Config.Token, product.product_id + ("")), pEventSuccess: delegate (ZSResponse pResponse)
                {
                    if (pResponse.data != null)
                    {
                        sel_detail = pResponse.data.product;
                        if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
                        {
                            member_item_desc.GetComponent<Text>().text = sel_detail.short_desc_en;
                        }
                        else
                        {
                            member_item_desc.GetComponent<Text>().text = sel_detail.short_desc_th;
                        }
                        imgs = sel_detail.images;
                        CreateImage(imgs);
                        if (pResponse.data.user != null)
                        {
                            User.Obj(pResponse.data.user);
                        }
                    }
                });
                anim.Play("shopping_desc_in");
            }

        });
        
        if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
        {
            item.GetChild(1).GetComponent<Text>().text = product.display_name_en;
        }
        else
        {
            item.GetChild(1).GetComponent<Text>().text = product.display_name_th;
        }
        
        item.GetChild(2).GetChild(0).GetComponent<Text>().text = product.show_price_coin + ("");
        StartCoroutine(DownloadImage(product.img_main, item.GetChild(0)));
    }
    void CreateImage(string[] imgs)
    {
        member_horizontalscrollsnap.SetActive(true);
        Transform img_t = member_horizontalscrollsnap.transform.GetChild(0).GetChild(0);
        HorizontalScrollSnap hscrollsnap = member_horizontalscrollsnap.GetComponent<HorizontalScrollSnap>();
        hscrollsnap.ClearChild();
        img_t.GetChild(0).GetComponent<Image>().sprite = null;
        member_horizontalscrollsnap.transform.parent.GetChild(1).gameObject.SetActive(true);
        if (imgs == null || imgs.Length == 0)
        {
            member_horizontalscrollsnap.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            member_horizontalscrollsnap.transform.parent.gameObject.SetActive(true);
            StartCoroutine(DownloadImageDetail(imgs[0], img_t.GetChild(0), imgs.Length));
            img_t.GetComponent<Button>().onClick.RemoveAllListeners();
            img_t.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                member_bigimg1.GetComponent<Image>().sprite = img_t.GetChild(0).GetComponent<Image>().sprite;
                member_bigimg.SetActive(true);
            });
            for (int i = 0; i < imgs.Length - 1; i++)
            {
                Transform img_new = Instantiate(img_t, img_t.position, img_t.rotation);
                img_new.name = "img_" + (i+1);
                img_new.localScale = Vector3.one;
                img_new.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    member_bigimg1.GetComponent<Image>().sprite = img_new.GetChild(0).GetComponent<Image>().sprite;
                    member_bigimg.SetActive(true);
                });
                hscrollsnap.AddChild(img_new.gameObject);
                StartCoroutine(DownloadImageDetail(imgs[i + 1], img_new.GetChild(0), imgs.Length));
            }
        }
    }

    IEnumerator UpdateState(State nextState, float delay = 1f)
    {
        busy = true;
        yield return new WaitForSeconds(delay);
        state = nextState;
        busy = false;
    }
    void Update()
    {
        list_dist = order_rect.offsetMax.y;
        top_id = (int)(list_dist / content_height);
        if (top_id > temp_list_id && (top_id + 4) < shop_amt)
        {
            temp_list_id++;
            UpperToLower(shopitems, products);
        }
        else if (top_id < temp_list_id && top_id >= 0)
        {
            temp_list_id--;
            LowerToUpper(shopitems, products);
        }
        myorder_dist = myorder_rect.offsetMax.y;
        top_md = (int)(myorder_dist / content_height);
        if (top_md > temp_myorder_id && (top_md + 4) < myorder_amt)
        {
            temp_myorder_id++;
            UpperToLower(myitems, myproducts);
        }
        else if (top_md < temp_myorder_id && top_md >= 0)
        {
            temp_myorder_id--;
            LowerToUpper(myitems, myproducts);
        }
        member_coint_amt.GetComponent<Text>().text = "" + User.Obj().coin;
    }

    void UpperToLower (Transform[] list, ProductList[] plist)
    {
        Transform temp = list[0];
        for (int i = 1; i < list.Length; i++)
        {
            if (list[i].name.Contains("my"))
            {
                if (list[i].localPosition.z > (myorder_amt - 1))
                {
                    list[i].gameObject.SetActive(false);
                }
                else
                {
                    list[i].gameObject.SetActive(true);
                }              
            }
            else
            {
                if (list[i].localPosition.z > (shop_amt - 1))
                {
                    list[i].gameObject.SetActive(false);
                }
                else
                {
                    list[i].gameObject.SetActive(true);
                }
            }

            list[i - 1] = list[i];
        }
        float new_z = list[list.Length - 2].localPosition.z + 1;
        float new_y = -new_z * content_height;
        temp.localPosition = new Vector3(temp.localPosition.x, new_y, new_z);
        if (temp.name.Contains("my"))
        {
            if (new_z >= myorder_amt)
            {
                temp.gameObject.SetActive(false);
            }
            else
            {
                UpdateItem(temp, plist[(int)new_z], (int)new_z);
            }
        }
        else
        {
            if (new_z >= shop_amt)
            {
                temp.gameObject.SetActive(false);
            }
            else
            {
                UpdateItem(temp, plist[(int)new_z], (int)new_z);
            }
        }
        list[list.Length - 1] = temp;
    }

    void LowerToUpper (Transform[] list, ProductList[] plist)
    {
        Transform temp = list[list.Length - 1];
        for (int i = list.Length - 1; i > 0; i--)
        {
            if (list[i - 1].localPosition.z < 0)
            {
                list[i - 1].gameObject.SetActive(false);
            }
            else
            {
                list[i - 1].gameObject.SetActive(true);
            }

            list[i] = list[i - 1];
        }
        float new_z = list[1].localPosition.z - 1;
        float new_y = -new_z * content_height;
        temp.localPosition = new Vector3(temp.localPosition.x, new_y, new_z);
        if (new_z < 0)
        {
            temp.gameObject.SetActive(false);
        }
        else
        {
            temp.gameObject.SetActive(true);
            UpdateItem(temp, plist[(int)new_z], (int)new_z);
        }
        list[0] = temp;
    }

    IEnumerator DownloadImage(string url, Transform imageOBJ)
    {
        Coroutine loadImg = StartCoroutine(ShowLoading(imageOBJ));
        WWW www = new WWW(url);
        yield return www;
        yield return new WaitForSeconds(imageOBJ.parent.position.z / 5);
        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, true);
        www.LoadImageIntoTexture(texture);
        texture.filterMode = FilterMode.Bilinear;
        Rect rec = new Rect(0, 0, texture.width, texture.height);
        Sprite spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
        StopCoroutine(loadImg);
        imageOBJ.GetComponent<Image>().sprite = spriteToUse;
        imageOBJ.GetChild(0).gameObject.SetActive(false);
        www.Dispose();
        www = null;
    }
    int fin_download;
    IEnumerator ShowLoading (Transform imageOBJ)
    {
        Image img = imageOBJ.GetComponent<Image>();
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            yield return new WaitForSeconds(1f);
            imageOBJ.GetChild(0).gameObject.SetActive(true);
            img.sprite = null;
        }
    }

    IEnumerator DownloadImageDetail(string url, Transform imageOBJ, int amt = 1)
    {
        WWW www = new WWW(url);
        yield return www;
        yield return new WaitForSeconds(imageOBJ.parent.position.z / 5);
        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, true);
        www.LoadImageIntoTexture(texture);
        texture.filterMode = FilterMode.Bilinear;
        Rect rec = new Rect(0, 0, texture.width, texture.height);
        Sprite spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
        imageOBJ.GetComponent<Image>().sprite = spriteToUse;

        fin_download++;
        if (fin_download >= amt)
        {
            fin_download = 0;
            imageOBJ.parent.parent.parent.parent.GetChild(1).gameObject.SetActive(false);
        }
        www.Dispose();
        www = null;
    }



    public int temp_list_id, temp_myorder_id;
    static OnAnsBtn op;
}
