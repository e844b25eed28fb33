/*
 * Runs one match-3 stage scene. Start resets the per-stage counters, preloads prefabs and sounds,
 * caches HUD objects by their child index in "Canvas", builds an M3Table from the stage JSON and
 * wires the four booster buttons. FixedUpdate advances the table every physics step and mirrors
 * its state into the HUD: score, timer, goal counts, boss HP and button availability. It also sets
 * isclear once the goals or the boss HP are met. The ShowBonusPlay coroutine waits for play time
 * to end, offers up to two time extensions paid with item1 or diamonds, runs bonus auto moves,
 * posts the result to the server, animates the chests, shows stars, reward and missions, and loads
 * the ranking scene. Static fields bring the stage config, game and hero choice in from other
 * scenes, and the m_useitem counters are shared by the buttons, the extension flow, updateitems
 * and the game-end request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Opencoding.Console;
using System.Linq;
using System.Security.Cryptography;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Attached to a scene object that must also carry a SceneManage component, which is used for every
/// scene change made here.
/// </summary>
public class ScenePlayMatch3 : MonoBehaviour
{
    public Sprite sp_item1;
    public Sprite sp_item2;
    public Sprite sp_item3;
    public Sprite sp_item4;
    public Sprite sp_item5;
    public Sprite sp_coin;
    public Sprite sp_diamond;
    public Sprite sp_energy;
    /// <summary>
    /// Missions the server reports as cleared by this game. They are filled by the game-end
    /// response and shown one at a time after the stars.
    /// </summary>
    private Mission[] clr_missions;

    /// <summary>
    /// Stage layout JSON handed to M3Table. When it is still null at Start, the stages/stage1 text
    /// asset is loaded instead.
    /// </summary>
    public static JSONObject jsstageconfig = null;

    /// <summary>
    /// Must already be set before Start, because InitVariableUIObject reads its extension prices.
    /// It is replaced by the server's game object after the game-end request, and that object's
    /// bonus list and star count drive the ending sequence.
    /// </summary>
    public static Game m_pGame = null;
    /// <summary>
    /// Hero index from 0 to 5. It chooses which hero icon is visible, and its collected count sets
    /// the number of bonus auto moves.
    /// </summary>
    public static int m_nTypeHeroes = 0;
    public static int m_nCoinInStage = 2;

    /// <summary>
    /// Per-stage booster usage counters, zeroed in Start. They are sent with RQGameEnd and
    /// subtracted by updateitems from the user totals the server returns.
    /// </summary>
    public static ObscuredInt m_useitem1 = 0;
    public static ObscuredInt m_useitem2 = 0;
    public static ObscuredInt m_useitem3 = 0;
    public static ObscuredInt m_useitem4 = 0;
    public static ObscuredInt m_useitem5 = 0;
    public static ObscuredInt m_getcoin = 0;
    public static ObscuredInt m_getitem = 0;

    /// <summary>
    /// Set to true when boss damage crosses a threshold step in FixedUpdate. This class never
    /// clears it.
    /// </summary>
    public static bool bossshoot = false;

    /// <summary>
    /// Only its ndino is used here, passed to M3Table; when this is null the table receives -1.
    /// </summary>
    public static Stage m_stage = null;
    public Stage_Reward stage_reward = null;

    /// <summary>
    /// Seconds accumulated in FixedUpdate. It serves as the clock for the item4 cooldown and is
    /// sent, truncated to an int, as the play time.
    /// </summary>
    private float m_fTime = 0;

    private M3Table m_pTable;


    /// <summary>
    /// Indexed by the bonus item index from the server. Entries 0 to 4 are zero, and only indexes
    /// of 5 or more run the score count-up when a chest opens.
    /// </summary>
    private int[] bonusAmt = { 0, 0, 0, 0, 0, 10, 50, 100, 200, 500 }; /* number of score each chest type */
    /// <summary>
    /// Starts as the final table score and grows by each chest's bonusAmt entry; its final value is
    /// written to the stage-clear panel.
    /// </summary>
    private int tempScore = 0; // for counting when score was awarded
    /// <summary>
    /// Taken from the server game after game end and used to light that many star icons.
    /// </summary>
    private int star = 0;
    /// <summary>
    /// Set to 1 locally when the clear condition holds, sent as-is, then overwritten by the
    /// server's value.
    /// </summary>
    private int isclear = 0;
    private GameObject[] goals;
    private GameObject buydiamond;
    private GameObject buymol;

    private GameObject blockert;

    private GameObject member_timedisplay;
    private GameObject member_item1;
    private GameObject member_num_item1;
    private GameObject member_score;
    private GameObject member_char_00;
    private GameObject member_char_01;
    private GameObject member_char_02;
    private GameObject member_char_03;
    private GameObject member_char_04;
    private GameObject member_char_05;
    private GameObject member_num_heroes;
    private GameObject member_bottombar;
    private GameObject member_item2;
    private GameObject member_num_item2;
    private GameObject member_item3;
    private GameObject member_num_item3;
    private GameObject member_item4;
    private GameObject member_num_item4;
    private GameObject member_item5;
    private GameObject member_num_item5;
    private GameObject member_blockinput;
    private GameObject member_stageclear;
    private GameObject member_score_text;

    private GameObject member_bonusbar;
    private GameObject member_bonustext;
    private GameObject member_bosspanel;
    private GameObject member_boss_hp;
    private GameObject member_boss_hp_n;

    /// <summary>
    /// Number of goal slots with a non-zero target. When it is 0, the goal panel is hidden and a
    /// non-boss stage can never set isclear.
    /// </summary>
    private int wanted_goal = 0;
    /// <summary>
    /// Width of the boss bar's parent, recomputed every step so the bar shrink matches the current
    /// layout.
    /// </summary>
    private float hpw = 0;

    /// <summary>
    /// Value of m_fTime before which clicks on the item4 button are ignored.
    /// </summary>
    public float item3_delay = 0f;

    /// <summary>
    /// Boss damage from the previous step, used to detect when a damage threshold is crossed.
    /// </summary>
    private int olddamage = 0;

    /// <summary>
    /// The player's answer to the time-extension prompt: true when the accept callback ran.
    /// </summary>
    private bool useItem1;
    /// <summary>
    /// Once true, FixedUpdate stops writing the animated table score, so the final and chest scores
    /// set by the coroutine stay visible.
    /// </summary>
    private bool EndAutoPlay;
    /// <summary>
    /// Number of extensions already taken: 0, 1 or 2. It picks the prompt text, the item cost and
    /// the shop package, and at 2 no further prompt appears.
    /// </summary>
    private int IsUseItem1;
    /// <summary>
    /// Held true from the game-end request until its success callback runs.
    /// </summary>
    private bool WaitForEndScore;
    /// <summary>
    /// True while the diamond shop is open after an extension purchase fell short. While it is set,
    /// the item counts are blanked and the coroutine keeps waiting.
    /// </summary>
    public bool WaitForBuyDiamond;
    /// <summary>
    /// Set by the bundle shop callback; the wait loop uses it to know the shop was left and to
    /// retry the purchase.
    /// </summary>
    public bool out_is_click;

    /// <summary>
    /// Comma-separated tags appended by the detector callbacks and sent as the last RQGameEnd
    /// argument. Start does not reset it, so tags accumulate for as long as the process runs.
    /// </summary>
    public static string cheatnote = ",";

    /// <summary>
    /// Diamond prices for the first and second extension, overwritten from m_pGame in
    /// InitVariableUIObject.
    /// </summary>
    int d1 = 1;
    int d2 = 2;

    /// <summary>
    /// Subtracted from the table's m_nMaxTimePlay to give the new m_fCountingPlay whenever an
    /// extension is granted.
    /// </summary>
    private float thirtys = 30.99f;

    /// <summary>
    /// Every HUD reference is resolved by child index, so reordering or inserting children under
    /// Canvas changes which objects these fields point to. For example, the timer text is child 0
    /// of child 0 of Canvas child 1, while the item1 button is child 1 of that same group.
    /// </summary>
    private void InitVariableUIObject(GameObject root)
    {
        d1 = m_pGame.item01_p;
        d2 = m_pGame.item01_2p;
        member_timedisplay = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;
        member_item1 = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject;
        member_num_item1 = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
        member_score = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
        member_char_00 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject;
        member_char_01 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject;
        member_char_02 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject;
        member_char_03 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject;
        member_char_04 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(4).gameObject;
        member_char_05 = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(5).gameObject;
        member_num_heroes = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(6).gameObject.transform.GetChild(0).gameObject;

        member_bottombar = root.transform.GetChild(2).gameObject; //Bottom Bar
        member_item2 = root.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject;
        member_num_item2 = root.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;
        member_item3 = root.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject;
        member_num_item3 = root.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
        member_item4 = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject;
        member_num_item4 = root.transform.GetChild(2).gameObject.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject;
        member_item5 = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject;
        member_num_item5 = root.transform.GetChild(2).gameObject.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject;

        member_blockinput = root.transform.GetChild(3).gameObject; //BlockInput Board
        member_stageclear = root.transform.GetChild(4).gameObject; //BlockInput Stage Clear
        member_score_text = root.transform.GetChild(4).gameObject.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject;

        member_bonusbar = root.transform.GetChild(5).gameObject; //Bonus Bar.
        member_bonustext = root.transform.GetChild(5).gameObject.transform.GetChild(0).gameObject; //Bonus Bar.

        // The boss panel sits inside the top bar. Its child 1 holds the HP fill, and its child 2
        // holds the "left/max" text.
        member_bosspanel = root.transform.GetChild(1).GetChild(4).gameObject;
        member_boss_hp = member_bosspanel.transform.GetChild(1).GetChild(0).gameObject;
        member_boss_hp_n = member_bosspanel.transform.GetChild(2).gameObject;


        // While this object is active, FixedUpdate keeps all four booster buttons disabled;
        // ShowBonusPlay turns it on once bonus play begins.
        blockert = root.transform.GetChild(6).gameObject; // user move
    }
    /// <summary>
    /// Calls PrefabLoader.Load on the fade, background, block, sound, text, hero and effect prefabs
    /// and discards each result. This happens in Start before the table is created.
    /// </summary>
    private void LoadCacheDatas()
    {
        PrefabLoader.Load("engine/FADE_SCREEN");

        PrefabLoader.Load("bg/BG_001"); //Backgroud

        PrefabLoader.Load("GameTable/BLOCK/BLOCK_001"); // Bottom
        PrefabLoader.Load("GameTable/BLOCK/BLOCK_002"); // Rocks

        PrefabLoader.Load("SOUND/TICK");
        PrefabLoader.Load("SOUND/READY");
        PrefabLoader.Load("SOUND/GO");
        PrefabLoader.Load("SOUND/GET_CHAR");
        PrefabLoader.Load("SOUND/COMBO");
        PrefabLoader.Load("SOUND/GET_POWER");
        PrefabLoader.Load("SOUND/MAGIC");
        PrefabLoader.Load("SOUND/MAGIC_N");
        PrefabLoader.Load("SOUND/USE_ITEM_CLEAR_ALL");
        PrefabLoader.Load("SOUND/USE_ITEM_CLEAR_MOST");
        PrefabLoader.Load("SOUND/USE_ITEM_CLEAR_ONE");
        PrefabLoader.Load("SOUND/USE_ITEM_CLEAR_ROCK");

        PrefabLoader.Load("ui/text/score");
        PrefabLoader.Load("ui/text/combo");

        PrefabLoader.Load("GameTable/CHAR/CHAR_00_UPGRADE_00"); // Char Star
        PrefabLoader.Load("GameTable/CHAR/CHAR_01_UPGRADE_00"); // Char Star
        PrefabLoader.Load("GameTable/CHAR/CHAR_02_UPGRADE_00"); // Char Star
        PrefabLoader.Load("GameTable/CHAR/CHAR_03_UPGRADE_00"); // Char Star
        PrefabLoader.Load("GameTable/CHAR/CHAR_04_UPGRADE_00"); // Char Star
        PrefabLoader.Load("GameTable/CHAR/CHAR_05_UPGRADE_00"); // Char Star

        PrefabLoader.Load("GameTable/EFFECT/NGET_000");
        PrefabLoader.Load("GameTable/EFFECT/NGET_001");
        PrefabLoader.Load("GameTable/EFFECT/NGET_002");
        PrefabLoader.Load("GameTable/EFFECT/NGET_003");
        PrefabLoader.Load("GameTable/EFFECT/NGET_004");
        PrefabLoader.Load("GameTable/EFFECT/NGET_005");

        PrefabLoader.Load("GameTable/EFFECT/SGET_000");
        PrefabLoader.Load("GameTable/EFFECT/SGET_001");
        PrefabLoader.Load("GameTable/EFFECT/SGET_002");
        PrefabLoader.Load("GameTable/EFFECT/SGET_003");
        PrefabLoader.Load("GameTable/EFFECT/SGET_004");
        PrefabLoader.Load("GameTable/EFFECT/SGET_005");

        PrefabLoader.Load("GameTable/EFFECT/XGET_000");
        PrefabLoader.Load("GameTable/EFFECT/XGET_001");
        PrefabLoader.Load("GameTable/EFFECT/XGET_002");
        PrefabLoader.Load("GameTable/EFFECT/XGET_003");
        PrefabLoader.Load("GameTable/EFFECT/XGET_004");
        PrefabLoader.Load("GameTable/EFFECT/XGET_005");
    }
    /// <summary>
    /// Order matters here. The counters are reset before any button can change them, and
    /// InitVariableUIObject runs before the goal and hero setup that uses its fields. The table is
    /// built before goals are sized from it, and the coroutines start only after everything they
    /// touch exists.
    /// </summary>
    void Start()
    {
        // Each detector callback only appends its tag to cheatnote, which reaches the server in
        // the game-end request.
        ObscuredCheatingDetector.StartDetection(() => { cheatnote += "obs_dec_bp,"; });
        SpeedHackDetector.StartDetection(() => { cheatnote += "spd_dec_bp,"; });
        isclear = 0;
        m_useitem1 = 0;
        m_useitem2 = 0;
        m_useitem3 = 0;
        m_useitem4 = 0;
        m_useitem5 = 0;
        m_getcoin = 0;
        m_getitem = 0;

        stage_reward = null;

        LoadCacheDatas();
        buydiamond = GameObject.Find("CanvasBuyDiamond");
        buymol = GameObject.Find("buypanel");

        InitVariableUIObject(GameObject.Find("Canvas"));

        // Fallback used when no stage config was passed in from another scene.
        if (jsstageconfig == null)
        {
            TextAsset textAsset = Resources.Load("stages/stage1") as TextAsset;
            jsstageconfig = new JSONObject(textAsset.text);
        }
        // An ndino of -1 is passed when no Stage was selected.
        m_pTable = new M3Table(jsstageconfig, m_stage == null ? -1 : m_stage.ndino);
        // The panel is assumed to have six goal slots. Slots at or beyond NumType are hidden, and
        // a zero target also hides its slot.
        goals = new GameObject[m_pTable.NumType];
        GameObject go = GameObject.Find("Canvas");
        int goal_wanted = 0;
        for (int i = 0; i < 6; i++)
        {
            if (i < m_pTable.NumType)
            {
                goals[i] = go.transform.GetChild(1).GetChild(3).GetChild(i).GetChild(0).gameObject;
                // A zero target hides the slot. On a normal stage the target number is shown. On a
                // boss stage the slot is still counted, but its number is hidden because progress
                // appears on the boss HP bar instead.
                if (m_pTable.mgoalD[i] == 0)
                {
                    go.transform.GetChild(1).GetChild(3).GetChild(i).gameObject.SetActive(false);
                }
                else if (m_pTable.mboss == 0)
                {
                    goal_wanted++;
                    goals[i].GetComponent<TextMeshProUGUI>().text = "" + m_pTable.mgoalD[i];
                }
                else
                {
                    goal_wanted++;
                    goals[i].SetActive(false);
                }

            }
            else
            {
                go.transform.GetChild(1).GetChild(3).GetChild(i).gameObject.SetActive(false);
            }
        }
        // A boss stage shows its panel with full HP, for example "200/200".
        if (m_pTable.mboss > 0)
        {
            member_bosspanel.SetActive(true);
            member_boss_hp_n.GetComponent<TextMeshProUGUI>().text = (m_pTable.mbosshp + "/" + m_pTable.mbosshp);
        }

        wanted_goal = goal_wanted;
        // With no active goals, the whole goal panel is hidden.
        if (goal_wanted == 0)
        {
            go.transform.GetChild(1).GetChild(3).gameObject.SetActive(false);
        }

        // Only the selected hero's icon stays active; the other five are hidden.
        m_pTable.m_nTypeHeroes = m_nTypeHeroes;
        member_char_00.SetActive(m_pTable.m_nTypeHeroes == 0);
        member_char_01.SetActive(m_pTable.m_nTypeHeroes == 1);
        member_char_02.SetActive(m_pTable.m_nTypeHeroes == 2);
        member_char_03.SetActive(m_pTable.m_nTypeHeroes == 3);
        member_char_04.SetActive(m_pTable.m_nTypeHeroes == 4);
        member_char_05.SetActive(m_pTable.m_nTypeHeroes == 5);

        member_stageclear.SetActive(false);

        member_bonusbar.SetActive(false);

        // The listener does not check the item count. FixedUpdate disables the button whenever
        // item2 is zero or the board is not waiting for a move.
        member_item2.GetComponent<Button>().onClick.AddListener(() =>
        {
            m_useitem2++;
            User.Obj().item2--;
            m_pTable.ClearAllItem();
            SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ALL");
        });

        // The item3 charge and usage count apply only when ClearOneItem reports it cleared
        // something, while the sound plays on every click.
        member_item3.GetComponent<Button>().onClick.AddListener(() =>
        {
            int num = m_pTable.ClearOneItem();
            SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ONE");

            if (num > 0)
            {
                m_useitem3++;
                User.Obj().item3--;
            }
        });
        member_item4.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Three-second cooldown. For example, a use at m_fTime 10.0 sets item3_delay to 13.0,
            // and clicks return here until m_fTime passes 13.0.
            if (item3_delay >= m_fTime)
                return;

            // If two or fewer rocks exist before this use, the button is disabled right away.
            // FixedUpdate disables it again once no rock is left.
            if (GameObject.FindGameObjectsWithTag("Rock").Length <= 2)
            {
                member_item4.GetComponent<Button>().interactable = false;
            }

            m_useitem4++;
            User.Obj().item4--;
            
            m_pTable.ClearRocks();
            item3_delay = m_fTime + 3.0f;
            
        });
        member_item5.GetComponent<Button>().onClick.AddListener(() =>
        {
            m_useitem5++;
            User.Obj().item5--;
            m_pTable.ClearMostItem();
            SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_MOST");
        });

        // Marks the first play as done as soon as any stage scene starts.
        UserSaveGameData.Config.FirstTimePlay = false;

        // ShowBonusPlay runs for the whole stage and ends by loading the ranking scene.
        // CheckFirstTime only may show the tutorial.
        StartCoroutine(ShowBonusPlay());
        StartCoroutine(CheckFirstTime());
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so m_fTime and the table advance
    /// in fixed increments.
    /// </summary>
    void FixedUpdate()
    {
        // The counts are read before Process so that button availability reflects the start of
        // this step.
        float dt = Time.deltaTime;
        m_fTime += dt;

        int item1 = User.Obj().item1;
        int item2 = User.Obj().item2;
        int item3 = User.Obj().item3;
        int item4 = User.Obj().item4;
        int item5 = User.Obj().item5;

        if (m_fTime > -1)
        {
            // Booster buttons are enabled only while the table waits for a move, the end-of-play
            // blocker is off and the player holds at least one of that item. Otherwise all four
            // are disabled.
            if (m_pTable.IsWaitforUserMove() && !blockert.activeSelf)
            {
                if (item2 > 0)
                {
                    member_item2.GetComponent<Button>().interactable = true;
                }
                if (item3 > 0)
                {
                    member_item3.GetComponent<Button>().interactable = true;
                }
                if (item4 > 0)
                {
                    member_item4.GetComponent<Button>().interactable = true;
                }
                if (item5 > 0)
                {
                    member_item5.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                member_item2.GetComponent<Button>().interactable = false;
                member_item3.GetComponent<Button>().interactable = false;
                member_item4.GetComponent<Button>().interactable = false;
                member_item5.GetComponent<Button>().interactable = false;
            }
        }

        // item 1
        if (item1 <= 0)
        {
            // Item1 has no button listener here. It is spent only by the time-extension flow, so
            // the HUD just shows or hides its icon and count.
            member_item1.SetActive(false);
            member_num_item1.SetActive(false);
        }
        else {
            member_item1.SetActive(true);
            member_num_item1.SetActive(true);
        }

        // item 2
        if (item2 <= 0)
        {
            member_num_item2.SetActive(false);
        }
        else {
            member_num_item2.SetActive(true);
        }

        // item 3
        if (item3 <= 0)
        {
            member_num_item3.SetActive(false);
        }
        else {
            member_num_item3.SetActive(true);
        }

        // item 4
        if (item4 <= 0)
        {
            member_num_item4.SetActive(false);
        }
        else {
            member_num_item4.SetActive(true);
        }

        // item 5
        if (item5 <= 0)
        {
            member_num_item5.SetActive(false);
        }
        else {
            member_num_item5.SetActive(true);
        }

        // The table advances before the HUD reads it, so the score, timer and goal counts show
        // this step's state.
        m_pTable.Process(dt);
        if (!EndAutoPlay)
            member_score.GetComponent<TextMeshProUGUI>().text = "" + (int)m_pTable.m_fScoreDisplay;

        member_num_heroes.GetComponent<TextMeshProUGUI>().text = "" + m_pTable.GetCounting(m_pTable.m_nTypeHeroes);
        member_timedisplay.GetComponent<TextMeshProUGUI>().text = m_pTable.GetTimeDisplayString();

        // goalcleard counts the goals met this step, and bosshpdamage sums damage from scratch
        // from the collected counts. Both are rebuilt every step rather than accumulated.
        int goalcleard = 0;
        int bosshpdamage = 0;// total damage on boss
        for (int i = 0; i < m_pTable.NumType; i++)
        {
            // The remaining count can go negative. For example, a target of 12 with 15 collected
            // gives -3; the slot is then hidden, and on a normal stage its child 1 check mark is
            // shown.
            int nGoalLeft = m_pTable.mgoalD[i] - m_pTable.m_arListCountType[i];
            goals[i].GetComponent<TextMeshProUGUI>().text = "" + nGoalLeft;
            if (nGoalLeft <= 0 && m_pTable.mgoalD[i] > 0)
            {
                goals[i].SetActive(false);
                if (m_pTable.mboss == 0)
                {
                    goals[i].transform.parent.GetChild(1).gameObject.SetActive(true);
                }
                goalcleard++;
            }
            // Boss damage per type is the number collected times that type's target. A type with
            // target 5 and 8 collected deals 40.
            if (m_pTable.mboss > 0 && m_pTable.mgoalD[i] > 0)
            {
                bosshpdamage += (m_pTable.m_arListCountType[i] * m_pTable.mgoalD[i]);
            }
        }


        if (m_pTable.mboss > 0)
        {
            // Remaining HP is clamped at 0, and the fill's right edge is pulled in by hpw times
            // the lost fraction. For example, with 200 max HP and 50 damage, 150 remain, hp is
            // 0.75, and the bar loses a quarter of its width.
            int nBossHpLeft = m_pTable.mbosshp - bosshpdamage;
            nBossHpLeft = nBossHpLeft > 0 ? nBossHpLeft : 0;
            member_boss_hp_n.GetComponent<TextMeshProUGUI>().text = (nBossHpLeft + "/" + m_pTable.mbosshp);
            float hp = (1f * nBossHpLeft) / m_pTable.mbosshp;
            RectTransform rect = member_boss_hp.GetComponent<RectTransform>();
            hpw = Mathf.Abs(member_boss_hp_n.transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta.x);
            rect.offsetMax = new Vector2(-hpw * (1 - hp), rect.offsetMax.y);

            // boss_commet_hp is a percentage step of max HP. With 25 and 200 HP, each step is 50.
            // When damage goes from 40 to 60, the integer state changes from 0 to 1 and bossshoot
            // is set.
            if (m_pTable.boss_commet_hp > 0)
            {
                int bosshp_1 = m_pTable.boss_commet_hp * m_pTable.mbosshp / 100;
                int newstate = bosshpdamage / bosshp_1;
                int oldstate = olddamage / bosshp_1;
                if(newstate != oldstate)
                {
                    bossshoot = true;
                }
            }
            olddamage = bosshpdamage;
        }

        // A normal stage clears when every active goal is met and at least one goal exists. A boss
        // stage clears once the summed damage reaches max HP.
        if ((goalcleard >= wanted_goal && m_pTable.mboss == 0 && wanted_goal > 0) || (m_pTable.mboss > 0 && m_pTable.mbosshp <= bosshpdamage))
        {
            Debug.Log("stage CLEAR!!!" + goalcleard + "," + wanted_goal);
            isclear = 1;
        }

        // check item numbers
        item1 = User.Obj().item1;
        // The counts are read again because Process and button listeners may have spent items
        // during this step; any item at zero loses both its button and its count label.
        item2 = User.Obj().item2;
        item3 = User.Obj().item3;
        item4 = User.Obj().item4;
        item5 = User.Obj().item5;

        if (item1 <= 0)
        {
            member_item1.SetActive(false);
            member_num_item1.SetActive(false);
        }
        if (item2 <= 0)
        {
            member_item2.GetComponent<Button>().interactable = false;
            member_num_item2.SetActive(false);
        }
        if (item3 <= 0)
        {
            member_item3.GetComponent<Button>().interactable = false;
            member_num_item3.SetActive(false);
        }
        if (item4 <= 0)
        {
            member_item4.GetComponent<Button>().interactable = false;
            member_num_item4.SetActive(false);
        }
        if (item5 <= 0)
        {
            member_item5.GetComponent<Button>().interactable = false;
            member_num_item5.SetActive(false);
        }
        // The count labels are blanked while the diamond shop is open and otherwise read " x N".
        member_num_item1.GetComponent<TextMeshProUGUI>().text = WaitForBuyDiamond ? "" : (" x " + item1);
        member_num_item2.GetComponent<TextMeshProUGUI>().text = WaitForBuyDiamond ? "" : (" x " + item2);
        member_num_item3.GetComponent<TextMeshProUGUI>().text = WaitForBuyDiamond ? "" : (" x " + item3);
        member_num_item4.GetComponent<TextMeshProUGUI>().text = WaitForBuyDiamond ? "" : (" x " + item4);
        member_num_item5.GetComponent<TextMeshProUGUI>().text = WaitForBuyDiamond ? "" : (" x " + item5);

        // With no object tagged Rock left, the rock-clearing button stays disabled.
        if (GameObject.FindGameObjectsWithTag("Rock").Length <= 0)
        {
            member_item4.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// After 1.5 s, only on the user's first play time and when no message box is open, it shows
    /// the tutorial and freezes time with timeScale 0. Its button restores timeScale 1 and destroys
    /// the tutorial.
    /// </summary>
    IEnumerator CheckFirstTime()
    {
        
        // This wait runs on scaled time, so it only elapses while the game is not paused.
        yield return new WaitForSeconds(1.5f);
        if (User.sUser.playtime <= 1 && !ShowMessageBox.HaveShowMessage())
        {
            var prefab = PrefabLoader.Load("ui/tutorial/CanvasTutorial");
            GameObject go = (GameObject)Instantiate(prefab);
            go.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                go.GetComponent<Animator>().Play("tutorial_out");
                Time.timeScale = 1f;
                Destroy(go);
            });
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Drives everything after play time ends. Granting an extension starts a fresh copy of this
    /// coroutine and stops the current one through has_to_break, so at most two extensions happen
    /// and only one copy reaches the end sequence.
    /// </summary>
    IEnumerator ShowBonusPlay()
    {
        // Polls each physics step until the table reports that the player's play time has ended.
        while (!m_pTable.IsEndUserCanPlay())
        {
            yield return new WaitForFixedUpdate();
        }

        bool has_to_break = false;
        ShowMessageBox pMsgBox = null;
        // Board input is blocked during the prompt; only the accept callback unblocks it.
        member_blockinput.SetActive(true);
        Debug.Log("Done Play have item1 " + User.Obj().item1);
        Debug.Log("Showing Message Use item for more time");
        // On the first end of time the prompt uses the first text key and on the second end it
        // uses the second. After two extensions no prompt is shown.
        if (IsUseItem1 < 2)
        {
            // The first callback declines and sets useItem1 to false. The second accepts, unblocks
            // input and sets useItem1 to true.
            pMsgBox = ShowMessageBox.ShowMessage((IsUseItem1 == 0 ? "use_item_to_extend_time" : "use_item_to_extend_time2"), null, (pMsg) =>
            {
                SoundManage.PlaySoundByName("SOUND/TICK");
                useItem1 = false;
                pMsg.Close();
            }, (pMsg) =>
            {
                member_blockinput.SetActive(false);
                SoundManage.PlaySoundByName("SOUND/TICK");
                useItem1 = true;
                pMsg.Close();
            }, null, "CLOSE", "OK", "OK");
        }
        // In auto play the prompt closes after 2 s, and the extension is taken only while the
        // score is below the auto-play target.
        if (M3Table.sAutoPlay)
        {
            yield return new WaitForSeconds(2f);
            if (pMsgBox != null) pMsgBox.Close();
            if (m_pTable.m_nScore < M3Table.nTargetScoreAutoPlay)
            {
                member_blockinput.SetActive(false);
                useItem1 = true;
            }
        }
        // Waits until no message box remains, so useItem1 holds the final answer.
        while (ShowMessageBox.HaveShowMessage())
        {
            yield return new WaitForFixedUpdate();
        }

        if (useItem1 && IsUseItem1 < 2)
        {
            // The first extension costs 1 item1 and the second costs 2.
            int costtouse = 1;
            if (IsUseItem1 > 0)
            {
                costtouse = 2;
            }
            // With enough item1, the item is spent locally, the play timer is reset, IsUseItem1
            // advances and a new ShowBonusPlay waits for the next end of time. has_to_break then
            // ends this copy after the waiting below.
            if (User.Obj().item1 >= costtouse)
            {

                m_useitem1 += costtouse;
                User.Obj().item1 -= costtouse;
                has_to_break = true;
                m_pTable.m_fCountingPlay = m_pTable.m_nMaxTimePlay - thirtys;
                if (IsUseItem1 < 2)
                {
                    IsUseItem1++;
                    StartCoroutine(ShowBonusPlay());
                }
            }
            else
            {
                // Not enough item1, so an item package is offered for diamonds instead. The price
                // is d1 for the first extension and d2 for the second.
                int item_cost = IsUseItem1 == 0 ? d1 : d2;

                string msg = IsUseItem1 == 0 ? "outofitem1" : "timeout_2nd";
                string strMSGKey = msg;
                bool bFound = I2.Loc.LocalizationManager.TryGetTermTranslation(msg, out strMSGKey);
                if (!bFound)
                {
                    strMSGKey = msg;
                }
                // The localized text carries "/d" as the price placeholder. With a price of 2,
                // "/d" becomes "2"; when the term has no translation, the raw key text is used.
                strMSGKey = strMSGKey.Replace("/d", item_cost + "");
                Debug.Log(strMSGKey + ",c " + item_cost + "," + bFound);
                string trans = strMSGKey;
                // The localized, price-filled text is passed as the last argument; buyItemMsg
                // keeps the box so auto play can close it.
                buyItemMsg = ShowMessageBox.ShowMessage(msg, null, (pMsg) =>
                {
                    SoundManage.PlaySoundByName("SOUND/TICK");
                    WaitForBuyDiamond = false;
                    pMsg.Close();
                }, (pMsg) =>
                {
                    // With enough diamonds, a package request is sent: ITEM_01 for the first
                    // extension and 2ND_ITEM_01 for the second.
                    if (User.Obj().diamond >= item_cost)
                    {
                        string pkn = IsUseItem1 == 0 ? "ITEM_01" : "2ND_ITEM_01";
                        new SConnect(new RQBuyItemPackage(
                    UserSaveGameData.Config.Token,
                   pkn), (pResponse) =>
                   {
                       // A status of 0 returns before any change, so the extension is not granted
                       // and input stays blocked.
                       if (pResponse.status == 0)
                       {
                           return;
                       }
                       
                           // The server's user replaces the local one, minus this stage's usage.
                           // The extension cost is then added to m_useitem1 and taken from item1
                           // exactly as in the owned-item path.
                           updateitems(pResponse.data.user);

                           member_blockinput.SetActive(false);
                           SoundManage.PlaySoundByName("SOUND/TICK");
                           m_useitem1 += costtouse;

                           User.Obj().item1 -= costtouse;
                           has_to_break = true;
                           m_pTable.m_fCountingPlay = m_pTable.m_nMaxTimePlay - thirtys;
                           if (IsUseItem1 < 2)
                           {
                               IsUseItem1++;
                               StartCoroutine(ShowBonusPlay());
                           }
                           WaitForBuyDiamond = false;
                       });
                    }
                    else
                    {
                        // Not enough diamonds. sSortOrder is raised by 2, and the wait loop lowers
                        // it again when the shop reports a click. WaitForBuyDiamond keeps the
                        // coroutine waiting and board input stays blocked.
                        SoundManage.PlaySoundByName("SOUND/TICK");
                        ShowMessageBox.sSortOrder+=2;
                        WaitForBuyDiamond = true;
                        member_blockinput.SetActive(true);
                        // Without the bundle shop, the built-in diamond panel animates in.
                        // Otherwise the bundle shop opens, and its callback sets out_is_click.
                        if (!SceneMenuMatch3.isenablebundleshop)
                        {
                            buydiamond.GetComponent<Animator>().Play("buydiamond_in");
                            buymol.GetComponent<movedown>().isdown = true;
                        }
                        else
                        {
                            SceneShopDiamond2.gobuydaimond(() => 
                            {
                                out_is_click = true;
                            });
                        }
                        out_is_click = false;
                    }
                    pMsg.Close();
                }, null, "CLOSE", "OK", "OK", trans);
                // In auto play the buy prompt is dismissed after 2 s without purchasing.
                if (M3Table.sAutoPlay)
                {
                    yield return new WaitForSeconds(2f);
                    SoundManage.PlaySoundByName("SOUND/TICK");
                    WaitForBuyDiamond = false;
                    buyItemMsg.Close();
                }
            }
        }
        // After a 1 s pause, a real player keeps this copy waiting while any message box or the
        // diamond shop is open.
        yield return new WaitForSeconds(1f);
        if (M3Table.sAutoPlay)
        {
        }
        else {
            Debug.Log("check user : " + ShowMessageBox.sSortOrder + " - " + WaitForBuyDiamond);
            // Each pass checks whether the shop reported a click while a purchase is still
            // pending.
            while (ShowMessageBox.HaveShowMessage() || WaitForBuyDiamond)
            {
                yield return new WaitForFixedUpdate();
                // Once the shop reports a click, the package purchase is retried. On a nonzero
                // status the extension is granted the same way, with the item1 cost fixed at 1 or
                // 2.
                if (out_is_click && WaitForBuyDiamond)
                {
                    out_is_click = false;
                    ShowMessageBox.sSortOrder-=2;
                    string pkn = IsUseItem1 == 0 ? "ITEM_01" : "2ND_ITEM_01";
                    new SConnect(new RQBuyItemPackage(
                    UserSaveGameData.Config.Token,
                   pkn), (pResponse) =>
                   {
                       member_blockinput.SetActive(false);
                       if (pResponse.status == 0)
                       {
                           return;
                       }
                       
                           updateitems(pResponse.data.user);

                           // The cost here is the item1 count (1 or 2), not the diamond price d1
                           // or d2.
                           int item_cost = IsUseItem1 == 0 ? 1 : 2;
                           SoundManage.PlaySoundByName("SOUND/TICK");
                           m_useitem1 += item_cost;

                           has_to_break = true;
                           User.Obj().item1 -= item_cost;
                           m_pTable.m_fCountingPlay = m_pTable.m_nMaxTimePlay - thirtys;
                           if (IsUseItem1 < 2)
                           {
                               IsUseItem1++;
                               StartCoroutine(ShowBonusPlay());
                           }
                           WaitForBuyDiamond = false;
                       });

                // WaitForBuyDiamond is cleared as soon as the request is sent, so the loop ends
                // without waiting for the response.
                WaitForBuyDiamond = false; print("GGGGGGGGGGGG" + Time.time);
                }
            }
        }

        // This copy stops here because a newer copy, started when the extension was granted, owns
        // the rest of the stage.
        if (has_to_break)
        {
            yield break;
        }
        // From here the blocker keeps the booster buttons disabled through the bonus moves and the
        // end sequence.
        blockert.SetActive(true);

        Debug.Log("Go Wait for MessageBox");
        // Each wait also ends when isallorb reports true, so the sequence can continue even if the
        // table never reaches the normal end or idle state.
        while (!m_pTable.IsEndUserCanPlay() && !m_pTable.isallorb())
        {
            yield return new WaitForFixedUpdate();
        }

        Debug.Log("Go Wait for usermove");
        // Bonus moves begin only once the board settles into waiting for a move.
        while (!m_pTable.IsWaitforUserMove() && !m_pTable.isallorb())
        {
            yield return new WaitForFixedUpdate();
        }
        Debug.Log("Go Game end");

        // The bonus bar announces the end of time and the background music switches to the end
        // track.
        member_bonustext.GetComponent<Text>().text = "Time Up";
        member_bonusbar.SetActive(true);

        MusicManage.MusicName = "SOUND/BGM_002";
        yield return new WaitForSeconds(1f);
        // One free move is granted per 10 of the hero's collected pieces, truncated. For example,
        // 37 gives 3 moves and 9 gives none.
        int nNumFreeMove = (int)(m_pTable.GetCounting(m_pTable.m_nTypeHeroes) / 10f);
        string bonuss = "Bonus ";
        // Each localized label falls back to its English text when the term has no translation.
        bool bFoundb = I2.Loc.LocalizationManager.TryGetTermTranslation("Bonus", out bonuss);
        if (!bFoundb)
        {
            bonuss = "Bonus ";
        }
        string automoves = " Auto Move";
        bool bFounda = I2.Loc.LocalizationManager.TryGetTermTranslation("Auto Move", out automoves);
        if (!bFounda)
        {
            automoves = " Auto Move";
        }
        // The move count is shown for 2 s only when there is at least one free move.
        if (nNumFreeMove > 0)
        {
            member_bonustext.GetComponent<Text>().text = bonuss + nNumFreeMove + automoves;
            yield return new WaitForSeconds(2f);
        }
        // Each free move waits for the board to be idle, lets PlayByGuide make the move and
        // updates the remaining count. The loop stops early when isallorb reports true.
        while (nNumFreeMove > 0 && !m_pTable.isallorb())
        {
            while (!m_pTable.IsWaitforUserMove())
            {
                yield return new WaitForFixedUpdate();
            }
            m_pTable.PlayByGuide();
            SoundManage.PlaySoundByName("SOUND/COMBO");
            yield return new WaitForFixedUpdate();
            nNumFreeMove--;
            member_bonustext.GetComponent<Text>().text = bonuss + nNumFreeMove + automoves;
        }

        // The final score is read only after the last move has finished resolving.
        yield return new WaitForSeconds(1f);
        while (!(m_pTable.IsWaitforUserMove() || m_pTable.isallorb()))
        {
            yield return new WaitForFixedUpdate();
        }

        // The exact integer score replaces the animated one, and tempScore starts from it for the
        // chest bonuses.
        member_score.GetComponent<TextMeshProUGUI>().text = "" + m_pTable.m_nScore;
        tempScore = m_pTable.m_nScore;

        //send the data
        WaitForEndScore = true;
        // With EndAutoPlay set, FixedUpdate no longer overwrites the score text.
        EndAutoPlay = true;
        // Builds a digest input from the score, usage counters and hero counts. The first fields
        // are joined with "x" and the rest are appended with no separator, then the whole string
        // is hashed with MD5 through Md5Sum. Any change to the field order or separators changes
        // the digest.
        string pconnectiontxt = m_pTable.m_nScore + "x" + m_useitem1 + "x" + m_useitem2 + "x" + m_pTable.GetCounting(0) + "x" + m_pTable.raw_X + "" + m_useitem1 + "" + m_useitem2 + "" + m_useitem3 + "" + m_useitem4 + "" + m_useitem5 + "" + m_pTable.GetCounting(1) + "" + m_pTable.GetCounting(2) + "" + m_pTable.GetCounting(3) + "" + m_pTable.GetCounting(4) + "" + m_pTable.GetCounting(5);
        pconnectiontxt = SceneShopDiamond.Md5Sum(pconnectiontxt);
        // Arguments include the score, all usage counters, the play time in whole seconds, the
        // local star and clear values, all six hero counts, the phase flag (0 in phase 1,
        // otherwise 1), the digest, raw_X, a comma-joined device description and cheatnote.
        SConnect pConnection = new SConnect(new RQGameEnd(
            UserSaveGameData.Config.Token,
           m_pGame.gameID,
           (int)m_useitem1,
           (int)m_useitem2,
           (int)m_useitem3,
           (int)m_useitem4,
           (int)m_useitem5,
           (int)m_getcoin,
           m_pTable.m_nScore,
           (int)m_fTime,
           (int)m_getitem,
           star,
           isclear,
           m_pTable.GetCounting(0),
           m_pTable.GetCounting(1),
           m_pTable.GetCounting(2),
           m_pTable.GetCounting(3),
           m_pTable.GetCounting(4),
           m_pTable.GetCounting(5),
           SceneMenuMatch3.is_phase1 ? 0 : 1,
           pconnectiontxt,
           (int)m_pTable.raw_X,
           (string)(SystemInfo.deviceModel+","+SystemInfo.deviceName+","+SystemInfo.graphicsDeviceName),
           cheatnote
        ), (pResponse) =>
        {
            // On success the server's missions, game, star, clear flag, user and stage reward
            // replace the local values. Clearing WaitForEndScore lets the chest sequence start.
            clr_missions = pResponse.data.clr_missions;
            m_pGame = pResponse.data.game;
            star = m_pGame.star;
            isclear = m_pGame.isclear;
            User.Obj(pResponse.data.user);
            stage_reward = pResponse.data.stage_reward;
            // The saved token is replaced only when the response carries a non-empty one.
            if (pResponse.data.token != null && pResponse.data.token != string.Empty) UserSaveGameData.Config.Token = pResponse.data.token;
            m_pGame = pResponse.data.game;
            WaitForEndScore = false;
        }, true, (pResponse) =>
        {
            // On a server error the friendly message is shown in English, or in Thai when that is
            // the configured language, and closing it loads the title scene. WaitForEndScore stays
            // true, so the coroutine keeps waiting until the scene changes.
            string strErr = pResponse.friendly_msg_en;
            if (UserSaveGameData.Config.Language.CompareTo("Thai") == 0)
            {
                strErr = pResponse.friendly_msg_th;
            }
            ShowMessageBox.ShowMessage(strErr, (pMsg) =>
            {
                pMsg.Close();
                gameObject.GetComponent<SceneManage>().SetNextScene("SceneTitle");
            }, null,
                null,
                null,
                "Yes", "No", "OK");
        }, (strErrorMessage) =>
        {
            // A response that fails to parse shows a generic message and also returns to the title
            // scene.
            ShowMessageBox.ShowMessage("JSonParsingError", (pMsg) =>
            {
                pMsg.Close();
                gameObject.GetComponent<SceneManage>().SetNextScene("SceneTitle");
            }, null,
                null,
                null,
                "Yes", "No", "OK");
        });

        // Polls once per frame until the success callback clears the flag.
        while (WaitForEndScore) {
            yield return null;
        }

        // Showing Bonus chest here
        string chestx = "Chest x ";
        // chestx labels the remaining chest count, for example "Chest x 3".
        bool bFoundc = I2.Loc.LocalizationManager.TryGetTermTranslation("chestx", out chestx);
        if (!bFoundc)
        { chestx = "Chest x ";
        }
        if (m_pGame.bonus.Count > 0)
        {
            member_bonustext.GetComponent<Text>().text = chestx + m_pGame.bonus.Count;
        }
        // The label counts down as chests open; with 3 chests it shows 3, then 2, then 1.
        int nCountBonus = m_pGame.bonus.Count;
        int _nCountBonus = 0;
        while (_nCountBonus < (m_pGame.bonus.Count))
        {
            member_bonustext.GetComponent<Text>().text = chestx + (nCountBonus - _nCountBonus);
            // Each bonus entry is an item index that selects the reward shown inside the chest
            // and, from 5 up, a score bonus.
            int nIndexItemGet = m_pGame.bonus[_nCountBonus];
            Debug.Log("get bonus item: " + nIndexItemGet);

            var prefab = PrefabLoader.Load("ChestReward/ChestOpenning");
            GameObject go = (GameObject)Instantiate(prefab);

            // Child names use the 1-based index padded to two digits: index 4 gives "item_05" and
            // index 9 gives "item_10".
            string itemnum = (nIndexItemGet + 1) < 10 ? "item_0" + (nIndexItemGet + 1) : "item_" + (nIndexItemGet + 1);
            var goitem = Util.SearchChildren(go, itemnum);
            goitem.SetActive(true);

            Animator ani = go.GetComponent<Animator>();

            yield return new WaitForSeconds(1f);
            if (M3Table.sAutoPlay)
            {
                yield return new WaitForSeconds(2f);
            }
            else
            {
                // GetMouseButton is true while the button is held, so a press or touch that is
                // already held continues immediately.
                while (!Input.GetMouseButton(0))
                {
                    yield return new WaitForFixedUpdate();
                }
            }

            ani.Play("open");
            yield return new WaitForSeconds(0.3f);
            SoundManage.PlaySoundByName("SOUND/CHESTOPEN");
            yield return new WaitForSeconds(0.3f);
            SoundManage.PlaySoundByName("SOUND/CHEST");

            // Only indexes of 5 or more add score. The count-up then runs before the chest is
            // destroyed.
            if (nIndexItemGet >= 5)
            {
                yield return new WaitForSeconds(0.8f);
                TextMeshProUGUI scoreText = member_score.GetComponent<TextMeshProUGUI>();
                int scoreCount = tempScore;
                // Counts up in steps of the item index until passing the target, then snaps to the
                // exact total. For index 6 (+50) it shows +6 through +54, then settles on +50.
                while (scoreCount <= (tempScore + bonusAmt[nIndexItemGet]))
                {
                    yield return new WaitForSeconds(0.005f);
                    scoreCount += nIndexItemGet;
                    scoreText.text = "" + scoreCount;

                    yield return new WaitForFixedUpdate();
                }
                // The bonus is kept in tempScore so the next chest counts up from the new total.
                tempScore = tempScore + bonusAmt[nIndexItemGet];
                scoreText.text = "" + tempScore;
            }

            yield return new WaitForSeconds(1f);

            Destroy(go);
            _nCountBonus++;
        }

        // The final score including all chest bonuses goes to the stage-clear panel before that
        // panel is shown.
        member_score_text.GetComponent<Text>().text = "" + tempScore;
        // end showing chest


        member_stageclear.SetActive(true);

        // Child 4 of the clear panel holds the star icons; the first star-count icons are lit and
        // the rest are hidden.
        Transform starpanel = member_stageclear.transform.GetChild(4);
        for (int i = 0; i < starpanel.childCount; i++)
        {
            if (i < star)
            {
                starpanel.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                starpanel.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Child 5 shows a single reward icon for the stage reward, chosen as the largest amount
        // among coin, diamond, energy and items 1 to 5.
        if (stage_reward != null)
        {
            Debug.Log("GGXX");
            var cur = stage_reward;
            member_stageclear.transform.GetChild(5).gameObject.SetActive(true);
            Image image_reward = member_stageclear.transform.GetChild(5).GetChild(0).gameObject.GetComponent<Image>();
            int max = 0;
            // The comparisons are strict, so a tie keeps the earlier kind. For example, coin 100
            // and diamond 100 shows the coin. When every amount is zero, the image keeps its
            // existing sprite.
            if (cur.coin > 0)
            {
                image_reward.sprite = sp_coin;
                max = cur.coin;
            }
            if (cur.diamond > max)
            {
                image_reward.sprite = sp_diamond;
                max = cur.diamond;
            }
            if (cur.energy > max)
            {
                image_reward.sprite = sp_energy;
                max = cur.energy;
            }
            if (cur.item1 > max)
            {
                image_reward.sprite = sp_item1;
                max = cur.item1;
            }
            if (cur.item2 > max)
            {
                image_reward.sprite = sp_item2;
                max = cur.item2;
            }
            if (cur.item3 > max)
            {
                image_reward.sprite = sp_item3;
                max = cur.item3;
            }
            if (cur.item4 > max)
            {
                image_reward.sprite = sp_item4;
                max = cur.item4;
            }
            if (cur.item5 > max)
            {
                image_reward.sprite = sp_item5;
                max = cur.item5;
            }
            // The reward image is activated even if no amount beat zero.
            member_stageclear.transform.GetChild(5).GetChild(0).gameObject.SetActive(true);
        }

        // The term is looked up as "Tab to continue", and the text falls back to English when it
        // is missing.
        string tabtocon = "Tab to Continue";
        bool bFoundt = I2.Loc.LocalizationManager.TryGetTermTranslation("Tab to continue", out tabtocon);
        if (!bFoundt)
        { tabtocon = "Tab to Continue";
        }
        member_bonustext.GetComponent<Text>().text = tabtocon;
        member_bonusbar.SetActive(true);

        if (M3Table.sAutoPlay)
        {
            yield return new WaitForSeconds(2f);
        }
        else
        {
            // Waits for a held press before moving on, or for 2 s in auto play.
            while (!Input.GetMouseButton(0))
            {
                yield return new WaitForFixedUpdate();
            }
        }
        // A short pause separates this wait from the next one.
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.1f);
        // Cleared missions are shown only outside phase 1, each waiting for its own tap or for 2 s
        // in auto play.
        if (clr_missions != null && !SceneMenuMatch3.is_phase1)
        {
            for (int i = 0; i < clr_missions.Length; i++)
            {
                var toshow = clr_missions[i].mission_name_en;
                // The English name is used only when the current language is exactly "English";
                // every other language gets the Thai name.
                if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
                {
                    toshow = clr_missions[i].mission_name_en;
                }
                else
                { toshow = clr_missions[i].mission_name_th; }
                string strMSGKey;
                // The translated "mission_clear" heading and a newline are prefixed only when that
                // term exists.
                bool bFound = I2.Loc.LocalizationManager.TryGetTermTranslation("mission_clear", out strMSGKey);
                member_stageclear.transform.GetChild(6).GetChild(0).gameObject.GetComponent<Text>().text = (bFound ? (strMSGKey + "\n") : "") + toshow;
                member_stageclear.transform.GetChild(6).gameObject.SetActive(true);
                Debug.Log("cleared: " + toshow);

                if (M3Table.sAutoPlay)
                {
                    yield return new WaitForSeconds(2f);
                }
                else
                {
                    while (!Input.GetMouseButton(0))
                    {
                        yield return new WaitForFixedUpdate();
                    }
                }
                yield return new WaitForFixedUpdate();
                yield return new WaitForSeconds(0.1f);
                member_stageclear.transform.GetChild(6).gameObject.SetActive(false);
            }
        }

        // The ranking scene is told to show ads and not to return to the menu before the switch.
        SoundManage.PlaySoundByName("SOUND/TICK");
        SceneRankingM3.isgotomenu = false;
        SceneRankingM3.showads = true;
        gameObject.GetComponent<SceneManage>().SetNextScene("SceneRanking");
    }
    /// <summary>
    /// Replaces the local user with the server copy, then subtracts this stage's usage counters.
    /// For example, a server item1 of 5 with m_useitem1 at 1 leaves 4. Callers add the new
    /// extension cost to m_useitem1 and subtract it from item1 afterwards.
    /// </summary>
    void updateitems(User user_)
    {
        User.Obj(user_);
        User.Obj().item1 -= (int)m_useitem1;
        User.Obj().item2 -= (int)m_useitem2;
        User.Obj().item3 -= (int)m_useitem3;
        User.Obj().item4 -= (int)m_useitem4;
        User.Obj().item5 -= (int)m_useitem5;
    }
    /// <summary>
    /// Kept so that auto play can close the buy prompt after its delay.
    /// </summary>
    private ShowMessageBox buyItemMsg;
}
