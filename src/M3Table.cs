/*
 * Runs a match-three board. The constructor reads the grid size, layout characters, goals, timer
 * and volcano settings from a JSON level, and Reset builds the Unity objects and the per-cell
 * lists. Every per-cell store (mTables, m_ListBoardData, m_pListItem, m_pListObs) is a flat list
 * indexed x + y * width, so the layout must be known before Reset sizes the rest. Process runs
 * each frame and drives m_nState: pieces fall and spawn through FillTable and FillUpLine, and once
 * they settle, CalculationMatch3 scans a snapshot in m_LogicList for scoring, power-ups and
 * cascades. With no match, PrepareGuide looks for a swap that would match, and the board waits for
 * a drag or auto-play move, which UserMove applies, while comets held in m_commets freeze the rest
 * of Process until they finish.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class M3Table
{
    /// <summary>
    /// Static counter stamped on pieces each time the fill moves or creates them. In a group of
    /// four or more, the piece with the highest stamp is the one kept and powered up. All instances
    /// share it.
    /// </summary>
    public static int sCountPriority = 0;
    /// <summary>
    /// Copy of the frame time last passed to Process, readable without a table reference.
    /// </summary>
    public static float sfElapsedTime;
    /// <summary>
    /// World y of the board root, stored after Process positions the board each frame.
    /// </summary>
    public static float sfYBoard;
    /// <summary>
    /// When true, Process plays the last guide move itself whenever input is allowed and the score
    /// is below nTargetScoreAutoPlay.
    /// </summary>
    public static bool sAutoPlay = false;
    public bool m_beBonusAutoPlay = false;    
    public static int nTargetScoreAutoPlay = 9999;
    /// <summary>
    /// Suffix of the block prefab loaded by CreateBoardBG; the default 1 gives
    /// "GameTable/BLOCK/BLOCK_001".
    /// </summary>
    public int m_nTypeBGBlock = 1;
    /// <summary>
    /// Piece type that scores m_nExtraScore instead of m_nNormalScore in ClearOneItem, in
    /// ClearMostItem and for the piece kept as a power-up. ClearOneItem also clears this type when
    /// no colour is given.
    /// </summary>
    public int m_nTypeHeroes = 1;
    public int m_nNormalScore = 1;
    public int m_nExtraScore = 3;
    /// <summary>
    /// Vertical shift added to the board position in Process. The constructor sets 0, -0.5 or -1
    /// from the number of goals, and -1.2 on boss levels.
    /// </summary>
    public float offset_board_y = -1;
    /// <summary>
    /// Number of comets launched at once when ScenePlayMatch3.bossshoot is raised. It is read from
    /// "boss_comet" only when "boss_shoot_hp" is present.
    /// </summary>
    public int boss_commet = 0;
    public int boss_commet_hp = -1;
    /// <summary>
    /// When above zero, volcano comets aim at cells in order through commetno instead of at random
    /// cells.
    /// </summary>
    public int volcanol2r = 0;

    /// <summary>
    /// Length of play in seconds. The constructor replaces the default 180 only with a positive
    /// "timeout".
    /// </summary>
    public ObscuredFloat m_nMaxTimePlay = 180;
    /// <summary>
    /// Seconds of play used so far, clamped to m_nMaxTimePlay in Process.
    /// </summary>
    public ObscuredFloat m_fCountingPlay = 0;
    public int m_nState = -1;    // -1:Before, 0:Simulation State, 1:animation state, 2:Waiting for User Action ,3: after and before animation

    private int bgindex = -1;
    /// <summary>
    /// Multiplier for the target scale of background blocks and for the volcano size.
    /// </summary>
    public float m_fScaleAdjust = 1.26f;
	/// <summary>
	/// Number of piece types; it sizes mgoalD and the per-type counters.
	/// </summary>
	private int numtype = 6;
    /// <summary>
    /// Seconds since this table was created. READY plays while it is still 0, and GO plays once it
    /// passes 1.5 seconds.
    /// </summary>
    private float m_fTime = 0;
    /// <summary>
    /// Backing store for m_nScore, holding the score only in the transformed form its setter
    /// writes.
    /// </summary>
    public ObscuredInt raw_X;
    /// <summary>
    /// Score shown on screen, eased toward m_nScore in Process.
    /// </summary>
    public float m_fScoreDisplay = 0;
    /// <summary>
    /// Number of consecutive match rounds since the board last waited for input. Each round's
    /// points are multiplied by 1 + m_nCombo.
    /// </summary>
    public int m_nCombo = 0;

    /// <summary>
    /// Builds a table from a level. An ndino below zero takes the type count from goal.n_dino.
    /// Goals, w, h, boss, v_n_commets, v_shoot_interval, hp and table are read directly, while
    /// timeout, volcanol2r and boss_shoot_hp are read only when HasField reports them. Reset runs
    /// last because it needs width, height and mTables.
    /// </summary>
    public M3Table(JSONObject jsonconfig, int ndino)
    {
        numtype = ndino < 0 ? (int)jsonconfig.GetField("goal").GetField("n_dino").n : ndino;
        if (jsonconfig.HasField("timeout"))
        {
            int nTimeout = (int)jsonconfig.GetField("timeout").n;
            // A timeout of zero or less keeps the default 180 seconds.
            if (nTimeout > 0)
                m_nMaxTimePlay = nTimeout;
        }
        if (jsonconfig.HasField("volcanol2r"))
        {
            volcanol2r = (int)jsonconfig.GetField("volcanol2r").n;
        }
        if (jsonconfig.HasField("boss_shoot_hp"))
        {
            boss_commet_hp = (int)jsonconfig.GetField("boss_shoot_hp").n;
            boss_commet = (int)jsonconfig.GetField("boss_comet").n;
        }
        // The property setter loads "bg/BG_001" here because bgindex starts at -1, so the value
        // differs.
        BGIndex = 1;

        mgoalD = new int[numtype];
        int nGoalCount = 0;
        // Counts goals above zero to choose the board offset. For example, goals 0, 5, 3, 0, 0, 0
        // give nGoalCount 2 and an offset of -0.5.
        for (int i = 0; i < numtype; ++i)
        {
            mgoalD[i] = (int)jsonconfig.GetField("goal").GetField("dino" + (i + 1)).n;
            nGoalCount += (mgoalD[i] > 0) ? 1 : 0;
        }
        if (nGoalCount == 0)
            offset_board_y = 0;
        else if (nGoalCount < 3)
            offset_board_y = -0.5f;
        else
            offset_board_y = -1;

        width = (int)jsonconfig.GetField("w").n;
        height = (int)jsonconfig.GetField("h").n;
        mboss = (int)jsonconfig.GetField("boss").n;
        n_commet = (int)jsonconfig.GetField("v_n_commets").n;
        time_to_shoot = jsonconfig.GetField("v_shoot_interval").n;
        // A boss level overrides the goal-based offset.
        if (mboss > 0)
            offset_board_y = -1.2f;
        mbosshp = (int)jsonconfig.GetField("hp").n;

        // The layout is row-major, one character per cell, so each of the first height rows must
        // supply at least width characters.
        mTables = new char[width * height];
        List<JSONObject> listRows = jsonconfig.GetField("table").list;
        for (int y = 0; y < height; ++y)
        {
            string strRow = listRows[y].GetField("row").str;
            for (int x = 0; x < width; ++x)
            {
                int pos = y * width + x;
                mTables[pos] = strRow[x];
            }
        }
        // Reset reads the width, height and mTables set above and builds all per-cell lists from
        // them.
        Reset();
    }

    /// <summary>
    /// Table of the default 8 by 8 size with no layout. Because mTables stays null, getobjintable
    /// reports every cell as 'o', Reset marks every cell playable, and mgoalD is never created.
    /// </summary>
    public M3Table()
    {
        BGIndex = 1;
        Reset();
    }

    /// <summary>
    /// Score stored through raw_X. The setter writes 2 * (value + 108) and the getter reverses it,
    /// so a score of 10 is held as 236 and read back as 236 / 2 - 108 = 10.
    /// </summary>
    public int m_nScore
    {
        set {
            raw_X = 2 * (value + 108);
        }
        get {
            return raw_X / 2 - 108;
        }
    }

    /// <summary>
    /// True once the used time has reached the limit; Process clamps m_fCountingPlay so it never
    /// passes it.
    /// </summary>
    public bool IsEndUserCanPlay()
    {
        return m_fCountingPlay >= m_nMaxTimePlay;
    }
    
    /// <summary>
    /// Compares the number of obstacles on the board with num_caninstert. It returns true when
    /// fewer than three insertable cells are left; for example, 40 insertable cells with 38
    /// obstacles leave 2, so the result is true. It returns false when there is no layout.
    /// </summary>
    public bool isallorb()
    {
        if (mTables == null)
        {
            return false;
        }
        else
        {

            int count = 0;
            int count_filled = 0;
            for (int i = 0; i < this.Height; ++i)
            {
                for (int j = 0; j < this.Width; ++j)
                {
                    count += (GetItem(j,i) != null) ? 1:0;
                    count_filled += (GetObs(j, i) != null) ? 1 : 0;
                }
            }

            Debug.Log("avialble:" + (num_caninstert - count_filled));

            return (num_caninstert - count_filled) < 3;
        }

    }

    /// <summary>
    /// Applies the last swap found by PrepareGuide. It returns false when the guide list is empty
    /// or UserMove refuses the swap.
    /// </summary>
    public bool PlayByGuide()
    {
        if (m_Guide.Count <= 0) return false;
        M3Index index = m_Guide[m_Guide.Count - 1];
        return UserMove(index.nX, index.nY, index.nDir);
    }


    /// <summary>
    /// Remaining whole seconds, truncated and never negative. For example, a limit of 180 with 12.7
    /// used gives 167.
    /// </summary>
    public int GetTimeDisplay()
    {
        if (m_fCountingPlay < m_nMaxTimePlay)
            return (int)(m_nMaxTimePlay - m_fCountingPlay);
        else
            return 0;
    }

    /// <summary>
    /// Formats the remaining time as minutes and zero-padded seconds: 167 gives "2 : 47" and 65
    /// gives "1 : 05".
    /// </summary>
    public string GetTimeDisplayString()
    {
        int nSec = GetTimeDisplay();
        int nMin = nSec / 60;
        int nSecRemain = nSec % 60;

        return "" + nMin + " : " + (nSecRemain < 10 ? "0" : "") + "" + nSecRemain;

    }

    /// <summary>
    /// Turned on the first time a settled board has a valid move. Only then does the timer run and
    /// input become allowed.
    /// </summary>
    public bool m_bStartCountTimePlay = false;

    /// <summary>
    /// Root object of the board. Background blocks and the volcano are parented to it, and Reset
    /// destroys and recreates it.
    /// </summary>
    public GameObject m_pGO = null;
    private GameObject m_pBG = null;
    /// <summary>
    /// Per-type counters, rebuilt with zeros by OnCreateTable and by the NumType setter.
    /// </summary>
    public List<int> m_arListCountType = null;

    /// <summary>
    /// Comets in flight. Process advances them and drops those whose nCommet reaches 2.
    /// </summary>
    List<M3Obs> m_commets = null;
    private List<M3Obs> m_pListObs = null;

    public int BGIndex
    {
        // Assigning the current value does nothing. Any other value destroys the old background,
        // and only a value above zero loads "bg/BG_00" + value.
        set
        {
            if (bgindex == value) return;
            bgindex = value;
            if (m_pBG != null)
            {
                UnityEngine.Object.Destroy(m_pBG);
                m_pBG = null;
            }
            if (bgindex > 0)
            {
                Object pPrefabParticle = PrefabLoader.Load("bg/BG_00" + bgindex);
                m_pBG = (GameObject)GameObject.Instantiate(pPrefabParticle);
            }
        }
        get
        {
            return bgindex;
        }
    }
    public int NumType
    {
        // A new count discards existing tallies and starts every type at zero.
        set
        {
            if (numtype == value) return;
            numtype = value;
            m_arListCountType = new List<int>();
            for (int i = 0; i < numtype; ++i)
            {
                m_arListCountType.Add(0);
            }
        }
        get
        {
            return numtype;
        }
    }
    /// <summary>
    /// Number of layout cells that are neither 'x' nor 'v', recounted in GenerateObs. It is also
    /// the wrap-around range for ordered comet targets.
    /// </summary>
    public int num_caninstert = 0;
    /// <summary>
    /// Types outside 0 to numtype - 1 read as zero, and IncreaseTypeCounting ignores them in the
    /// same way.
    /// </summary>
    public int GetCounting(int nType)
    {
        if (nType < 0) return 0;
        if (nType >= numtype) return 0;
        return m_arListCountType[nType];
    }
    public void IncreaseTypeCounting(int nType, int nNumInc = 1)
    {
        if (nType < 0) return;
        if (nType >= numtype) return;
        m_arListCountType[nType] = m_arListCountType[nType] + nNumInc;
    }
    private List<M3Item> m_pListItem = null;

    /// <summary>
    /// Grid width in cells; every flat index is x + y * width.
    /// </summary>
    private int width = 8;
    public int Width
    {
        // A new size rebuilds the item, obstacle and comet lists through OnCreateTable, which also
        // places new obstacles.
        set
        {
            if (width == value) return;
            width = value;
            this.OnCreateTable();
        }
        get
        {
            return width;
        }
    }
    private int height = 8;
    public int Height
    {
        set
        {
            if (height == value) return;
            height = value;
            this.OnCreateTable();
        }
        get
        {
            return height;
        }
    }

    /// <summary>
    /// A value above zero marks a boss level, which moves the board down to -1.2.
    /// </summary>
    public int mboss = -1;
    public int mbosshp;
    /// <summary>
    /// Goal per piece type, read from goal.dino1 up to goal.dinoN.
    /// </summary>
    public int[] mgoalD;
    
    /// <summary>
    /// Layout characters per cell. 'x' and 'v' are never playable, and 'v' cells also place the
    /// volcano at their centre. 'e' and 'f' cells receive obstacles from GenerateObs, and random
    /// coins and rocks go only to 'o' cells.
    /// </summary>
    public char[] mTables = null;

    /// <summary>
    /// Clears all pieces, obstacles and comets by refilling the lists with one null per cell, then
    /// places obstacles and zeroes the type counters. The lists must be filled first because SetObs
    /// writes by index.
    /// </summary>
    protected void OnCreateTable()
    {
        // init table
        m_pListObs = new List<M3Obs>();
        m_pListItem = new List<M3Item>();
        m_commets = new List<M3Obs>();
        for (int i = 0; i < this.Height; ++i)
        {
            for (int j = 0; j < this.Width; ++j)
            {
                m_pListItem.Add(null);
                m_pListObs.Add(null);
            }
        }
        GenerateObs();
        m_arListCountType = new List<int>();
        for (int i = 0; i < numtype; ++i)
        {
            m_arListCountType.Add(0);
        }
    }

    /// <summary>
    /// Places num_remain obstacles: coins first, up to ScenePlayMatch3.m_nCoinInStage, then rocks.
    /// Layout 'e' cells are used first, in shuffled order, and any shortfall goes to random free
    /// 'o' cells. Finally, every 'e' or 'f' cell still empty gets a special obstacle.
    /// </summary>
    protected void GenerateObs()
    {
        // The integer overload of Random.Range excludes its upper bound, so this yields 4 or 5. A
        // stage with more coins raises it, for example to 7 for 7 coins.
        int num_remain = UnityEngine.Random.Range(4,6);
        if (num_remain < ScenePlayMatch3.m_nCoinInStage)
            num_remain = ScenePlayMatch3.m_nCoinInStage;

        int coin_remain = ScenePlayMatch3.m_nCoinInStage;

        List<Vector2> ecoin_posits = new List<Vector2>();

        if (mTables != null)
        {
            // Counted anew on each rebuild of the table.
            num_caninstert = 0;
            // Collects the 'e' cells and counts the insertable cells in the same pass.
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int pos = y * width + x;
                    if (mTables[pos] == 'e')
                    {
                        ecoin_posits.Add(new Vector2(x, y));
                    }

                    if (mTables[pos]!='x' && mTables[pos] != 'v')
                    {
                        ++num_caninstert;
                    }
            
                }
            }


            // Fisher-Yates shuffle: each position k swaps with a random position from k to the
            // end, so every order of the 'e' cells is equally likely.
            for (int k = 0; k < ecoin_posits.Count; ++k)
            {
                Vector2 temp = ecoin_posits[k];
                int randomIndex = UnityEngine.Random.Range(k, ecoin_posits.Count);
                ecoin_posits[k] = ecoin_posits[randomIndex];
                ecoin_posits[randomIndex] = temp;
            }
        }
        
         // For example, with 3 'e' cells, num_remain 5 and 2 coins, the first two shuffled cells
         // get coins and the third gets a rock; the next loop then places two more rocks.
         for (int i = 0; i < ecoin_posits.Count && i < num_remain; ++i)
         {
             Vector2 ro_p = ecoin_posits[i];
             int x = (int)ro_p.x;
             int y = (int)ro_p.y;

             if (coin_remain > 0)
             {
                 M3Obs c1 = new M3Obs(this, x, y, true);
                 SetObs(x, y, c1);
                 coin_remain--;
             }
             else
             {
                 M3Obs c2 = new M3Obs(this, x, y, false);
                 SetObs(x, y, c2);  //rock
             }
         }

        // Starts at the number of 'e' cells, so both loops together place num_remain obstacles. It
        // runs zero times when there are at least that many 'e' cells. Row 0 is never chosen
        // because the y range starts at 1.
        for (int i = ecoin_posits.Count; i < num_remain; ++i)
        {
            if (coin_remain > 0)
            {
                int x = UnityEngine.Random.Range(0,this.width - 1);
                int y = UnityEngine.Random.Range(1,this.height - 1);

                // Draws again until the cell has no obstacle and is 'o' in the layout. Without a
                // layout, every cell reads as 'o'.
                while (this.GetObs(x,y) != null || this.getobjintable(x,y) != 'o')
                {
                    x = UnityEngine.Random.Range(0, this.width - 1);
                    y = UnityEngine.Random.Range(1, this.height - 1);
                }
                Debug.Log("-->Gen Coin at " + x + ", " + y);

                M3Obs c = new M3Obs(this, x, y, true);
                SetObs(x, y, c);
                coin_remain--;
            }
            else
            {
                int x = UnityEngine.Random.Range(0, 7);
                int y = UnityEngine.Random.Range(1, 7);

                while (this.GetObs(x, y) != null || this.getobjintable(x, y) != 'o')
                {
                    x = UnityEngine.Random.Range(0, 7);
                    y = UnityEngine.Random.Range(1, 7);
                }

                Debug.Log("-->Gen Item at " + x + ", " + y);

                M3Obs c = new M3Obs(this, x, y, false);
                SetObs(x, y, c);
            }
        }

        // Every 'e' cell not used above gets an obstacle built with the fourth constructor
        // argument set to 1, and every empty 'f' cell gets one with the fifth argument set to 1.
        if (mTables != null)
        {
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int pos = y * width + x;
                    if (mTables[pos] == 'e' && GetObs(x, y) == null)
                    {
                        M3Obs c = new M3Obs(this, x, y, 1, 0, 0, 0, 0);
                        SetObs(x, y, c);
                    }
                    else if (mTables[pos] == 'f' && GetObs(x, y) == null)
                    {
                        M3Obs c = new M3Obs(this, x, y, 0,1, 0, 0, 0);
                        SetObs(x, y, c);
                    }
                }
            }
        }
   
    }

    /// <summary>
    /// Layout character at a cell. It returns 'o' for every cell when there is no layout and 'x'
    /// for any cell outside the grid, so callers treat the outside as blocked.
    /// </summary>
    public char getobjintable(int nX, int nY)
    {
        if (mTables == null) return 'o';

        if (nX < 0 || nX >= Width) return 'x';
        if (nY < 0 || nY >= Height) return 'x';

        return mTables[nX + nY * width];
    }

    /// <summary>
    /// Out-of-range cells read as empty, and SetObs, SetItem and SetBoard ignore them, so neighbour
    /// checks at the edges need no bounds tests.
    /// </summary>
    public M3Obs GetObs(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return null;
        if (nY < 0 || nY >= Height) return null;

        return m_pListObs[nX + nY * width];
    }
    public void SetObs(int nX, int nY, M3Obs pObs)
    {
        if (nX < 0 || nX >= Width) return;
        if (nY < 0 || nY >= Height) return;

        m_pListObs[nX + nY * width] = pObs;
    }

    public M3Item GetItem(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return null;
        if (nY < 0 || nY >= Height) return null;

        return m_pListItem[nX + nY * width];
    }
    public void SetItem(int nX, int nY, M3Item pItem)
    {
        if (nX < 0 || nX >= Width) return;
        if (nY < 0 || nY >= Height) return;

        m_pListItem[nX + nY * width] = pItem;
    }
    /// <summary>
    /// Factory for new pieces in a column. A subclass may return null, which FillUpLine treats as
    /// nothing spawned.
    /// </summary>
    protected virtual M3Item OnCreateItem(int nColumn)
    {
        return new M3Item(this, nColumn);
    }

    /// <summary>
    /// Board codes per cell: 0 for playable and 2 for 'x' and 'v' cells. GetBoard returns -1
    /// outside the grid.
    /// </summary>
    private List<int> m_ListBoardData;
    public int GetBoard(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return -1;
        if (nY < 0 || nY >= Height) return -1;

        return m_ListBoardData[nX + nY * width];
    }
    public void SetBoard(int nX, int nY, int nData)
    {
        if (nX < 0 || nX >= Width) return;
        if (nY < 0 || nY >= Height) return;

        m_ListBoardData[nX + nY * width] = nData;
    }

    /// <summary>
    /// Board scale, chosen in Reset from the screen aspect ratio.
    /// </summary>
    public float fScaleUp = 1.25f;

    /// <summary>
    /// Rebuilds the board from the layout in this order: zero the score, pick the scale, replace
    /// the root object, build board codes, background blocks, and piece and obstacle lists, then
    /// the volcano. The board codes must exist before CreateBoardBG and OnCreateTable read them
    /// through GetBoard.
    /// </summary>
    private void Reset()
    {
        m_nScore = 0;
        // For example, 1080 by 1920 gives 0.5625, below 0.735, so the scale is 1.325; 1536 by 2048
        // gives 0.75 and a scale of 1.7375.
        if ((float)Screen.width / Screen.height < 0.735f)
            fScaleUp = 1.325f;
        else    fScaleUp = 1.7375f;
        // A reset replaces the board, with its blocks, pieces, stones and volcano.
        if (m_pGO != null)
            UnityEngine.Object.Destroy(m_pGO);
        m_pGO = new GameObject("Board");

        m_pGO.transform.localScale = new Vector3(fScaleUp, fScaleUp);
        // Create block
        m_ListBoardData = new List<int>();

        // The sums of 'v' coordinates and their count give the volcano centre. Cells (3,0) and
        // (4,0) give centre (3.5, 0) and n_volcanos 2.
        float n_bx = 0;
        float n_by = 0;
        int c_v = 0;

        for (int y=0;y<height;++y)
        {
            for (int x=0;x<width;++x)
            {
                if (mTables != null && mTables[y*width+x] == 'v')
                {
                    m_ListBoardData.Add(2);
                    n_bx += x;
                    n_by += y;
                    c_v++;
                }
                else
                    if (mTables != null && mTables[y * width + x] == 'x')
                {
                    m_ListBoardData.Add(2);
                }
                else
                {
                  m_ListBoardData.Add(0);
                }
            }
        }
        mVolcanocenter = new Vector2(n_bx / c_v,n_by / c_v);
        n_volcanos = c_v;
        CreateBoardBG();
        OnCreateTable();

        // The volcano is stretched horizontally by its cell count and moved to the middle of the
        // covered cells, with y negated because rows grow downward in board space. Centre (3.5, 0)
        // lands at (4, -0.5).
        if (n_volcanos > 0)
        {
            UnityEngine.Object prefab_volcano2 = PrefabLoader.Load("GameTable/OBS/VOLCANO");
            GameObject c_volcano2 = (GameObject)GameObject.Instantiate(prefab_volcano2);

            this.m_a_volcano = c_volcano2;
            c_volcano2.transform.parent = this.m_pGO.transform;
            c_volcano2.transform.localScale = new Vector3(0.5F * m_fScaleAdjust * n_volcanos, 0.5F * m_fScaleAdjust, 0);
            c_volcano2.transform.localPosition = new Vector2(this.mVolcanocenter.x + 0.5F, -this.mVolcanocenter.y - 0.5F);
        }
    }

    /// <summary>
    /// Overridable entry point that rebuilds the board through Reset.
    /// </summary>
    public virtual void ResetAll()
    {
        Reset();
    }
    
	/// <summary>
	/// New pieces spawned per column in the current frame. Process zeroes it each frame, and
	/// FillTable carries it across passes so that spawns stack above the board.
	/// </summary>
	private List<int> m_arListAddItem = new List<int>();
    public Vector2 mVolcanocenter;
    public GameObject m_a_volcano;
    public int n_volcanos = 0;

	/// <summary>
	/// One background block per cell, or null where the board code is above zero, so the list index
	/// equals the cell index.
	/// </summary>
	private List<GameObject> m_BGBlockList;
	/// <summary>
	/// Blocks start at zero scale and grow through M3FadeBGBlockIn. A wait of (x + y) / 20 seconds
	/// sends a diagonal wave across the board, so cell (3,5) starts after 0.4 seconds.
	/// </summary>
	private void CreateBoardBG()
	{
		m_BGBlockList = new List<GameObject>();

		Object prefab = PrefabLoader.Load ("GameTable/BLOCK/BLOCK_00" + this.m_nTypeBGBlock);
		
		for (int y =0;y<height;++y)
		{
			for (int x=0;x<width;++x)
			{
				if ( GetBoard(x,y) > 0 )
				{
					m_BGBlockList.Add( null );
					continue;
				}	

				GameObject goBlock = (GameObject)GameObject.Instantiate (prefab);
				m_BGBlockList.Add( goBlock );
				goBlock.transform.parent = this.m_pGO.transform;
				goBlock.transform.localScale = new Vector3(0,0,0);
				// Cell centres sit at x + 0.5 and -(y + 0.5), with blocks at z 0.5.
				goBlock.transform.localPosition = new Vector3(x + 0.5f,-(y + 0.5f), 0.5f );
				
				goBlock.AddComponent<M3FadeBGBlockIn>();
				goBlock.GetComponent<M3FadeBGBlockIn>().fFadeTime = 0.3F;
				goBlock.GetComponent<M3FadeBGBlockIn>().fWaitTime = (x + y)/20.0F;
				goBlock.GetComponent<M3FadeBGBlockIn>().fScaleTarget = m_fScaleAdjust * 0.9F;
			}
		}
	}

    /// <summary>
    /// Removes the piece from the grid before ClearItem runs and returns ClearItem's value, which
    /// callers add as points. Out-of-range or empty cells return 0.
    /// </summary>
    public int DestroyItem(int nX,int nY,string strNDestroy = "N",bool beDestroyObs = true)
    {
        if (nX < 0 || nX >= Width) return 0;
        if (nY < 0 || nY >= Height) return 0;
        
        M3Item rItem = GetItem(nX, nY);
        if (rItem == null) return 0;

        SetItem(nX, nY, null);

        return rItem.ClearItem(strNDestroy, beDestroyObs);
    }

    /// <summary>
    /// Column spawn hook. It is always true here, so every column may spawn.
    /// </summary>
    protected bool IsColCanGen(int nCol)
    {
        return true;
    }

    /// <summary>
    /// A piece may rest only on an in-grid cell with no obstacle and board code 0.
    /// </summary>
    protected bool IsCanStay(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return false;
        if (nY < 0 || nY >= Height) return false;

        if (GetObs(nX, nY) != null) return false;

        int nBoard = GetBoard(nX, nY);
        return (nBoard == 0);
    }
    
    /// <summary>
    /// True when the cell above can hand a piece down: it has no obstacle and a board code below 2.
    /// For row 0 the cell above is outside, where GetBoard gives -1 and GetObs gives null, so the
    /// top row is always open.
    /// </summary>
    protected bool IsBlockFromUp(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return false;
        if (nY < 0 || nY >= Height) return false;

        int nBoard = GetBoard(nX, nY-1);
        if (GetObs(nX,nY-1) != null) return false;
        if ( nBoard >= 2 ) return false;

        return true;
    }

    /// <summary>
    /// Same test for the upper-left neighbour. Off the left edge GetBoard gives -1, which passes,
    /// but FillUpLine then finds no piece there.
    /// </summary>
    protected bool IsBlockFromUpleft(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return false;
        if (nY < 0 || nY >= Height) return false;

        int nBoard = GetBoard(nX - 1, nY - 1);
        if (GetObs(nX - 1, nY - 1) != null) return false;
        if (nBoard == 2) return false;

        return true;
    }

    /// <summary>
    /// Same test for the upper-right neighbour, with the obstacle checked before the board code.
    /// </summary>
    protected bool IsBlockFromUpRight(int nX, int nY)
    {
        if (nX < 0 || nX >= Width) return false;
        if (nY < 0 || nY >= Height) return false;

        if (GetObs(nX + 1, nY - 1) != null) return false;

        int nBoard = GetBoard(nX + 1, nY - 1);
        if (nBoard >= 2) return false;

        return true;
    }

    /// <summary>
    /// Repeats FillUpLine for each column until it moves nothing, then saves the column's spawn
    /// count. Later passes and later FillTable calls in the same frame therefore keep stacking new
    /// pieces higher.
    /// </summary>
    protected bool FillTable()
    {
        // fill all
        bool _beFill = false;
        for (int n = 0; n < width; ++n)
        {
            int nCounting = m_arListAddItem[n];

            while ( FillUpLine(n, ref nCounting) ) { _beFill = true; }
            
            m_arListAddItem[n] = nCounting;
        }

        return _beFill;
    }

    /// <summary>
    /// Destroys every piece without touching obstacles. The points DestroyItem returns are not
    /// added to the score.
    /// </summary>
    public void ClearAllItem()
    {
        SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ALL");
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                DestroyItem(x, y, "N", false);
            }
        }
    }

    /// <summary>
    /// Destroys all pieces of one type, defaulting to m_nTypeHeroes, and shows a score popup at
    /// their average position. Every cleared piece scores the same, so 6 hero pieces with
    /// m_nExtraScore 3 give 18. Returns the number cleared.
    /// </summary>
    public int ClearOneItem(int nColor = -1)
    {
        SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ONE");

        if ( nColor == -1 ) nColor = m_nTypeHeroes;

        Vector3 average;
        average = new Vector3();
        int score = 0;
        int multiplier = 1;
        int nCleared = 0;

        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                if (GetItem(x, y) == null)
                    continue;
                if (GetItem(x, y).Type != nColor)
                {
                    continue;
                }
                if (GetItem(x, y) != null)
                    average += GetItem(x, y).m_pGO.transform.position;
                if (GetItem(x, y) != null)
                {
                    score += ((m_nTypeHeroes != GetItem(x, y).Type) ? m_nNormalScore : m_nExtraScore) * multiplier;
                    nCleared++;
                    DestroyItem(x, y);
                }
            }
        }
        if (score > 0)
        {
            m_nScore += score;
            average /= nCleared;

            Object pPrefabFX = PrefabLoader.Load("ui/text/score");
            GameObject particle = (GameObject)GameObject.Instantiate(pPrefabFX);
            particle.GetComponentInChildren<TMPro.TextMeshPro>().text = "+" + score;
            particle.transform.position = average;
        }

        return nCleared;
    }

    /// <summary>
    /// Hits at most two obstacles, scanning columns from the left. Obstacles whose nCommet is not 0
    /// are skipped.
    /// </summary>
    public void ClearRocks()
    {
        int n_clears = 0;

        for (int x = 0; x < Width;++x)
        {
            for (int y=0;y<Height;++y)
            {
                M3Obs o = GetObs(x,y);
                if (o != null && n_clears < 2 
                    && (o.nCommet == 0))
                {
                    n_clears++;
                    o.Attack(true);
                }
            }
        }
    }

    /// <summary>
    /// Finds the type with the most tagged objects among the six Dino tags and clears it the way
    /// ClearOneItem does. Only a strictly larger count replaces the choice, so ties go to the lower
    /// type and all-zero counts choose type 0.
    /// </summary>
    public void ClearMostItem()
    {
        SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ONE");

        int type_remove = 0;
        int type_remove_max = 0;

        int[] count_dino = new int[6];
        count_dino[0] = GameObject.FindGameObjectsWithTag("Dino0").Length;
        count_dino[1] = GameObject.FindGameObjectsWithTag("Dino1").Length;
        count_dino[2] = GameObject.FindGameObjectsWithTag("Dino2").Length;
        count_dino[3] = GameObject.FindGameObjectsWithTag("Dino3").Length;
        count_dino[4] = GameObject.FindGameObjectsWithTag("Dino4").Length;
        count_dino[5] = GameObject.FindGameObjectsWithTag("Dino5").Length;


        for (int i=0;i < count_dino.Length;++i)
        {
            int temp = count_dino[i];
            if (temp > type_remove_max) {
                type_remove_max = temp;
                type_remove = i;
            }
        }

        Vector3 average;
        average = new Vector3();
        int score = 0;
        int multiplier = 1;
        int nCleared = 0;

        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                if (GetItem(x, y) == null)
                    continue;
                if (GetItem(x, y).Type != type_remove)
                {
                    continue;
                }
                if (GetItem(x, y) != null)
                    average += GetItem(x, y).m_pGO.transform.position;
                if (GetItem(x, y) != null)
                {
                                       
                    score += ((m_nTypeHeroes != GetItem(x, y).Type) ? m_nNormalScore : m_nExtraScore) * multiplier;
                    nCleared++;
                    DestroyItem(x, y);
                }
            }
        }
        if (score > 0)
        {
            m_nScore += score;
            average /= nCleared;

            Object pPrefabFX = PrefabLoader.Load("ui/text/score");
            GameObject particle = (GameObject)GameObject.Instantiate(pPrefabFX);
            particle.GetComponentInChildren<TMPro.TextMeshPro>().text = "+" + score;
            particle.transform.position = average;
        }

    }

    /// <summary>
    /// Walks up from the cell. It returns false if an obstacle or blocked code interrupts the path.
    /// It returns true if a piece is found above along open cells, or if the path reaches the top
    /// of a column that may spawn. FillUpLine uses it to skip diagonal pulls for cells that will be
    /// fed from straight above.
    /// </summary>
    protected bool PassThrough(int nX, int nY)
    {

        for (; nY >= 0; --nY)
        {
            if (!this.IsBlockFromUp(nX, nY))
            {
                return false;
            }
            if (GetItem(nX, nY - 1) != null)
                return true;
        }
        if (!IsColCanGen(nX))
        {
            return false;
        }

        return true;
    }
   

    // fill up 01
    protected bool FillUpLine(int nCol, ref int nCounting)
    {
        // Fills one column from the bottom up. An empty cell where a piece may stay first takes
        // the nearest piece straight above across open cells. Failing that, and when it is not fed
        // vertically, it takes one from the upper-left, then the upper-right. Failing that, row 0
        // spawns a new piece. Returns true if anything moved or spawned, so FillTable calls it
        // again.
        bool _beFill = false;
        for (int y = (Height - 1); y >= 0; --y)
        {
            if (!IsCanStay(nCol, y))
                continue;
            if (GetItem(nCol, y) == null)
            {
                bool bXUpPass = false;
                if (IsBlockFromUp(nCol, y))
                {
                    // Stops at the first piece, which drops into the empty cell, or at the first
                    // cell that cannot pass a piece down.
                    for (int yy = (y - 1); yy >= 0; --yy)
                    {
                        if (GetItem(nCol, yy) != null)
                        {
                            // The new stamp marks this as the most recently moved piece.
                            GetItem(nCol, yy).m_nPriority = sCountPriority++;
                            SetItem(nCol, y, GetItem(nCol, yy));
                            SetItem(nCol, yy, null);
                            bXUpPass = true;
                            break;
                        }
                        else if (!IsBlockFromUp(nCol, yy))
                            break;
                    }

                }
                bool bPassThrough = PassThrough(nCol, y);
                if (!bPassThrough && !bXUpPass && IsBlockFromUpleft(nCol, y) && GetItem(nCol - 1, y - 1) != null)
                {
                    GetItem(nCol - 1, y - 1).m_nPriority = sCountPriority++;
                    SetItem(nCol, y, GetItem(nCol - 1, y - 1));
                    SetItem(nCol - 1, y - 1, null);
                    bXUpPass = true;
                }
                if (!bPassThrough && !bXUpPass && IsBlockFromUpRight(nCol, y) && GetItem(nCol + 1, y - 1) != null)
                {
                    GetItem(nCol + 1, y - 1).m_nPriority = sCountPriority++;
                    SetItem(nCol, y, GetItem(nCol + 1, y - 1));
                    SetItem(nCol + 1, y - 1, null);
                    bXUpPass = true;
                }
                if (!bXUpPass)
                {
                    // Only the top row spawns. The nth spawn in a column this frame starts at
                    // m_fPosY -n, above the board.
                    if (y == 0)
                    {
                        if (IsColCanGen(nCol))
                        {
                            M3Item pItem = OnCreateItem(nCol);
                            if (pItem != null)
                            {
                                pItem.m_nPriority = sCountPriority++;
                                nCounting++;
                                pItem.m_fPosX = nCol;
                                pItem.m_fPosY = -nCounting;
                                SetItem(nCol, y, pItem);
                                bXUpPass = true;
                            }
                        }
                    }
                }
                if (bXUpPass)
                {
                    // SetUpDes starts the move to the new cell.
                    GetItem(nCol, y).SetUpDes(nCol, y, true);
                    _beFill = true;
                }

                // Counts the left, centre and right cells above that are blocked, outside the grid
                // or hold an obstacle. When all three are, nothing can ever fall in, so a piece is
                // spawned in place, for example under a row of 'x' cells.
                int c_3_up = 0;
                for (int offs = -1; offs <= 1; ++offs)
                {
                    if (GetBoard(nCol + offs, y - 1) >= 2 || GetBoard(nCol + offs, y - 1) == -1
                        || GetObs(nCol + offs, y - 1) != null)
                    {c_3_up++;}
                }

                if (c_3_up == 3 && y > 0)
                {
                    M3Item pItem = OnCreateItem(nCol);
                    if (pItem != null)
                    {
                        pItem.m_nPriority = sCountPriority++;
                        nCounting++;
                        pItem.m_fPosX = nCol;
                        pItem.m_fPosY = -nCounting;

                        Debug.Log("Gen Y " + nCounting);

                        SetItem(nCol, y, pItem);
                        pItem.SetUpDes(nCol, y, true);
                    }
                }
            }
        }
        return _beFill;
    }

    /// <summary>
    /// Last swap, which Process replays to swap back when it made no match.
    /// </summary>
    private int nLastMoveX = 0;
    private int nLastMoveY = 0;
    private int nLastDir = 0;

    public bool IsWaitforUserMove()
    {
        return (m_nState == 2);
    }
    /// <summary>
    /// False while any piece on a cell where pieces may stay has GetState below 2. Process uses it
    /// to detect when the board has settled.
    /// </summary>
    public bool IsReadyNow()
    {
        for (int x = 0; x < Width; ++x)
        {
            for (int y = 0; y < Height; ++y)
            {
                if (!IsCanStay(x, y)) continue;
                M3Item pItem =GetItem(x, y);
                if (pItem != null && pItem.GetState() < 2) return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Row-major snapshot of the pieces, taken when the board settles. Match checks and trial swaps
    /// run on it, not on the grid.
    /// </summary>
    public List<M3ItemBase> m_LogicList = null;
    public bool m_bDraging = false;
    public bool m_UserMovePress = false;
    private float fCountTimeShowHint = 0;
    /// <summary>
    /// Seconds of waiting before a hint is shown.
    /// </summary>
    public float fTimeWaitForShowHint = 7;
    /// <summary>
    /// Cursor over cells for ordered comet targets.
    /// </summary>
    int commetno = 0;

    /// <summary>
    /// Seconds since the last volley, counted only after GO.
    /// </summary>
    float volcanotime = 0;
    public float time_to_shoot;
    public int n_commet;

    /// <summary>
    /// Drag positions in cell units with y negated so that rows increase downward; cell (x, y)
    /// spans x to x + 1 and y to y + 1.
    /// </summary>
    public Vector3 m_vStartPos = new Vector3();
    public Vector3 m_vLastPos = new Vector3();

    /// <summary>
    /// Per-frame update, in this order: ease the shown score, advance comets and return early while
    /// any fly, run the timer and tick sounds, handle dragging, position the board, play the start
    /// sequence, fill and animate pieces, run the state machine, then launch volcano comets. Input
    /// is allowed only while the timer runs with time left.
    /// </summary>
    public void Process(float fElapsedTime)
    {
        sfElapsedTime = fElapsedTime;
        
        // slow score display
        if (Mathf.Abs(m_nScore - m_fScoreDisplay) < 1.0f)
        {
            m_fScoreDisplay = m_nScore;
        }
        else {
            // Each frame closes 3 * dt of the remaining gap: score 100, shown 40 and dt 0.02 give
            // 43.6. Within 1 of the score, it snaps.
            m_fScoreDisplay += (m_nScore - m_fScoreDisplay) * fElapsedTime * 3.0f;
        }

        bool bInputAllowed = false;
        // Removing at i and stepping i back keeps the next comet from being skipped.
        for (int i = 0;i< m_commets.Count;++i)
        {
            m_commets[i].Process(fElapsedTime);
            if (m_commets[i].nCommet == 2)
            {
                m_commets.RemoveAt(i);
                i--;
            }
        }
        
        // While comets fly, the timer, input, filling and state machine all pause.
        if (m_commets.Count > 0)
        {
            return;
        }

        // count down used time for sublevel
        if (m_bStartCountTimePlay)
        {
            m_fCountingPlay += fElapsedTime;

            float f_tdown = m_nMaxTimePlay - m_fCountingPlay;
            // Plays a tick when the remaining time crosses a whole second from 10 down to 1 during
            // this frame. For example, going from 9.03 to 8.98 crosses 9 once.
            if (f_tdown < 11)
            {
                if (f_tdown < 10 && f_tdown + fElapsedTime >= 10)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 9 && f_tdown + fElapsedTime >= 9)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 8 && f_tdown + fElapsedTime >=8 )
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 7 && f_tdown + fElapsedTime >= 7)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 6 && f_tdown + fElapsedTime >= 6)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 5 && f_tdown + fElapsedTime >= 5)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 4 && f_tdown + fElapsedTime >= 4)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 3 && f_tdown + fElapsedTime >= 3)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 2 && f_tdown + fElapsedTime >= 2)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                if (f_tdown < 1 && f_tdown + fElapsedTime >= 1)
                    SoundManage.PlaySoundByName("SOUND/COUNTTICK");
                    
            }


            if (m_fCountingPlay > m_nMaxTimePlay)
                m_fCountingPlay = m_nMaxTimePlay;

            // This is the only place input is allowed, so it stays off until the timer starts.
            bInputAllowed = (m_fCountingPlay < m_nMaxTimePlay && m_commets.Count == 0);
        }

        if (m_nState != 2)
        {
            m_bDraging = false;
        }
        // draging

        if (!m_bDraging && m_nState >= 0 && m_nState <= 2 && bInputAllowed)   // check start drag
        {
            // A drag may begin in states 0 to 2 on a cell holding a piece, but it completes only
            // in state 2.
            if (Input.GetMouseButton(0))
            {
                // The point 1000 units along the ray is converted into board space.
                Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                m_vStartPos = m_pGO.transform.InverseTransformPoint(ray.GetPoint(1000));
                m_vStartPos.y = -m_vStartPos.y;

                if (m_vStartPos.x >= 0 && m_vStartPos.x < width 
                    && m_vStartPos.y >= 0 && m_vStartPos.y < height
                    && GetItem ((int)m_vStartPos.x, (int)m_vStartPos.y) != null )
                {
                    m_bDraging = true;
                }
            }
        }
        else  {   // if user draged an item
            if (m_bDraging && m_nState == 2 && bInputAllowed)
            {
                if (Input.GetMouseButton(0) && bInputAllowed)
                {
                    Ray mray = Camera.main.ScreenPointToRay (Input.mousePosition); 
                    m_vLastPos = m_pGO.transform.InverseTransformPoint(mray.GetPoint(1000));
                    m_vLastPos.y = -m_vLastPos.y;
                    Vector3 vDis = m_vLastPos -  m_vStartPos;

                    // Moving more than 3 cells cancels the drag, and moving 0.25 to 3 cells swaps
                    // along the dominant axis. Direction 0 is y - 1, 1 is y + 1, 2 is x - 1 and 3
                    // is x + 1; for example, (0.1, -0.4) gives 0.
                    if (vDis.magnitude > 3)
                    {
                        m_bDraging = false;
                    }
                    else if (vDis.magnitude > 0.25f)
                    {
                        // dir is xy
                        int nDir = 0;

                        if (Mathf.Abs(vDis.x) < Mathf.Abs(vDis.y))
                            nDir = vDis.y < 0 ? 0 : 1;
                        else nDir = vDis.x < 0 ? 2 : 3;

                        M3Index guide = m_Guide[m_Guide.Count - 1];

                        UserMove((int)m_vStartPos.x, (int)m_vStartPos.y, nDir);
                        SoundManage.PlaySoundByName("SOUND/SWAP");

                        m_bDraging = false;
                    }
                }
                else
                {
                    m_bDraging = false;
                }
            }
        }

        // Centres the board horizontally and puts its top at half its height plus offset_board_y.
        // Width 8 at scale 1.325 puts the left edge at -5.3.
        m_pGO.transform.position = new Vector2(-width / 2.0F * fScaleUp,height / 2.0F * fScaleUp + offset_board_y);
        sfYBoard = m_pGO.transform.position.y;
        if (m_nState == -1 && m_fTime == 0)
            SoundManage.PlaySoundByName("SOUND/READY");
        m_fTime += fElapsedTime;

        // The state stays -1 until 1.5 seconds pass, so nothing fills before then.
        if (m_nState == -1 && m_fTime > 1.5F)
        {
            SoundManage.PlaySoundByName("SOUND/GO");
            m_nState = 0;
        }

        // Spawn counters are zeroed each frame; on the first frames the list grows to one entry
        // per column.
        for (int nCol = 0; nCol < width; ++nCol)
        {
            if (m_arListAddItem.Count < width)
            {
                m_arListAddItem.Add( 0 );
            }
            else
            {
                m_arListAddItem[nCol] = 0;
            }
        }

        // Taken before filling and animating, so state 0 can see the board go from moving to
        // settled within this frame.
        bool bLastReady = IsReadyNow();
        if (m_nState != -1)
        {
            // Any fill forces state 0 again, even from waiting, so a new settle check follows.
            while (FillTable())
            {
                m_nState = 0;
            }

            for (int x = 0; x < Width; ++x)
            {
                for (int y = 0; y < Height; ++y)
                {
                    M3Item tempitem = GetItem(x, y);
                    if (tempitem != null)
                        tempitem.Process(fElapsedTime);

                    M3Obs tempobs = GetObs(x, y);
                    if (tempobs != null)
                        tempobs.Process(fElapsedTime);
                }
            }
        }


        if (m_nState == 0)  // matching, DESTROY
        {
            // check change state
            if (!bLastReady && IsReadyNow())
            {
                // Reached only on the frame the last moving piece settles.
                sCountPriority++;
                m_nState = 1;               // 02

                // move to logic list
                for (int x = 0; x < Width; ++x)
                {
                    for(int y = 0;y< Height; ++y)
                    {
                        M3Item pItem = GetItem(x, y);
                        if (pItem != null) pItem.m_fV = 0;
                    }    
                }
                    
                // Snapshots the settled grid for CalculationMatch3 and for the later trial swaps.
                CopyToLogicList();

                // calcute group about match3
                int[] arGroupAll = null;
                Dictionary<int, int> mapGroupNum = null;
                Vector3 average;
                average = new Vector3();
                int score = 0;
                int be_averaged = 0;

                if (CalculationMatch3(m_LogicList, out arGroupAll, out mapGroupNum, true))
                {
                        sCountPriority += 1;                        
                        int multiplier = 1;
                        score = 0;
                        // The first round uses multiplier 1, the next 2, and so on.
                        if (m_nCombo >= 1) multiplier += m_nCombo;
                        foreach (int key in mapGroupNum.Keys)
                        {
                            int num = mapGroupNum[key];
                            int nXsp = -1;
                            int nYsp = -1;
                            int nPrio = -1;
                            score = 0;
                            // A group of four or more keeps its non-power piece with the highest
                            // priority stamp and powers it up instead of destroying it.
                            if (num >= 4)
                            {
                                for (int x = 0; x < width; ++x)
                                {
                                    for (int y = 0; y < height; ++y)
                                    {
                                        if (key == arGroupAll[(x + y * width)] && GetItem(x, y) != null && !GetItem(x, y).IsPower())
                                        {
                                            if (GetItem(x, y).m_nPriority > nPrio)
                                            {
                                                nPrio = GetItem(x, y).m_nPriority;
                                                nXsp = x;
                                                nYsp = y;
                                            }
                                        }
                                    }
                                }
                            }

                            Vector3 v_insta;
                            v_insta = new Vector3();
                            int be_avenum = 0;
                            bool be_soundplayed = false;

                            for (int x = 0; x < width; ++x)
                            {
                                for (int y = 0; y < height; ++y)
                                {
                                    if (key == arGroupAll[x + y * width])
                                    {
                                        if (GetItem(x, y) != null)
                                        {
                                            
                                            v_insta += GetItem(x, y).m_pGO.transform.position;
                                            be_avenum++;
                                        }

                                        // The kept piece scores and becomes power level 1 for four
                                        // pieces or 2 for five or more. Every other cell of the
                                        // group is destroyed for its ClearItem points times the
                                        // multiplier.
                                        if (nXsp != -1 && x == nXsp && y == nYsp && GetItem(x, y) != null)
                                        {
                                            score += ((m_nTypeHeroes != GetItem(x, y).Type) ? m_nNormalScore : m_nExtraScore) * multiplier;                                            
                                            GetItem(x, y).PowerUp((num > 4) ? 2 : 1);
                                            if (!be_soundplayed)
                                            {
                                                be_soundplayed = true;
                                                SoundManage.PlaySoundByName("SOUND/GET_POWER");
                                            }
                                        }
                                        else
                                        {
                                            score += DestroyItem(x, y) * multiplier;
                                        }
                                    }
                                }
                            }
                            if (score > 0)
                            {
                                m_nScore += score;
                                // The popup goes at the group's average piece position. Group
                                // averages are also summed for the combo popup.
                                v_insta /= be_avenum;
                                average += v_insta;
                                be_averaged++;

                                Object pPrefabFX = PrefabLoader.Load("ui/text/score");
                                GameObject particle = (GameObject)GameObject.Instantiate(pPrefabFX);
                                particle.GetComponentInChildren<TMPro.TextMeshPro>().text = "+" + score;
                                particle.transform.position = v_insta;
                                particle.transform.parent = M3Item.Eff_NGet;

                                // Groups of fewer than five pieces play the normal match sound.
                                if (be_avenum < 5)
                                {
                                    SoundManage.PlaySoundByName("SOUND/GET_CHAR3");
                                }
                                else {
                                    SoundManage.PlaySoundByName("SOUND/GET_POWER");
                                }
                            }
                        }
                        // From the second round on, a combo popup appears at the mean of the group
                        // popup positions.
                        if (m_nCombo >= 1 && be_averaged > 0)
                        {
                            SoundManage.PlaySoundByName("SOUND/COMBO");
                            average /= be_averaged;
                            Object pPrefabFX = PrefabLoader.Load("ui/text/combo");
                            GameObject particle = (GameObject)GameObject.Instantiate(pPrefabFX);
                            particle.GetComponentInChildren<TMPro.TextMeshPro>().text = "" + m_nCombo + " Combo" + (m_nCombo >= 2 ? "s" : "");
                            particle.transform.position = average;
                            particle.transform.parent = M3Item.Eff_NGet;
                        }
                        // Stays in state 0 so the gaps are filled and the next settle checks for
                        // cascades with a larger combo.
                        m_nState = 0;
                        m_UserMovePress = false;
                        fCountTimeShowHint = 0;
                        m_nCombo++;
                }
                else if (m_UserMovePress)
                {
                    // When a swap made no match, the same swap is made again, which puts both
                    // pieces back.
                    m_nState = 0;
                    UserMove(nLastMoveX, nLastMoveY, nLastDir);
                    SoundManage.PlaySoundByName("SOUND/SWAP");
                    m_UserMovePress = false;
                    sCountPriority += 1;
                }
                else
                {
                    sCountPriority += 1;
                    m_nState = 2;

                    // When no move is possible, every piece is destroyed without adding points and
                    // the board refills.
                    if (!PrepareGuide())
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            for (int y = 0; y < height; ++y)
                            {
                                DestroyItem(x, y);
                            }
                        }
                        m_nState = 0;
                        sCountPriority += 1;
                    }
                    else
                    {
                        // The first valid board starts the timer.
                        if (m_bStartCountTimePlay == false)
                        {
                            m_bStartCountTimePlay = true;
                        }
                        m_nCombo = 0;
                        // Auto-play takes the last guide move at once.
                        if ( sAutoPlay && bInputAllowed && m_nScore < nTargetScoreAutoPlay )
                        {
                            M3Index guide = m_Guide[m_Guide.Count - 1];
                            UserMove(guide.nX, guide.nY, guide.nDir);
                        }
                    }
                }
            }
        }
        else if (m_nState == 2)  // wait for user
        {
            // Waiting for input, counting time toward the hint.
            fCountTimeShowHint += fElapsedTime;

            if (sAutoPlay && bInputAllowed && m_nScore < nTargetScoreAutoPlay)
            {
                M3Index guide = m_Guide[m_Guide.Count - 1];
                UserMove(guide.nX, guide.nY, guide.nDir);
            }

            // Shows the hint effect at the piece of the last guide move every fTimeWaitForShowHint
            // seconds.
            if (fCountTimeShowHint > fTimeWaitForShowHint)
            {
                fCountTimeShowHint = 0;
                Object pPrefabFX = PrefabLoader.Load("GameTable/EFFECT/HINT");
                GameObject particle = (GameObject)GameObject.Instantiate(pPrefabFX);
                M3Index guide = m_Guide[m_Guide.Count - 1];
                if (GetItem(guide.nX, guide.nY) != null)
                    particle.transform.position = GetItem(guide.nX, guide.nY).m_pGO.transform.position;
                particle = null;
            }


        }
        else if (m_nState == 3) // user move
        {
            // UserMove sets state 3; returning to 0 lets the next settle check the swap.
            m_nState = 0;
        }
        if (m_fTime > 1.5F)
            volcanotime += fElapsedTime;

        // A boss shot launches boss_commet comets from the volcano centre at random cells that are
        // neither 'v' nor 'x'. It then clears the flag, so it fires once per request.
        if (n_volcanos > 0 && ScenePlayMatch3.bossshoot)
        {
            for (int bors = 0; bors < boss_commet;++bors)
            {
                int randx = UnityEngine.Random.Range(0, this.width - 1);
                int randy = UnityEngine.Random.Range(1, this.height - 1);
                while (getobjintable(randx, randy) == 'v' || getobjintable(randx, randy) == 'x')
                {
                    randx = UnityEngine.Random.Range(0, this.width - 1);
                    randy = UnityEngine.Random.Range(1, this.height - 1);
                }

                M3Obs c = new M3Obs(this, ((int)mVolcanocenter.x), (int)mVolcanocenter.y, 0,0, 1, randx, randy);
                m_commets.Add(c);
                Debug.Log("devlog01: boss a volcano");
                bInputAllowed = false;
            }
            ScenePlayMatch3.bossshoot = false;
        }

        // A regular volley fires when the interval has passed, play time remains and a volcano
        // exists.
        if (volcanotime > time_to_shoot && m_nMaxTimePlay > m_fCountingPlay && n_volcanos > 0)
        {
            for (int bors = 0; bors < n_commet; ++bors)
            {
                int randx = UnityEngine.Random.Range(0, this.width - 1);
                int randy = UnityEngine.Random.Range(0, this.height - 1);
                if (volcanol2r > 0)
                {
                    // Ordered targets walk flat indices modulo num_caninstert, skipping 'v' and
                    // 'x' cells. With width 8, commetno 10 targets (2, 1).
                    commetno = commetno % (num_caninstert);

                    randx = commetno % (width);
                    randy = commetno / (width);

                    while (getobjintable(randx, randy) == 'v' || getobjintable(randx, randy) == 'x')
                    {
                        commetno++;
                        commetno = commetno % (num_caninstert);

                        randx = commetno % (width);
                        randy = commetno / (width);
                    }

                    commetno++;
                }
                else
                {
                    while (getobjintable(randx, randy) == 'v' || getobjintable(randx, randy) == 'x')
                    {
                        randx = UnityEngine.Random.Range(0, this.width - 1);
                        randy = UnityEngine.Random.Range(0, this.height - 1);
                    }
                }

                // Each comet starts at the volcano centre truncated to a cell and carries its
                // target cell.
                M3Obs c = new M3Obs(this, ((int)mVolcanocenter.x), (int)mVolcanocenter.y, 0, 0, 1, randx, randy);
                m_commets.Add(c);

               bInputAllowed = false;
            }
            Debug.Log("devlog01: shoot a volcano");
            volcanotime = 0;
        }
    }

    /// <summary>
    /// Swaps a piece with its neighbour in direction nDir: 0 is the row above, 1 the row below, 2
    /// the left column and 3 the right. The swap is first tried on the snapshot through
    /// M3Util.Swap. If accepted, the snapshot is swapped back, and the real pieces are exchanged
    /// and animated. Whether it matches is judged later, once pieces settle; returns false when the
    /// swap is refused.
    /// </summary>
    public bool UserMove(int nX, int nY, int nDir)
    {
        int nX2 = nX;
        int nY2 = nY;
        if (nDir == 0) nY2 = nY - 1;
        else if (nDir == 1) nY2 = nY + 1;
        else if (nDir == 2) nX2 = nX - 1;
        else if (nDir == 3) nX2 = nX + 1;
        if (M3Util.Swap(m_LogicList, nX, nY, nX2, nY2, width, height))
        {
            M3Util.Swap(m_LogicList, nX, nY, nX2, nY2, width, height);      // back to check other
            M3Item pItem1 = this.GetItem(nX, nY);
            M3Item pItem2 = this.GetItem(nX2, nY2);
            SetItem(nX, nY, pItem2);
            SetItem(nX2, nY2, pItem1);
            pItem2.SetUpMove(nX, nY);
            pItem1.SetUpMove(nX2, nY2);

            // Each piece takes the other's m_arDesOnX list along with its new cell.
            List<int> arTemp = pItem1.m_arDesOnX;
            pItem1.m_arDesOnX = pItem2.m_arDesOnX;
            pItem2.m_arDesOnX = arTemp;
            // Remembers the move so Process can undo it if no match follows.
            m_UserMovePress = true;
            m_nState = 3;
            nLastMoveX = nX;
            nLastMoveY = nY;
            nLastDir = nDir;
            return true;
        }
        return false;
    }

    private List<M3Index> m_Guide;
    private List<M3Index> m_MovePosi;

    /// <summary>
    /// Tries all four swaps at every cell of the snapshot. m_Guide receives swaps whose moved-to
    /// cell ends up in a match group, and m_MovePosi receives every swap that makes any match. Each
    /// pair of cells is tried from both sides. Returns whether a guide move exists.
    /// </summary>
    private bool PrepareGuide()
    {
        m_Guide = new List<M3Index>();
        m_MovePosi = new List<M3Index>();
        for (int y = 0; y < height; ++y)
            for (int x = 0; x < width; ++x)
            {
                Match3CheckPosiblility(x, y, 0);
                Match3CheckPosiblility(x, y, 1);
                Match3CheckPosiblility(x, y, 2);
                Match3CheckPosiblility(x, y, 3);
            }


        return m_Guide.Count > 0;
    }

    private void Match3CheckPosiblility(int nX, int nY, int nDir)
    {
        int nX2 = nX;
        int nY2 = nY;
        if (nDir == 0) nY2 = nY - 1;
        else if (nDir == 1) nY2 = nY + 1;
        else if (nDir == 2) nX2 = nX - 1;
        else if (nDir == 3) nX2 = nX + 1;
        if (M3Util.Swap(m_LogicList, nX, nY, nX2, nY2, width, height))
        {
            int[] arGroupAll = null;
            Dictionary<int, int> mapGroupNum = null;
            if (CalculationMatch3(m_LogicList, out arGroupAll, out mapGroupNum, false))
            {
                // The piece from (nX, nY) now sits at (nX2, nY2), so a group there means the swap
                // itself made the match.
                int nGroupTest = arGroupAll[(nX2 + nY2 * width)];
                if (nGroupTest >= 0)
                {
                    m_Guide.Add(new M3Index(nX, nY, nDir, 3));
                }
                m_MovePosi.Add(new M3Index(nX, nY, nDir, 3));
            }
            // Undoes the trial swap so the next test sees the settled board.
            M3Util.Swap(m_LogicList, nX, nY, nX2, nY2, width, height);
        }
    }

    /// <summary>
    /// Uses the same row-major order as the grid lists, with null for empty cells.
    /// </summary>
    private void CopyToLogicList()
    {
        if (m_LogicList == null)
            m_LogicList = new List<M3ItemBase>();
        else
            m_LogicList.Clear();

        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
                M3Item pItem = GetItem(x, y);
				m_LogicList.Add( pItem );
            }
        }
    }

    // A run that reaches a cell of another group takes that whole group into its own.
    private static void JoinGroup(int[] arGroupAll, int nOldGroup, int nGroup)
    {
        // Does nothing when there is no group or it is the same group. Otherwise it relabels every
        // cell of the old group, at the cost of one pass over the grid.
        if (nOldGroup < 0 || nOldGroup == nGroup) return;
        for (int i = 0; i < arGroupAll.Length; ++i)
            if (arGroupAll[i] == nOldGroup) arGroupAll[i] = nGroup;
    }

    /// <summary>
    /// Marks every horizontal and vertical run of three or more equal types. Each run takes its
    /// first cell's group, or that cell's flat index, and JoinGroup merges any group the run
    /// crosses, so an L or T shape forms one group. Returns false with both outputs null when there
    /// is no run. Otherwise it returns the per-cell group array (-1 for none) and the cell count of
    /// each group. With bAssignDirection, live grid pieces get nDirDestroy 1 for horizontal runs
    /// and 0 for vertical ones.
    /// </summary>
    public bool CalculationMatch3(List<M3ItemBase> pList, out int[] arGroupReturn, out Dictionary<int, int> mapGroupNum, bool bAssignDirection = false)
    {
        int[] arGroupAll = new int[width * height];
        bool bSuccess = false;
		
        Util.arrSet<int>(arGroupAll, -1);
        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
                M3ItemBase pTempItem = M3Util.GetItemAt(pList, x, y, width, height);
				if ( pTempItem == null ) continue;
				
				// The group id is the flat index of the first cell in a run. A run that crosses
				// cells already in a group joins that group, so crossing runs share one id.
				int nCurrentGroup = y * width + x;
				
                int nTypeCenter = pTempItem.Type;
                int nTypeRight = M3Util.GetTypeAt(pList, x + 1, y, width, height);
                int nTypeRight2 = M3Util.GetTypeAt(pList, x + 2, y, width, height);
                // For types A A A A at x = 1 to 4 in row y, x = 1 marks all four cells. At x = 2
                // the run is found again and reuses the same group.
                if (nTypeCenter == nTypeRight
                    && nTypeCenter == nTypeRight2)
                {
                    if (arGroupAll[x + y * width] == -1)
                    {
                        arGroupAll[x + y * width] = nCurrentGroup;
                    }
                    nCurrentGroup = arGroupAll[x + y * width];
                    bSuccess = true;
                    for (int xx = x; M3Util.GetTypeAt(pList, xx, y, width, height) == nTypeCenter; ++xx)
                    {
                        JoinGroup(arGroupAll, arGroupAll[xx + y * width], nCurrentGroup);
                        arGroupAll[xx + y * width] = nCurrentGroup;
                        if (bAssignDirection)
                        {
                            M3Item rItem = GetItem(xx, y);
                            if (rItem != null)
                                rItem.nDirDestroy = 1;
                        }
                    }
                }
                int nTypeDown = M3Util.GetTypeAt(pList, x, y + 1, width, height);
                int nTypeDown2 = M3Util.GetTypeAt(pList, x, y + 2, width, height);
                // A vertical run from a cell already in a horizontal group continues that group.
                // The vertical pass sets nDirDestroy after the horizontal one, so crossing cells
                // end with 0.
                if (nTypeCenter == nTypeDown
                    && nTypeCenter == nTypeDown2)
                {
                    if (arGroupAll[x + y * width] == -1)
                    {
                        arGroupAll[x + y * width] = nCurrentGroup;
                    }
                    nCurrentGroup = arGroupAll[x + y * width];
                    bSuccess = true;
                    for (int yy = y; M3Util.GetTypeAt(pList, x, yy, width, height) == nTypeCenter; ++yy)
                    {
                        JoinGroup(arGroupAll, arGroupAll[x + yy * width], nCurrentGroup);
                        arGroupAll[x + yy * width] = nCurrentGroup;
                        if (bAssignDirection)
                        {
                            M3Item rItem = GetItem(x, yy);
                            if (rItem != null)
                                rItem.nDirDestroy = 0;
                        }
                    }
                }

            }
        }

        mapGroupNum = null;
        arGroupReturn = null;
        if (bSuccess)
        {
            // Counts cells per group. An L made of two three-runs sharing a corner gives 5, which
            // earns power level 2.
            mapGroupNum = new Dictionary<int, int>();
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int nGroup = arGroupAll[x + y * width];
                    if (nGroup < 0) continue;
                    int nNumTemp = 0;
                    if (mapGroupNum.TryGetValue(nGroup, out nNumTemp))
                    {
                        mapGroupNum[nGroup] = 1 + nNumTemp;
                    }
                    else
                    {
                        mapGroupNum[nGroup] = 1;
                    }
                }
            }
            arGroupReturn = arGroupAll;
        }

        return bSuccess;
    }
}
