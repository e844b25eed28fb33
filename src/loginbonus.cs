/*
 * Fills a login-bonus panel from the reward list in the RQbonusdialylogin response, then sets the
 * movedown component's isdown flag. Start builds a sprite table and wires the second child's
 * button to set that component's isup flag. In the request callback, each day cell gets the sprite
 * and amount of its largest reward field, with two child objects toggled by the day number. Unused
 * cells are hidden. The day at reward_no reveals those children in two timed steps through
 * delaydisplay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;

public class loginbonus : MonoBehaviour
{
   
    /// <summary>
    /// Sprites set in the Inspector. Start copies them into listsp in the index order that the
    /// reward selection uses.
    /// </summary>
    public Sprite item1, item2, item3, item4, item5, coin, diamond, energy;
    private bool enablethisfeature = false;
    /// <summary>
    /// Static, so once it is true it stays true for every later instance of this component while
    /// the app runs.
    /// </summary>
    public static bool isshowed = false;
    private Transform grid;
    private List<Sprite> listsp = null;
	// Use this for initialization
	void Start () {
        // The order here must match the maxidx values below: 0 coin, 1 diamond, 2 energy, 3 to 7
        // item1 to item5.
        listsp = new List<Sprite>();
        listsp.Add(coin);
        listsp.Add(diamond);
        listsp.Add(energy);
        listsp.Add(item1);
        listsp.Add(item2);
        listsp.Add(item3);
        listsp.Add(item4);
        listsp.Add(item5);
       
        // listsp is built before this check, so it exists even when setup stops here. Everything
        // below runs only when both is_phase1_5 and enablethisfeature are true.
        if (!SceneMenuMatch3.is_phase1_5 || !enablethisfeature) return;
        transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            GetComponent<movedown>().isup = true;
        });
        // One cell per day. Inside a cell, child 0's first child is the icon Image, child 2 the
        // amount Text, and children 3 and 4 the objects toggled below.
        grid = this.transform.GetChild(0).GetChild(0);
        new SConnect(new RQbonusdialylogin(UserSaveGameData.Config.Token), (ZSResponse pResponse) =>
        {
            if (pResponse.status == 1)
            {
                User.Obj(pResponse.data.user);
                Stage_Reward[] r = pResponse.data.login_rewards;

                if (r != null)
                {
                    int c = pResponse.data.Login_bonus_log.reward_no;
                    for (int i = 0; i < grid.childCount; i++)
                    {
                        if (i < r.Length && r[i] != null)
                        {
                            Image thisimg = grid.GetChild(i).GetChild(0).GetComponent<Image>();

                            // Strict > keeps the earlier field on ties, and all-zero rewards give
                            // coin with "x0". Example: coin 50, diamond 50 and item2 20 give coin
                            // and "x50"; adding item1 80 gives index 3 and "x80".
                            int max = 0;
                            int maxidx = 0;
                            if (r[i].coin > max)
                            {
                                max = r[i].coin;
                                maxidx = 0;
                            }
                            if (r[i].diamond > max)
                            {
                                max = r[i].diamond;
                                maxidx = 1;
                            }
                            if (r[i].energy > max)
                            {
                                max = r[i].energy;
                                maxidx = 2;
                            }
                            if (r[i].item1 > max)
                            {
                                max = r[i].item1;
                                maxidx = 3;
                            }
                            if (r[i].item2 > max)
                            {
                                max = r[i].item2;
                                maxidx = 4;
                            }
                            if (r[i].item3 > max)
                            {
                                max = r[i].item3;
                                maxidx = 5;
                            }
                            if (r[i].item4 > max)
                            {
                                max = r[i].item4;
                                maxidx = 6;
                            }
                            if (r[i].item5 > max)
                            {
                                max = r[i].item5;
                                maxidx = 7;
                            }


                            thisimg.sprite = listsp[maxidx];

                           
                            grid.GetChild(i).GetChild(2).GetComponent<Text>().text = ("x" + max);


                            // c is reward_no. Cells below c-1 keep children 3 and 4, cell c-1
                            // replays them when item_today is set, and cells from c on hide them.
                            // Example: with c 3, cells 0 and 1 are unchanged, cell 2 is animated
                            // and cells 3 onward are hidden.
                            if (i < c)
                            {
                                if (i == c - 1 && pResponse.data.item_today != null)
                                {
                                    grid.GetChild(i).GetChild(3).gameObject.SetActive(false);
                                    grid.GetChild(i).GetChild(4).gameObject.SetActive(false);
                                    StartCoroutine(delaydisplay(1.2f,.3f,grid.GetChild(i)));
                                    
                                }
                            }
                            else
                            {
                                grid.GetChild(i).GetChild(3).gameObject.SetActive(false);
                                grid.GetChild(i).GetChild(4).gameObject.SetActive(false);
                            }

                            // Only the last reward's cell has its background Image enabled.
                            if (i == r.Length - 1)
                            {
                                grid.GetChild(i).gameObject.GetComponent<Image>().enabled = true;
                            }
                            else
                            {
                                grid.GetChild(i).gameObject.GetComponent<Image>().enabled = false;
                            }

                        }
                        else
                        {
                            grid.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    // An empty reward array leaves the panel unflagged.
                    if(r.Length>0&&!loginbonus.isshowed)
                    {
                        loginbonus.isshowed = true;
                        GetComponent<movedown>().isdown= true;
                    }
                }
            }
        });
    }
    /// <summary>
    /// Shows child 3 after sec seconds and child 4 sec2 seconds later. With the 1.2 and .3 passed
    /// above, that is 1.2 s and 1.5 s after the call.
    /// </summary>
    IEnumerator delaydisplay(float sec,float sec2, Transform today)
    {
        yield return new WaitForSeconds(sec);
        today.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(sec2);
        today.GetChild(4).gameObject.SetActive(true);

    }
    // Update is called once per frame
    void Update () {
    }
}
