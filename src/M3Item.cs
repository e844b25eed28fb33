/*
 * One piece on the match board, holding its grid destination, its sprite GameObject and a small
 * state machine that Process advances each step. State -1 slides linearly to a swapped cell, 0
 * falls under gravity along a per-row column path, 1 plays a landing squash, and 2 idles with an
 * occasional breath and turn. Changing the type through the base property reloads the sprite
 * prefab. ClearItem attacks adjacent obstacles, fires any power, hands the sprite to
 * M3GameObjectMoveout for its exit, spawns a clear effect and returns the score earned.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class M3Item : M3ItemBase
{
    public M3Table  m_pTable;

    public int      nDesX;
    public int      nDesY;

    public int      nFakeDesX;      // temp code for some special cases
    public int      nFakeDesY;

    public float    m_fV;
    public float    m_fPosX;
    public float    m_fA = 20.0f;

    /// <summary>
    /// Vertical grid position; it starts at -1, one row above the board, where Process gives zero
    /// alpha.
    /// </summary>
    public float    m_fPosY = -1;
    /// <summary>
    /// -1 is swapping, 0 falling, 1 bouncing after landing and 2 idle; IsDeadAlready counts 13 and
    /// above.
    /// </summary>
    public int      m_nState = 0;       // state for moving
    public int      m_nLevel = 0;       // for upgrade the HEROES
    public int      nDirDestroy = 0;

    public int      m_nPriority = 0;    // priority for swapping

    public float    m_fMaxBound = 0.1f;
    public float    m_fBound = 0.1f;
    /// <summary>
    /// Starts above the 0.3 s bounce window; landing resets it to 0.
    /// </summary>
    private float   m_fTimeBound = 10;
    private float   m_fDestinationY = 9;
    private float   m_fVX = 1f;
    private float   m_fScaleAdjust = 0.68f;

    public Animator eff_anim;

    public int      m_nGroup = -1;      // group for checking fortuneluck
    /// <summary>
    /// Seconds until the next idle breath, rerolled between 1 and 17.
    /// </summary>
    private float   m_fTurn = 3;
    private bool    m_bTurnLeft = true;
    public float    m_fTurnScale = 0.07f;
    /// <summary>
    /// Holds 0 or 1; when it is 1, the next breath also flips facing.
    /// </summary>
    public int      m_bWantTurn = 1;
    public bool     m_bFadeIn = true;
    /// <summary>
    /// Duration of a swap slide in seconds.
    /// </summary>
    public float    m_fTimeToDes = 0.15f;

    /// <summary>
    /// Shared parent for all clear-effect instances, created on first use.
    /// </summary>
    static private Transform eff_NGet = null;

    public GameObject   m_pGO;

    public bool         m_bFocus;               // Focus of Hand
    public bool         m_bInSelection;         // whether or not in selection
    public float        m_fSelectionTime;       // time elapsed from selection
    public bool         m_bCurSelection;

    private int         m_nPower;               // special item
    private bool        m_bAlreadyUseMagic;     // check if user use magic or not
    private bool        m_bAlreadyPreviewUseMagic;     // check if user use magic or not
    public bool         m_bWantClear;

    private bool        m_bUpgrading;           // check if upgrade animation
    public bool         m_bCheckedPowerConnected;   // for game-logic

    private float       m_fTime;

    /// <summary>
    /// Column to follow at each row while falling, indexed by row; Process interpolates between
    /// consecutive rows.
    /// </summary>
    public List<int>    m_arDesOnX;
    public float        m_fOldPosX;
    public float        m_fOldPosY;
    public float        m_fTimeMoveCount;

    public M3Item(M3Table pTable, int nColumn)
    {
        // m_pTable must be set before Reset, because OnTypeChange parents the new sprite under the
        // table's object.
        m_pTable = pTable;
        // Writes the field directly, so OnTypeChange is not triggered here and Reset loads the
        // sprite; with NumType 5 the cast gives 0 to 4.
        type = (int)Random.Range(0, pTable.NumType - 0.001f);   // problem on max value
        Reset();

        // Every row starts on the spawn column, so a fresh item falls straight down.
        m_arDesOnX = new List<int>();
        for (int i = 0; i < pTable.Height; ++i)
        {
            m_arDesOnX.Add(nColumn);
        }
    }

    public int GetX() { return nDesX; }
    public int GetY() { return nDesY; }

    static public Transform Eff_NGet  // effect no get
    {
        get
        {
            if (eff_NGet == null)
            {
                eff_NGet = new GameObject().transform;
                eff_NGet.name = "AllEffNGet";
            }
            return eff_NGet;
        }
    }

    public bool IsTrueSwap() { return m_nState == -1; }
    public bool IsFalling() { return m_nState == 0; }
    public bool IsOnPosition() { return m_nState >= 1; }
    public bool IsReady() { return m_nState >= 2; }
    public int GetState() { return m_nState; }
    public bool IsDeadAlready() { return m_nState >= 13; }
    public bool IsPower() { return m_nPower > 0; }

    void Reset()
    {
        // Roughly half of new items face right.
        if (Random.value * 0.9999f > 0.5f)
        {
            m_bTurnLeft = false;
        }

        m_bWantTurn = (int)(Random.value * 1.9999f);
        m_fTurn = Random.value * 15.9999f +1f;

        OnTypeChange(type);
    }

    protected override void OnTypeChange(int nType)
    {
        // The old sprite is destroyed before the replacement for the new type and m_nLevel is
        // loaded, so an item owns one sprite at a time.
        if (m_pGO != null)
            Object.Destroy(m_pGO);

        m_pGO = null;
        Object o = PrefabLoader.Load("GameTable/CHAR/CHAR_0" + type + "_UPGRADE_0" + m_nLevel);
        m_pGO = Object.Instantiate(o) as GameObject;
        m_pGO.transform.parent = m_pTable.m_pGO.transform;
    }

    public virtual void ResetAll()
    {
        Reset();
    }

    public void SetUpMove(int nX, int nY)
    {
        nDesX = nX;
        nDesY = nY;
        // State -1 makes Process slide from the remembered old position to (nX, nY) over
        // m_fTimeToDes.
        m_nState = -1;
        m_fOldPosX = m_fPosX;
        m_fOldPosY = m_fPosY;
        m_fTimeMoveCount = 0.0f;
        m_nPriority = M3Table.sCountPriority;
    }

    public void SetUpDes(int nX, int nY, bool bForce = false)
    {
        // Runs before nDesY is updated, so rows from the previous destination down switch to the
        // new column while rows above keep the old one, bending the fall path at that row.
        for (int i = nDesY; i < m_pTable.Height; ++i)
            m_arDesOnX[i] = nX;

        nDesX = nX;
        nDesY = nY;
        m_nState = 0;
    }

    public int ClearItem(string strNDestroy = "N", bool beDestroyObs = true)
    {
        int nScore = 0;

        if (beDestroyObs == true)
        {
            // Each of the four orthogonal neighbours takes one hit from any obstacle there.
            if (m_pTable.GetObs(nDesX - 1, nDesY) != null)
                m_pTable.GetObs(nDesX - 1, nDesY).Attack();
            if (m_pTable.GetObs(nDesX + 1, nDesY) != null)
                m_pTable.GetObs(nDesX + 1, nDesY).Attack();
            if (m_pTable.GetObs(nDesX, nDesY - 1) != null)
                m_pTable.GetObs(nDesX, nDesY - 1).Attack();
            if (m_pTable.GetObs(nDesX, nDesY + 1) != null)
                m_pTable.GetObs(nDesX, nDesY + 1).Attack();
        }

        if (IsPower())
        {
            // Power 1 clears the whole column when nDirDestroy is 1 and the whole row otherwise,
            // skipping this cell.
            if (m_nPower == 1)
            {
                m_nPower = 0;

                if (nDirDestroy == 1)
                {
                    for (int nY = 0; nY < m_pTable.Height; ++nY)
                    {
                        if (nY == GetY())
                            continue;
                        nScore += m_pTable.DestroyItem(GetX(), nY, "S", true);

                        
                    }
                }
                else
                {
                    for (int nX = 0; nX < m_pTable.Width; ++nX)
                    {
                        if (nX == GetX())
                            continue;
                        nScore += m_pTable.DestroyItem(nX, GetY(), "S", true);
                    }
                }

                SoundManage.PlaySoundByName("SOUND/MAGIC_N");
                
                if (eff_anim == null)
                {
                    eff_anim = GameObject.Find("Ef_Bomb").GetComponent<Animator>();
                }
                // The bomb effect only starts when its animator is idle, so overlapping clears do
                // not restart it.
                if (eff_anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    GameObject.Find("Ef_Bomb").transform.position = m_pGO.transform.position;
                    eff_anim.Play("ef_bomb4");

                }
            }
            else if (m_nPower > 1)
            {
                m_nPower = 0;

                SoundManage.PlaySoundByName("SOUND/MAGIC");
                
                if (eff_anim == null)
                {
                    eff_anim = GameObject.Find("Ef_Bomb").GetComponent<Animator>();
                }
                if (eff_anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    GameObject.Find("Ef_Bomb").transform.position = Vector3.zero;
                    eff_anim.Play("ef_bomb5");
                }

                for (int nY = 0; nY < m_pTable.Height; ++nY)
                {
                    for (int nX = 0; nX < m_pTable.Width; ++nX)
                    {
                        if (nX == GetX() && nY == GetY())
                            continue;

                        if (m_pTable.GetItem(nX,nY) != null)
                        {
                            if (m_pTable.GetItem(nX, nY).Type == Type)
                                nScore += m_pTable.DestroyItem(nX, nY, "X", true);
                        }
                    }
                }
            }
        }

        if (m_pGO != null)
        {
            // The exit component gets this item's acceleration, facing and scale; its Start runs
            // after these fields are set.
            m_pGO.AddComponent<M3GameObjectMoveout>();
            m_pGO.GetComponent<M3GameObjectMoveout>().m_fA = m_fA;
            m_pGO.GetComponent<M3GameObjectMoveout>().m_fV = m_fV;
            m_pGO.GetComponent<M3GameObjectMoveout>().m_bTurnLeft = m_bTurnLeft;
            m_pGO.GetComponent<M3GameObjectMoveout>().m_fScaleAdjust = m_fScaleAdjust;

            if (m_pGO.GetComponent<_2dxFX_Shiny_Reflect>() != null)
            {
                Object.Destroy(m_pGO.GetComponent<_2dxFX_Shiny_Reflect>());
            }
            if (m_pGO.GetComponent<_2dxFX_Lightning>() != null)
            {
                Object.Destroy(m_pGO.GetComponent<_2dxFX_Lightning>());
            }
            
            Object o = PrefabLoader.Load("GameTable/EFFECT/" + strNDestroy + "GET_00" + type);
            GameObject goEffect = Object.Instantiate(o) as GameObject;
            goEffect.transform.parent = Eff_NGet;
            goEffect.transform.position = m_pGO.transform.position;
            goEffect = null;
            // Releasing m_pGO means a second ClearItem adds no base score and no type count.
            m_pGO = null;

            // Items of the table's hero type earn m_nExtraScore instead of m_nNormalScore.
            nScore += m_pTable.m_nTypeHeroes != Type ? m_pTable.m_nNormalScore : m_pTable.m_nExtraScore;
            m_pTable.IncreaseTypeCounting(Type, 1);
        }

        return nScore;
    }

    public void PowerUp(int nPower = 1)
    {
        // Power accumulates: a first call gives 1 and the shiny effect, and a second gives 2,
        // which swaps in the lightning effect and turns the row or column clear into a same-type
        // clear.
        m_nPower += nPower;

        if (m_nPower == 1)
        {
            if (m_pGO.GetComponent<_2dxFX_Shiny_Reflect>() == null)
            {
                m_pGO.AddComponent<_2dxFX_Shiny_Reflect>();
            }
        }
        else
        {
            if (m_pGO.GetComponent<_2dxFX_Shiny_Reflect>() != null)
            {
                Object.Destroy(m_pGO.GetComponent<_2dxFX_Shiny_Reflect>());
            }
            if (m_pGO.GetComponent<_2dxFX_Lightning>() == null)
            {
                m_pGO.AddComponent<_2dxFX_Lightning>();
            }
        }
    }

    public void Process(float fElapsedTime)
    {
        m_fTime += fElapsedTime;

        if (IsFalling())
        {
            // Velocity is updated before the position step here, in grid units with downward
            // positive.
            m_fV = m_fV + m_fA * fElapsedTime;
            float fAccumulatedChange = m_fV * fElapsedTime + m_fA * fElapsedTime * fElapsedTime / 2;

            m_fPosY = m_fPosY + fAccumulatedChange;

            

            // The index into m_arDesOnX is one row above the sprite; with path [2, 2, 3, 3] and
            // m_fPosY 2.5, fY is 1.5 and rows 1 and 2 give x = 2 + 1 × 0.5 = 2.5.
            float fY = m_fPosY - 1;
            if (fY < 0) fY = 0;
        
            int nFrom = (int)(fY);
            int nTo = nFrom + 1;

            if (nFrom < 0)
                nFrom = 0;

            // Both indices are clamped to the list, so positions past the last row reuse it.
            if (nFrom >= m_arDesOnX.Count)
                nFrom = m_arDesOnX.Count - 1;

            if (nTo < 0)
                nTo = 0;

            if (nTo >= m_arDesOnX.Count)
                nTo = m_arDesOnX.Count - 1;

            m_fPosX = m_arDesOnX[nFrom] + (m_arDesOnX[nTo] - m_arDesOnX[nFrom]) * (fY - nFrom);
            
            // On reaching the destination row the item snaps exactly onto its cell and starts the
            // bounce.
            if (m_fPosY >= nDesY)
            {
                m_fPosX = nDesX;
                m_fPosY = nDesY;
                m_nState = 1;
                m_fTimeBound = 0;
            }
        }

        // Alpha ramps from 0 at row -1 to 1 at row -0.5; an m_fPosY of -0.75 gives 0.5.
        float fAlpha = 0;
        if (m_fPosY >= -0.5f)
        {
            fAlpha = 1;
            m_bFadeIn = false;
        }
        else if (m_fPosY < -0.5f)
        {
            fAlpha = 1f + (m_fPosY - -0.5f) / 0.5f;
        }

        // The root renderer, if any, and all child renderers get the same alpha.
        SpriteRenderer spriteRenderer = m_pGO.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            Color color = spriteRenderer.color;
            Color newColor = new Color(color.r, color.g, color.b, fAlpha);
            spriteRenderer.color = newColor;
            SpriteRenderer[] spriteRenders = m_pGO.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in spriteRenders)
            {
                Color col = sr.color;
                Color newcol = new Color(col.r, col.g, col.b, fAlpha);
                sr.color = newcol;
            }
        }
        else
        {

            SpriteRenderer[] spriteRenders = m_pGO.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in spriteRenders)
            {
                Color col = sr.color;
                Color newcol = new Color(col.r, col.g, col.b, fAlpha);
                sr.color = newcol;
            }
        }
        // Plain facing scale is written every step; the state branches below overwrite it when
        // they animate.
        if (m_bTurnLeft)
        {
            m_pGO.transform.localScale = new Vector3(1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
        }
        else
        {
            m_pGO.transform.localScale = new Vector3(-1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
        }

        if (m_nState == 1) // Bouncy State 
        {
            m_fTimeBound += fElapsedTime;

            if (m_fTimeBound < 0.3f)
            {
                // One sine cycle over 0.3 s: x stretches while y squashes, then the reverse.
                float fCostSwing = Mathf.Sin(6.283191f * (m_fTimeBound / 0.3f)) * m_fBound;
                // After 0.125 s the swing is multiplied by (t - 0.125) / 0.125, which is 0 at
                // 0.125 s and 1.4 at 0.3 s; at t = 0.2 a swing of -0.087 becomes -0.052.
                if (m_fTimeBound > 0.125f)
                    fCostSwing *= (m_fTimeBound - 0.125f) / 0.125f;

                float fScaleX = (1 + fCostSwing) * m_fScaleAdjust;
                float fScaleY = (1 - fCostSwing) * m_fScaleAdjust;
                if (!m_bTurnLeft)
                {
                    fScaleX = -fScaleX;
                }
                m_pGO.transform.localScale = new Vector3(fScaleX, fScaleY);
            }
            else
            {
                // Ending the bounce restores full scale, keeping the facing from the sign of x.
                m_nState = 2;
                Vector3 v3Scale = m_pGO.transform.localScale;
                if (v3Scale.x < 0)
                    v3Scale.x = -1f * m_fScaleAdjust;
                m_pGO.transform.localScale = new Vector3(v3Scale.x, 1f * m_fScaleAdjust);
            }
        }

        if (m_nState == 2)      // Breathe Air 
        {
            float fOldTurn = m_fTurn;
            m_fTurn -= fElapsedTime;
            // Zero velocity means the next fall starts from rest.
            m_fV = 0;

            if (m_fTurn < 0)
                m_fTurn = 0;
            if (m_fTurn < 0.2f) 
            {
                // Half a sine over the last 0.2 s, so the squash peaks at 0.1 s, which is where
                // the optional facing flip happens.
                float fCostSwing = Mathf.Sin(3.1415956f * (m_fTurn / 0.2f)) * m_fTurnScale;
                Vector3 v3Scale = m_pGO.transform.localScale;
                v3Scale.y = (1 - fCostSwing) * m_fScaleAdjust;

                if (m_bWantTurn == 1 && fOldTurn >= 0.1f && m_fTurn < 0.1f)
                {
                    m_bTurnLeft = !m_bTurnLeft;
                }

                if (m_bTurnLeft)
                {
                    v3Scale.x = (1 - fCostSwing) * m_fScaleAdjust;
                }
                else
                    v3Scale.x = (-1 + fCostSwing) * m_fScaleAdjust;
                m_pGO.transform.localScale = v3Scale;

                // At zero the turn wish and the wait are rerolled for the next breath.
                if (m_fTurn <= 0)
                {
                    m_bWantTurn = (int)(Random.value * 1.9999f);
                    m_fTurn = Random.value * 15.9999f + 1.0f;
                }
            }
            else
            {
                if (m_bTurnLeft)
                {
                    m_pGO.transform.localScale = new Vector3(1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
                }
                else
                {
                    m_pGO.transform.localScale = new Vector3(-1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
                }
            }
        }

        if (m_nState == -1)     // true swap
        {
            m_fTimeMoveCount += fElapsedTime;
            // Linear progress clamped to 1; after 0.075 s of a 0.15 s swap the item is halfway.
            float fUse = m_fTimeMoveCount / m_fTimeToDes;
            if (fUse > 1)
                fUse = 1;

            m_fPosX = (nDesX - m_fOldPosX) * fUse + m_fOldPosX;
            m_fPosY = (nDesY - m_fOldPosY) * fUse + m_fOldPosY;

            if (m_bTurnLeft)
            {
                m_pGO.transform.localScale = new Vector3(1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
            }
            else
            {
                m_pGO.transform.localScale = new Vector3(-1f * m_fScaleAdjust, 1f * m_fScaleAdjust);
            }

            if (fUse >= 1)
            {
                // A swap ends directly in the idle state, without the landing bounce.
                m_nState = 2;
            }
        }

        // Grid to local position is (x + 0.5, -y - 1), so larger rows sit lower.
        m_pGO.transform.localPosition = new Vector2(m_fPosX + 0.5f, -m_fPosY - 1.0f);
    }
}
