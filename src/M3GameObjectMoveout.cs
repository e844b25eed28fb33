/*
 * Plays the exit animation of a cleared board sprite. After a short delay the sprite is launched
 * upward and falls under gravity to a random floor line near the bottom. It then hops sideways off
 * screen while squashing, and finally destroys itself. M3Item.ClearItem adds this component and
 * sets its acceleration, facing and scale right away; Start runs later than that, so MoveOut sees
 * those values. Every step advances by M3Table.sfElapsedTime and then waits for the next fixed
 * update.
 */
using UnityEngine;
using System.Collections;

public class M3GameObjectMoveout : MonoBehaviour {
    public float    m_fTime;
    public float    m_fV = 0;
    public float    m_fScaleAdjust = 1;

    public bool     m_bTurnLeft = true;
    public float    m_fA = 20.0f;
	// Use this for initialization
    void Start () {
        StartCoroutine("MoveOut");
	}
	
    IEnumerator MoveOut()
    {
        yield return new WaitForSeconds(0.15f);
        
        // World y of the floor line lies between -9.15 and -8.85; the sorting order is -50 times
        // it, so -9.0 gives 450 and lower sprites draw in front.
        float fYDestination = -9.15f + Random.value * 0.30f;
        // fPosX and fPosY undo the grid-to-local mapping (x + 0.5, -y - 1), so positive fPosY
        // points down and m_fA pulls the sprite down.
        float fPosX = gameObject.transform.localPosition.x - 0.5f;
        float fPosY = -gameObject.transform.localPosition.y - 1f;
        float fPosZ = -5;
        float fVX = Random.value * 0.9999f + 0.5f;
        if (m_bTurnLeft == true)
            fVX = -fVX;

        (gameObject.GetComponent<SpriteRenderer>()).sortingOrder = (int)(fYDestination * -50);

        // Upward launch speed, between 1.5 and 5.5 grid units per second.
        m_fV = -(Random.value * 3.9999f + 1.5f);
        while (gameObject.transform.position.y > fYDestination)
        {
            // Constant-acceleration step: with v = -3, a = 20 and dt = 0.02, fPosY moves by -0.06
            // + 0.004 = -0.056, and then v becomes -2.6.
            fPosY = fPosY + m_fV * M3Table.sfElapsedTime + m_fA * M3Table.sfElapsedTime * M3Table.sfElapsedTime / 2;
            fPosX = fPosX + fVX * M3Table.sfElapsedTime;

            m_fV = m_fV + m_fA * M3Table.sfElapsedTime;
            gameObject.transform.localPosition = new Vector3(fPosX + 0.5f, -fPosY - 1.0f, fPosZ);

            yield return new WaitForFixedUpdate();
        }

        (gameObject.GetComponent<SpriteRenderer>()).sortingOrder = (int)(gameObject.transform.position.y * -50);
        gameObject.transform.localPosition = new Vector3(fPosX + 0.5f, -fPosY - 1.0f, fPosZ);
        yield return new WaitForFixedUpdate();
        
        float fMaxBound = 0.1f, fBound = 0.1f;
        float fTimeBound = 0;
        
        // A sprite facing right turns left at 2.5 to 4.5 units per second nine times in ten;
        // otherwise it walks right slowly and turns after 2.5 s.
        fVX = Random.value * 1.9999f + 2.5f;
        if (!m_bTurnLeft)
        {
            if (Random.value < 0.9f)
            {
                m_bTurnLeft = true;
            }
            else
            {
                fVX = Random.value * 0.9999f + 0.5f;
            }
        }

        // Runs until the world x passes -10 or 10 in the walking direction.
        while ((m_bTurnLeft == true && gameObject.transform.position.x > -10) || (m_bTurnLeft == false && gameObject.transform.position.x < 10))
        {
            fTimeBound += M3Table.sfElapsedTime;
            // Squash cycle of 0.3 s with amplitude fBound; scale x and y move in opposite
            // directions.
            float fCostSwing = Mathf.Sin(6.283191f * (fTimeBound / 0.3f)) * (fBound);
            if (fTimeBound > 2.5f && m_bTurnLeft == false)
            {
                m_bTurnLeft = true;

                fVX = Random.value * 1.9999f + 2.5f;
            }

            float fScaleX = (1 + fCostSwing) * m_fScaleAdjust;
            float fScaleY = (1 - fCostSwing) * m_fScaleAdjust;
            if (m_bTurnLeft == false)
            {
                fScaleX = -fScaleX;
                fPosX = fPosX + fVX * M3Table.sfElapsedTime;
            }
            else
            {
                fPosX = fPosX - fVX * M3Table.sfElapsedTime;
            }
            gameObject.transform.localScale = new Vector3(fScaleX, fScaleY);
            gameObject.transform.localPosition = new Vector3(fPosX + 0.5f, -fPosY - 1.0f, fPosZ);

            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        m_fTime += M3Table.sfElapsedTime;
    }

    void Update()
    {
    }

}
