/*
 * Runs the title screen's sign-in flow. On start it either checks a saved session token and moves
 * to the menu, or plays the canvas animation that brings in the login panel. Start caches UI
 * objects by their child index under Canvas, then wires the buttons for email login, FBManager
 * login, email and FBManager registration, and guest play. Each of these sends an SConnect request
 * and, when a user comes back, stores it with User.Obj, saves the token in UserSaveGameData.Config
 * and asks SceneManage for SceneMenu. The canvas Animator and its isfbreg flag decide which dialog
 * is on screen, and FixedUpdate shows the guest and privacy buttons only while the login panel
 * stands alone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class SceneTitleMatch3 : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the object named Canvas. Every dialog change in this class is a Play call
    /// on it, so it must be assigned before any button can fire.
    /// </summary>
    private Animator canvas_anim;
    /// <summary>
    /// Animator on the object tagged BG, played once by DelayAnimate.
    /// </summary>
    private Animator bg_anim;

    float m_fTime = 0.0f;

    /// <summary>
    /// Static flag read once by WaitGotoMenu. When a validated guest returns to the login screen
    /// with it set, the flag is cleared and the email registration dialog opens. Because it is
    /// static, it outlives this component between scene loads.
    /// </summary>
    public static bool showemailregist = false;

    /// <summary>
    /// The UI references from here on are filled by InitVariableUIObject from fixed child indices
    /// and stay null until Start calls it.
    /// </summary>
    GameObject member_privacy;
    GameObject member_login_panel;
    GameObject member_login_email, member_login_fb;

    GameObject member_login_email_dialog;
    GameObject member_email_text, member_password_text;
    GameObject member_btn_login, member_btn_back, member_btn_register;

    GameObject member_register_dialog;
    GameObject member_email_text1, member_password_text1, member_confirm_text, member_displayname_text, member_toggle_male, member_toggle_female, member_date, member_month, member_year;
    GameObject member_btn_register1, member_btn_back1;

    GameObject member_registerfb_dialog;
    GameObject member_displayname_text1, member_toggle_male1, member_toggle_female1, member_date1, member_month1, member_year1;
    GameObject member_btn_fbregister, member_btn_back2;

    GameObject member_connect_text;

    /// <summary>
    /// Each toggle shows or hides its form's date picker group. The dateall object is the parent of
    /// the day, month and year pickers.
    /// </summary>
    GameObject member_togledate, member_togledate1;
    GameObject member_dateall, member_dateall1;

    GameObject member_playasguest;

    /// <summary>
    /// Guest name bar, opened by createguest. Its child 0 holds the input field, child 1 is the
    /// submit button and child 2 is the back button.
    /// </summary>
    GameObject mGuestbar;
    GameObject mGuesttext;
    GameObject mGuestback;
    GameObject mGuestsubmit;

    void Awake()
    {
        // Registered here and removed in OnDestroy, so the registration lasts exactly as long as
        // this component.
        Opencoding.CommandHandlerSystem.CommandHandlers.RegisterCommandHandlers(this);
        Debug.Log("DOTA2 : TITLE");
    }

    void OnDestroy()
    {
        Debug.Log("DOTA2 : TITLE die");
        Opencoding.CommandHandlerSystem.CommandHandlers.UnregisterCommandHandlers(this);
    }

    /// <summary>
    /// Sends the guest creation request with the typed display name. The early return makes a
    /// submit do nothing while the bar is hidden, and an empty name shows wrongdisplayname and
    /// stops. Only a success callback is passed, so when the request fails the bar stays open with
    /// its text.
    /// </summary>
    void submitguest()
    {
        if (!mGuestbar.activeSelf)
        {
            return;
        }

        string DisplayName = mGuesttext.GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(DisplayName))
        {
            ShowMessageBox.ShowMessage("wrongdisplayname", (ShowMessageBox pMsg) => { pMsg.Close(); });
            return;
        }
        //register guest

        new SConnect(new RQcreateguest("gg", DisplayName, 0), (ZSResponse pResponse) =>
        {
            // On success the returned user and token replace the current session before SceneMenu
            // is requested, and the bar is hidden last.
            User.Obj(pResponse.data.user);
            UserSaveGameData.Config.Token = pResponse.data.token;

            gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");

            mGuestbar.SetActive(false);
        });
    }

    void InitVariableUIObject(GameObject root)
    {
        // Children of Canvas by index: 1 is the login panel, 2 the email login dialog, 3 the email
        // registration dialog, 4 the FBManager registration dialog, 5 the connecting text, 7 the
        // privacy button, 8 the guest play button and 9 the guest bar. Reordering, inserting or
        // removing children here or inside these dialogs shifts the indices. The references then
        // point at the wrong objects, or GetChild throws when an index no longer exists.
        member_login_panel = root.transform.GetChild(1).gameObject;
        member_login_email = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
        member_login_fb = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject;

        member_login_email_dialog = root.transform.GetChild(2).gameObject;
        member_email_text = root.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.transform.GetChild(4).gameObject;
        member_password_text = root.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.transform.GetChild(5).gameObject;
        member_btn_login = root.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject;
        member_btn_back = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject;
        member_btn_register = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject;

        member_register_dialog = root.transform.GetChild(3).gameObject;
        member_email_text1 = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(10).gameObject;
        member_password_text1 = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(11).gameObject;
        member_confirm_text = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(12).gameObject;
        member_displayname_text = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(13).gameObject;
        member_toggle_male = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(14).gameObject.transform.GetChild(0).gameObject;
        member_toggle_female = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(14).gameObject.transform.GetChild(1).gameObject;

        member_date = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(15).gameObject.transform.GetChild(0).gameObject;
        member_month = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(15).gameObject.transform.GetChild(1).gameObject;
        member_year = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(15).gameObject.transform.GetChild(2).gameObject;
        member_togledate = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(16).gameObject;
        // Child 15 is the parent of the three date pickers above. It starts hidden, and only the
        // date toggle's listener in Start shows it.
        member_dateall = root.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.transform.GetChild(15).gameObject;
        member_dateall.SetActive(false);

        member_btn_register1 = root.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject;
        member_btn_back1 = root.transform.GetChild(3).gameObject.transform.GetChild(2).gameObject;

        member_registerfb_dialog = root.transform.GetChild(4).gameObject;
        member_displayname_text1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(7).gameObject;
        member_toggle_male1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(8).gameObject.transform.GetChild(0).gameObject;
        member_toggle_female1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(8).gameObject.transform.GetChild(1).gameObject;

        member_date1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(9).gameObject.transform.GetChild(0).gameObject;
        member_month1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(9).gameObject.transform.GetChild(1).gameObject;
        member_year1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(9).gameObject.transform.GetChild(2).gameObject;
        member_togledate1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(10).gameObject;
        // Same layout as the email form but at child 9, shown and hidden by member_togledate1.
        member_dateall1 = root.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject.transform.GetChild(9).gameObject;
        member_dateall1.SetActive(false);

        member_btn_fbregister = root.transform.GetChild(4).gameObject.transform.GetChild(1).gameObject;
        member_btn_back2 = root.transform.GetChild(4).gameObject.transform.GetChild(2).gameObject;

        member_connect_text = root.transform.GetChild(5).gameObject;

        member_privacy = root.transform.GetChild(7).gameObject;

        member_playasguest = root.transform.GetChild(8).gameObject;

        mGuestbar = root.transform.GetChild(9).gameObject;
        mGuestback = root.transform.GetChild(9).GetChild(2).gameObject;
        // The guest bar's input field sits one level deeper, as child 3 of the bar's child 0.
        mGuesttext = root.transform.GetChild(9).GetChild(0).GetChild(3).gameObject;
        mGuestsubmit = root.transform.GetChild(9).GetChild(1).gameObject;


    }

    /// <summary>
    /// Waits five seconds, picks a hero type and loads ScenePlay. Random.value lies between 0 and 1
    /// inclusive, so the product lies between 0 and 5.99 and the cast truncates it to 0 through 5.
    /// For example, 0.5 gives 2.995 and so type 2.
    /// </summary>
    System.Collections.IEnumerator ShowBonusPlay()
    {
        yield return new WaitForSeconds(5.0f);

        ScenePlayMatch3.m_nTypeHeroes = (int)(Random.value * 5.99f);

        gameObject.GetComponent<SceneManage>().SetNextScene("ScenePlay");
    }

    /// <summary>
    /// Runs while the connecting text is up. After a 5.3 second pause it asks the server to
    /// validate the saved token.
    /// </summary>
    System.Collections.IEnumerator WaitGotoMenu()
    {
        yield return new WaitForSeconds(5.3f);

        // The first callback handles a returned user. The later two handle an error response and a
        // plain error string. Both of those empty the saved token and go back to the login screen,
        // so the next Start shows the login panel unless FBManager still reports a login.
        new SConnect(new RQValidateToken(UserSaveGameData.Config.Token), (ZSResponse pResponse) =>
        {
            if (pResponse.data.user != null)
            {
                User.Obj(pResponse.data.user);

                // The response may carry no token, and in that case the saved one is kept.
                if (pResponse.data.token != null && pResponse.data.token != string.Empty)
                {
                    UserSaveGameData.Config.Token = pResponse.data.token;
                }

                //不是guest直接進入menu
                if (pResponse.data.user.is_guest == 0)
                    gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
                else
                {
                    // A guest session stays stored, but the guest lands on the login screen
                    // through the same login_email_out transition the back buttons use.
                    canvas_anim.Play("login_email_out");
                    member_connect_text.SetActive(false);

                    if (showemailregist)
                    {
                        // The flag is cleared before the dialog opens, so only this one return
                        // shows the email registration dialog.
                        showemailregist = false;
                        canvas_anim.SetBool("isfbreg", false);
                        canvas_anim.Play("register_start");
                    }
                }
            }
        }, true, (ZSResponse pResponse) =>
        {
            UserSaveGameData.Config.Token = string.Empty;
            canvas_anim.Play("login_email_out");
            member_connect_text.SetActive(false);
        }, (string pResponse) =>
        {
            UserSaveGameData.Config.Token = string.Empty;
            canvas_anim.Play("login_email_out");
            member_connect_text.SetActive(false);
        });
    }

    System.Collections.IEnumerator DelayAnimate()
    {
        // Delays the background intro by 0.3 seconds. Start launches it before
        // InitVariableUIObject, which causes no problem because the body after the wait only
        // touches bg_anim, and Start has already set it.
        yield return new WaitForSeconds(0.3f);

        bg_anim.Play("mainbg_in");
    }

    System.Collections.IEnumerator delayshowguest(float sec = 1.0f)
    {
        // Calls showguest after the given delay, one second by default.
        yield return new WaitForSeconds(sec);
        showguest();
    }

    void showguest()
    {
        // Shows the guest play button only when SceneInit.guestmode is set. FixedUpdate
        // re-evaluates this every step, so a call made while a dialog is open is overridden on the
        // next step.
        if (SceneInit.guestmode)
        {
            member_playasguest.SetActive(true);
        }
        else
        {
            member_playasguest.SetActive(false);
        }
    }


    void createguest()
    {
        // Only opens the name bar. The request itself goes out from submitguest.
        mGuestbar.SetActive(true);
    }

    void Start()
    {

        // The background and canvas Animators are found by the tag BG and the name Canvas. If
        // either object is missing, the lookup gives null and the GetComponent call throws,
        // stopping the rest of Start.
        bg_anim = GameObject.FindWithTag("BG").GetComponent<Animator>();

        canvas_anim = GameObject.Find("Canvas").GetComponent<Animator>();

        StartCoroutine(DelayAnimate());

        InitVariableUIObject(GameObject.Find("Canvas"));

        // Hidden at once. From here on FixedUpdate decides when it is visible.
        member_playasguest.SetActive(false);


        Debug.Log(!string.IsNullOrEmpty(UserSaveGameData.Config.Token) ? "token set" : "no token");
        // A non-empty saved token or an active FBManager login skips the login panel. The panel
        // and email dialog are hidden, the connecting text is shown and WaitGotoMenu validates the
        // token. Both branches send the saved token exactly as it is stored.
        if (UserSaveGameData.Config.Token != null && UserSaveGameData.Config.Token.Length > 0)
        {
            member_login_email_dialog.SetActive(false);
            member_login_panel.SetActive(false);
            member_connect_text.SetActive(true);

            canvas_anim.Play("connecting_idle");

            StartCoroutine(WaitGotoMenu());
        }
        else if (FBManager.IsFBLoggedIn)
        {
            member_login_email_dialog.SetActive(false);
            member_login_panel.SetActive(false);
            member_connect_text.SetActive(true);

            canvas_anim.Play("connecting_idle");

            StartCoroutine(WaitGotoMenu());
        }
        else
        {
            // With no session at all, the animation that brings in the login panel plays.
            canvas_anim.Play("login_panel_start");
        }

        //login_panel        
        member_login_email.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The email button only plays login_panel_out. No request goes out until the dialog's
            // login button.
            canvas_anim.Play("login_panel_out");
        });

        mGuestsubmit.GetComponent<Button>().onClick.AddListener(() =>
        {
            submitguest();
        });
        mGuestback.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Back on the guest bar only hides it and leaves the typed name in place.
            mGuestbar.SetActive(false);
        });
        member_playasguest.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Guest play asks for confirmation first, and the second callback only closes the box.
            // With a saved token it sends RQcreateguest with that token and the flag 1, where
            // submitguest passes 0. Success stores the session and requests SceneMenu. Either
            // failure sets the token to null and opens the guest bar. With no token the bar opens
            // directly. The box closes right after the request is sent, before the answer arrives.
            ShowMessageBox.ShowMessage("guestwlcome", null, (ShowMessageBox pMsg) =>
            {
                if (UserSaveGameData.Config.Token != null)
                {
                    new SConnect(new RQcreateguest(UserSaveGameData.Config.Token, "gg", 1), (ZSResponse pResponse) =>
                    {
                        User.Obj(pResponse.data.user);
                        UserSaveGameData.Config.Token = pResponse.data.token;

                        gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");

                    }, true, (ZSResponse pResponse) =>
                     {
                         UserSaveGameData.Config.Token = null;
                         createguest();
                     }, (string pError) =>
                     {
                         UserSaveGameData.Config.Token = null;
                         createguest();
                     });
                }
                else
                {
                    createguest();
                }

                pMsg.Close();
            }, (ShowMessageBox pMsg) =>
            {
                pMsg.Close();
            });

        });
        member_privacy.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Opens the external terms page with Application.OpenURL.
            Application.OpenURL("http://gamestudio.example/termsofuse");
        });
        //login_with_fb
        member_login_fb.GetComponent<Button>().onClick.AddListener(() =>
        {
            // A blackblock prefab instance is created before FBLogin and destroyed in each of its
            // three callbacks (success, failure and cancel). So it exists only while the login
            // runs.
            Object prefab = PrefabLoader.Load("blackblock");
            GameObject blocker = Instantiate(prefab) as GameObject;

            FBManager.Obj.FBLogin(new OnProcessFinish(() =>
            {
                Debug.Log("dota3 xxx ");
                Destroy(blocker);

                // After login, RQFBIDInSystem reports whether FBManager.strFBID already has an
                // account. If it does, the game logs in by that ID. If not, the registration
                // dialog opens in FBManager mode.
                new SConnect(new RQFBIDInSystem(FBManager.strFBID), (ZSResponse pResponse) =>
                {
                    if (pResponse.data.found)
                    {
                        //alert confrom
                        if (User.sUser != null && User.sUser.is_guest == 1)
                        {
                            ShowMessageBox.ShowMessage("wanttoregistf", null, (ShowMessageBox pMsg) =>
                            {
                                new SConnect(new RQLoginWithFBID(FBManager.strFBID), (ZSResponse lResponse) =>
                                {
                                    if (lResponse.data.user != null)
                                    {
                                        User.Obj(lResponse.data.user);
                                        UserSaveGameData.Config.Token = lResponse.data.token;

                                        gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");


                                        Debug.Log("dota3 gomenu: " + pResponse.data.user);
                                    }
                                    else
                                    {
                                        Debug.Log("dota3 null: " + pResponse.data.user);
                                    }
                                });
                                Debug.Log("dota3 : " + pResponse.data.user);

                                pMsg.Close();

                            }, (ShowMessageBox pMsg) =>
                            {
                                pMsg.Close();
                            });
                        }
                        else
                        {
                            new SConnect(new RQLoginWithFBID(FBManager.strFBID), (ZSResponse lResponse) =>
                            {
                                if (lResponse.data.user != null)
                                {
                                    User.Obj(lResponse.data.user);
                                    UserSaveGameData.Config.Token = lResponse.data.token;

                                    gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");

                                    Debug.Log("dota3 gomenu: " + pResponse.data.user);
                                }
                                else
                                {
                                    Debug.Log("dota3 null: " + pResponse.data.user);
                                }
                            });
                            Debug.Log("dota3 : " + pResponse.data.user);
                        }
                    }
                    else
                    {
                        // Fills the display name with FBManager.strFirstName. isfbreg is set true
                        // before register_start, while the email register button sets it false, so
                        // the flag picks which registration form the animation shows.
                        member_displayname_text1.GetComponent<InputField>().text = FBManager.strFirstName;

                        canvas_anim.SetBool("isfbreg", true);
                        canvas_anim.Play("register_start");

                        Debug.Log("dota3 : loginx");
                    }
                }
            );


        }), new OnProcessFinish(() =>
                {
                    Debug.Log("dota3 loginfail ");
                    Destroy(blocker);

                }), new OnProcessFinish(() =>
                {
                    Debug.Log("dota3 cancel ");
                    Destroy(blocker);
                }));
        });

        //login_email_dialog
        member_btn_login.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Email login uses the same guest check: a guest must confirm wanttoregiste first, and
            // in that branch the fields are read only after confirming. A response without a user
            // leaves everything as it is.
            if (User.sUser != null && User.sUser.is_guest == 1)
            {
                ShowMessageBox.ShowMessage("wanttoregiste", null, (ShowMessageBox pMsg) =>
                {
                    string Email = member_email_text.GetComponent<InputField>().text;
                    string Password = member_password_text.GetComponent<InputField>().text;

                    new SConnect(new RQLoginWithEmail(Email, Password), (ZSResponse pResponse) =>
                    {
                        if (pResponse.data.user != null)
                        {
                            User.Obj(pResponse.data.user);
                            UserSaveGameData.Config.Token = pResponse.data.token;

                            gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
                        }
                    });

                    pMsg.Close();

                }, (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
            }

            else
            {
                string Email = member_email_text.GetComponent<InputField>().text;
                string Password = member_password_text.GetComponent<InputField>().text;

                new SConnect(new RQLoginWithEmail(Email, Password), (ZSResponse pResponse) =>
                {
                    if (pResponse.data.user != null)
                    {
                        User.Obj(pResponse.data.user);
                        UserSaveGameData.Config.Token = pResponse.data.token;

                        gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
                    }
                });

            }
        });

        member_btn_register1.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Sex is 1 when the male toggle is on, otherwise 0 when the female toggle is on, and 2
            // when neither is. Birthdate is computed before any validation.
            string email = member_email_text1.GetComponent<InputField>().text;
            string password = member_password_text1.GetComponent<InputField>().text;
            string confirm = member_confirm_text.GetComponent<InputField>().text;
            string displayname = member_displayname_text.GetComponent<InputField>().text;
            int sex = (member_toggle_male.GetComponent<Toggle>().isOn) ? 1 : (member_toggle_female.GetComponent<Toggle>().isOn) ? 0 : 2;

            int birthdate = 0;

            // With the date toggle off, birthdate is 0. Otherwise it is the number of whole
            // seconds from the start of 1970 to the picked day.
            if (!member_togledate.GetComponent<Toggle>().isOn)
            {
                birthdate = 0;
            }
            else
            {
                // Picker indices start at zero, so day and month add 1 and year adds 1970. The day
                // is clamped to the month's length. For example, day index 30, month index 1 and
                // year index 30 give 31, 2 and 2000, and DaysInMonth clamps 31 to 29. That is
                // 10957 days to the start of 2000 plus 59, so 11016 days, or 951782400 seconds.
                string day = (member_date.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1).ToString();
                string month = (member_month.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1).ToString();
                string year = (member_year.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1970).ToString();

                if (day.Equals(string.Empty)) day = "01";

                if (month.Equals(string.Empty)) month = "01";

                if (year.Equals(string.Empty)) year = "1970";

                System.TimeSpan t = new System.DateTime(int.Parse(year), int.Parse(month), Mathf.Min(int.Parse(day), System.DateTime.DaysInMonth(int.Parse(year), int.Parse(month)))) - new System.DateTime(1970, 1, 1);

                birthdate = (int)t.TotalSeconds;
            }

            // Checks run in this order and stop at the first failure: confirmation matches,
            // password has at least 6 characters, email contains @, display name is not empty.
            // Each failure shows its message and sends nothing.
            if(!password.Equals(confirm))
            {
                ShowMessageBox.ShowMessage("confirmpassword_notmatch", (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
                return;
            }


            if (password.Equals(string.Empty) || password.Length < 6)
            {
                ShowMessageBox.ShowMessage("wrongpassword", (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
                return;
            }

            if (email.Equals(string.Empty) || !email.Contains("@"))
            {
                ShowMessageBox.ShowMessage("wrongemail", (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
                return;
            }

            if (displayname.Equals(string.Empty))
            {
                ShowMessageBox.ShowMessage("wrongdisplayname", (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
                return;
            }



            // With no saved token the literal xx is sent. Otherwise the current token, which can
            // belong to a guest, goes with the registration.
            string token = "xx";


            if (UserSaveGameData.Config.Token != null)
            {
                token = UserSaveGameData.Config.Token;
            }

            Debug.Log("register with token");

            // The FBManager ID and image are empty for an email registration. Status 1 counts as
            // success and is followed by an email login with the same credentials, and that login
            // is what stores the session. Any other status does nothing here.
            new SConnect(new RQRegister(displayname, email, password, string.Empty, string.Empty, sex, birthdate, token), (ZSResponse pResponse) =>
            {
                if (pResponse.status == 1)
                {
                    new SConnect(new RQLoginWithEmail(email, password), (ZSResponse lResponse) =>
                    {
                        if (lResponse.data.user != null)
                        {
                            User.Obj(lResponse.data.user);
                            UserSaveGameData.Config.Token = lResponse.data.token;

                            gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
                        }
                    });
                }
            });
        });

        // Same flow for the FBManager form. Only the display name is validated, the registration
        // carries FBManager.strFBID and strFBImg with an empty email and password, and on status 1
        // it logs in by ID.
        member_btn_fbregister.GetComponent<Button>().onClick.AddListener(() =>
        {

            string displayname = member_displayname_text1.GetComponent<InputField>().text;
            int sex = (member_toggle_male1.GetComponent<Toggle>().isOn) ? 1 : (member_toggle_female1.GetComponent<Toggle>().isOn) ? 0 : 2;
            int birthdate = 0;

            if (!member_togledate1.GetComponent<Toggle>().isOn)
            {
                birthdate = 0;
            }
            else
            {
                string day = (member_date1.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1).ToString();
                string month = (member_month1.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1).ToString();
                string year = (member_year1.GetComponent<VerticalScrollSnap>().CurrentScreen() + 1970).ToString();

                if (day.Equals(string.Empty)) day = "01";

                if (month.Equals(string.Empty)) month = "01";

                if (year.Equals(string.Empty)) year = "1970";

                System.TimeSpan t = new System.DateTime(int.Parse(year), int.Parse(month), Mathf.Min(int.Parse(day), System.DateTime.DaysInMonth(int.Parse(year), int.Parse(month)))) - new System.DateTime(1970,1,1);

                 birthdate = (int)t.TotalSeconds;
            }

            if (displayname.Equals(string.Empty))
            {
                ShowMessageBox.ShowMessage("wrongdisplayname", (ShowMessageBox pMsg) =>
                {
                    pMsg.Close();
                });
                return;
            }



            string token = "xx";


            if (UserSaveGameData.Config.Token != null)
            {
                token = UserSaveGameData.Config.Token;
            }

            Debug.Log("register with token");

            new SConnect(new RQRegister(displayname, string.Empty, string.Empty, FBManager.strFBID, FBManager.strFBImg, sex, birthdate, token), (ZSResponse pResponse) =>
            {
                if (pResponse.status == 1)
                {
                    new SConnect(new RQLoginWithFBID(FBManager.strFBID), (ZSResponse lResponse) =>
                    {
                        if (lResponse.data.user != null)
                        {
                            User.Obj(lResponse.data.user);
                            UserSaveGameData.Config.Token = lResponse.data.token;

                            gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
                        }
                    });
                }
            });



        });

        member_btn_back.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Back from the email dialog and back from the FBManager registration dialog both play
            // login_email_out.
            canvas_anim.Play("login_email_out");
        });

        member_btn_register.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clearing isfbreg first makes register_start show the email form.
            canvas_anim.SetBool("isfbreg", false);
            canvas_anim.Play("register_start");
        });


        member_btn_back1.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Back from the email registration plays register_out and rechecks the guest button,
            // though FixedUpdate re-evaluates it on the next step anyway.
            canvas_anim.Play("register_out");
            showguest();
        });

        member_btn_back2.GetComponent<Button>().onClick.AddListener(() =>
        {
            canvas_anim.Play("login_email_out");
        });

        // All four gender toggles are made interactable here, whatever their setting in the scene.
        member_toggle_female.GetComponent<Toggle>().interactable = true;
        member_toggle_female1.GetComponent<Toggle>().interactable = true;
        member_toggle_male.GetComponent<Toggle>().interactable = true;
        member_toggle_male1.GetComponent<Toggle>().interactable = true;

        // These listeners keep each pair exclusive: turning one toggle on turns its partner off.
        // Setting the partner to false fires its listener with false, which changes nothing, so
        // they do not loop. Turning a toggle off is not undone, so both can end up off, which
        // registers as sex 2.
        member_toggle_male.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_toggle_male.GetComponent<Toggle>().isOn = true;
                member_toggle_female.GetComponent<Toggle>().isOn = false;
            }
        });

        member_toggle_female.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_toggle_male.GetComponent<Toggle>().isOn = false;
                member_toggle_female.GetComponent<Toggle>().isOn = true;
            }
        });

        member_toggle_male1.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_toggle_male1.GetComponent<Toggle>().isOn = true;
                member_toggle_female1.GetComponent<Toggle>().isOn = false;
            }
        });

        member_toggle_female1.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_toggle_male1.GetComponent<Toggle>().isOn = false;
                member_toggle_female1.GetComponent<Toggle>().isOn = true;
            }
        });

        member_togledate.GetComponent<Toggle>().interactable = true;
        // Shows the picker group only while the toggle is on. When it is off, the pickers keep
        // their positions but the register handler sends birthdate 0.
        member_togledate.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_dateall.SetActive(true);
            }
            else
            {
                member_dateall.SetActive(false);
            }
        });

        member_togledate1.GetComponent<Toggle>().interactable = true;
        member_togledate1.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                member_dateall1.SetActive(true);
            }
            else
            {
                member_dateall1.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Runs every physics step, and inside FixedUpdate Time.deltaTime returns the fixed step
    /// length. The guest and privacy buttons are visible only while the login panel is active and
    /// neither registration dialog is. activeSelf reads each object's own flag, not its parents'.
    /// </summary>
    void FixedUpdate()
    {
        m_fTime += Time.deltaTime;
        if (member_login_panel.activeSelf && !member_register_dialog.activeSelf && !member_registerfb_dialog.activeSelf)
        {
            showguest();
            member_privacy.SetActive(true);
        }
        else
        {
            member_playasguest.SetActive(false);
            member_privacy.SetActive(false);
        }
    }
}
