/*
 * A blocking stone in a board cell, in coin, item, egg, fossil or comet form. Process creates the
 * sprite on its first step with positive time, moves a comet to its target cell, slowly heals
 * fossils and runs the delayed removal. Attack counts hits, and the third hit plays a sound and
 * starts a two-second wait. After that wait, Process destroys the sprite, empties the cell and
 * credits a coin or an item.
 */
using UnityEngine;

public class M3Obs
{
    public M3Table  m_pTable;

    public int      nDesX;
    public int      nDesY;

    public float    m_fTime;
    public int      m_nAttack;
    public int      negg = 0;
    public int      nfosil = 0;
    public int      nCoin = 0;
    public int      nItem = 0;
    public int      nCommet = 0;
    public int      tdesx = 0;
    public int      tdesy = 0;
    private float   oldtime = 0;
    private Vector2 target_location;

    public GameObject   m_pGO;

    public float        fWaitDestroy = 2;
    private bool        bDestroy = false;

    /// <summary>
    /// Egg takes precedence over fossil, and fossil over comet; with none set, Process falls back
    /// to the item sprite.
    /// </summary>
    public M3Obs(M3Table pTable, int nX, int nY,int isegg, int isfossil, int iscommet = 0, int dx = 0, int dy = 0)
    {
        // Reset clears m_pTable, so it must run before the table is assigned.
        Reset();
        nCoin = 0;
        nItem = 0;
        
        if (isegg == 1)
        {
            negg = 1;
        }
        else if (isfossil == 1)
        {
            nfosil = 1;
        }
        else if (iscommet == 1)
        {
            nCommet = 1;
        }

        tdesx = dx;
        tdesy = dy;
        // Obstacles are centred at (x + 0.5, -y - 0.5) in table space.
        target_location = new Vector2(dx + 0.5f, -dy - 0.5f);

        m_pTable = pTable;
        nDesX = nX;
        nDesY = nY;
    }

    public M3Obs(M3Table pTable, int nX, int nY, bool bCoin = true)
    {
        Reset();

        if (bCoin)        // coin
        {
            nCoin = 1;
        }
        else              // item
        {
            nItem = 1;
        }

        m_pTable = pTable;
        nDesX = nX;
        nDesY = nY;
    }

    private void Reset()
    {
        m_pTable    = null;
    }

    public virtual void Attack(bool destroy = false)
    {
        // Comets, in flight or landed, ignore attacks, and a stone already at three hits takes no
        // more.
        if (m_nAttack >= 3 || nCommet > 0)
            return;

        if (destroy == true)
        {
            // A forced attack sets 2, so the increment below reaches 3 at once.
            m_nAttack = 2;
        }

        m_nAttack ++;

        if (nCommet == 0)
        {
            // Plays DES_001, DES_002 or DES_003 to match the hit count.
            m_pGO.GetComponent<Animator>().Play("DES_00"+m_nAttack);
        }
        
        if (m_nAttack == 3)
        {
            SoundManage.PlaySoundByName("SOUND/USE_ITEM_CLEAR_ROCK");

            bDestroy = true;
        }
    }

    public virtual void ResetAll()
    {
        Reset();
    }
    
    public void Process(float fElapsedTime)
    {
        float fOldTime = m_fTime;
        m_fTime += fElapsedTime;

        // Only the first step that moves m_fTime above zero creates the sprite; zero-length steps
        // wait.
        if (fOldTime == 0 && m_fTime > 0)
        {
            if (m_pGO == null)
            {
                if (nCommet > 0)
                {
                    Debug.Log("Generate Commet");
                    Object o = PrefabLoader.Load("GameTable/OBS/COMMET_STONE");
                    m_pGO = Object.Instantiate(o) as GameObject;
                }
                else if (nCoin > 0)
                {
                    Debug.Log("Generate Coin");
                    Object o = PrefabLoader.Load("GameTable/OBS/COIN_STONE");
                    m_pGO = Object.Instantiate(o) as GameObject;
                }
                else if (negg > 0)
                {
                    Debug.Log("Generate egg");
                    Object o = PrefabLoader.Load("GameTable/OBS/EGG_STONE");
                    m_pGO = Object.Instantiate(o) as GameObject;
                }
                else if (nfosil > 0)
                {
                    Debug.Log("Generate fosill");
                    Object o = PrefabLoader.Load("GameTable/OBS/FOSSIL_STONE");
                    m_pGO = Object.Instantiate(o) as GameObject;
                }
                else
                {
                    Debug.Log("Generate Item");
                    Object o = PrefabLoader.Load("GameTable/OBS/ITEM_STONE");
                    m_pGO = Object.Instantiate(o) as GameObject;
                }
                m_pGO.transform.parent = m_pTable.m_pGO.transform;
                m_pGO.transform.localScale = new Vector3(0.5f * m_pTable.m_fScaleAdjust, 0.5f * m_pTable.m_fScaleAdjust);
                m_pGO.transform.localPosition = new Vector2(nDesX + 0.5f, -nDesY - 0.5f);
            }
        }


        if (nCommet == 1)   // move to real position
        {
            // Each step covers 10 times the step time as a share of the remaining distance, which
            // is 20% at 0.02 s.
            m_pGO.transform.localPosition = Vector2.Lerp(m_pGO.transform.localPosition, target_location, fElapsedTime * 10);

            Vector2 v2Position = new Vector2(m_pGO.transform.localPosition.x, m_pGO.transform.localPosition.y);
            if ((v2Position - target_location).magnitude < 0.05)
            {
                m_pGO.transform.localPosition = new Vector2(tdesx + 0.5f, -tdesy - 0.5f);
                // State 2 stops the flight branch and keeps the comet immune to Attack.
                nCommet = 2;

                // Whatever item and obstacle hold the target cell are removed before the comet
                // registers itself there.
                M3Item item = m_pTable.GetItem(tdesx, tdesy);
                if (item != null)
                {
                    m_pTable.SetItem(tdesx, tdesy, null);
                    Object.Destroy(item.m_pGO);
                }

                M3Obs tobs = m_pTable.GetObs(tdesx, tdesy);
                if (tobs != null)
                {
                    m_pTable.SetObs(tdesx, tdesy, null);
                    Object.Destroy(tobs.m_pGO);
                }
                m_pGO.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

                nDesX = tdesx;
                nDesY = tdesy;
                m_pTable.SetObs(nDesX, nDesY, this);
            }
        }

        // A fossil loses one hit every 20 s of its own time, and the timer restarts even when it
        // has no hits.
        if (nfosil > 0 && m_fTime - oldtime > 20)
        {
            if (m_nAttack > 0)
                m_nAttack--;

            oldtime = m_fTime;
        }
        if (bDestroy)
        {
            fWaitDestroy -= fElapsedTime;
            // The chest sound plays once, on the step that crosses 1.5 s, which is half a second
            // after the third hit.
            if (fWaitDestroy < 1.5f && fWaitDestroy + fElapsedTime >= 1.5f)
            {
                SoundManage.PlaySoundByName("SOUND/CHEST");
            }
            if (fWaitDestroy <= 0)
            {
                Object.Destroy(m_pGO);
                m_pTable.SetObs(nDesX, nDesY, null);
                if (nCoin > 0)
                {
                    ScenePlayMatch3.m_getcoin++;
                }
                else if (nItem > 0)
                {
                    ScenePlayMatch3.m_getitem++;
                }
            }
        }
    }
}
