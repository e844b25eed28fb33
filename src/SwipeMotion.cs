/*
 * Tracks a one-dimensional scroll position from mouse or touch input; the owner advances it with
 * Update once per frame. While the button is held, each frame's horizontal finger movement in
 * world space is added to the position and stored as a speed sample. On release the samples are
 * averaged into a fling speed that decays to zero. The position then eases onto the nearest
 * BlackHoleList entry, and an elastic pull keeps it near the range set by SetDisplacementLimiter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwipeMotion
{
    private Vector3 fingerStart;
    private Vector3 fingerEnd;
    private Vector3 fingerTouchBegin;

    /// <summary>
    /// Holds up to the last ten per-frame speeds of the current drag, with the oldest removed
    /// first.
    /// </summary>
    private List<float> m_fVelocityList = new List<float>();

    private float m_fCurrentVelocity;

    private float m_fCurrentPos = 0;
    private float m_fCurrentDisplacement = 0;
    /// <summary>
    /// With these defaults the limiter bounds are infinite, so nothing is pulled back.
    /// </summary>
    private float m_fMinLimit = float.MinValue;
    private float m_fMaxLimit = float.MaxValue;
    private float m_fMinimumMove = 0;

    private bool m_bInputJustAdded = false;

    private List<float> m_fBlackHoleList = new List<float>();
    public List<float> BlackHoleList
    {
        set { m_fBlackHoleList = value; }
        get { return m_fBlackHoleList; }
    }

    public void ResetVelocity()
    {
        m_fCurrentVelocity = 0;
    }

    public void OverridePosition( float fPos )
    {
        m_fCurrentPos = fPos;
    }

    public void SetDragDistanceTreshold(float fMinimumMove)
    {
        m_fMinimumMove = fMinimumMove;
    }

    public void SetDisplacementLimiter( float fMin, float fMax )
    {
        m_fMinLimit = fMin;
        m_fMaxLimit = fMax;
    }

    private float Velocity = 0.0f;
    /// <summary>
    /// Index of the black hole being eased onto. It is -1 while dragging or still flinging, and
    /// before one is picked.
    /// </summary>
    private int iCatchedBlackHole = -1;
    public void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            fingerStart = Input.mousePosition;
            fingerStart = fingerTouchBegin = Camera.main.ScreenToWorldPoint(fingerStart);
            fingerEnd = Input.mousePosition;
            fingerEnd = Camera.main.ScreenToWorldPoint(fingerEnd);

            m_fCurrentVelocity = 0;
        }

        if (Input.GetMouseButton(0))
        {
            fingerEnd = Input.mousePosition;
            fingerEnd = Camera.main.ScreenToWorldPoint(fingerEnd);

            // Distance is measured from where the press began, and fingerStart does not advance
            // while the movement is below the threshold. The first frame past it therefore applies
            // the whole movement since the press. Returning here also skips the limiter.
            float deltaMove = Mathf.Abs(fingerTouchBegin.x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x);
            if (deltaMove < m_fMinimumMove)
            {
                return;
            }

            m_fCurrentDisplacement = (fingerEnd - fingerStart ).x;
            m_fCurrentPos += m_fCurrentDisplacement;

            fingerStart = fingerEnd;
            // With zero deltaTime, as when the time scale is 0, no sample is taken, which avoids
            // dividing by zero.
            if (Time.deltaTime > 0)
            {

                m_fVelocityList.Add(m_fCurrentDisplacement / Time.deltaTime);
                            
                    while(m_fVelocityList.Count > 10)
                    m_fVelocityList.RemoveAt(0);
                
            }
            fingerStart = fingerEnd;

            ResetVelocity();
            iCatchedBlackHole = -1;
        }
        else
        {
            //compute average velocity over the recent samples
            if (m_fVelocityList.Count > 0)
            {
                ResetVelocity();
                foreach(float velocity in m_fVelocityList )
                    m_fCurrentVelocity += velocity;
                
                // Example: samples 50, 70 and 90 give a fling speed of 70.
                m_fCurrentVelocity /= m_fVelocityList.Count;
                m_fVelocityList.Clear();
            }

            m_fCurrentPos += m_fCurrentVelocity * Time.deltaTime;
            // Each frame the speed shrinks by the factor 1 minus 2 times deltaTime: at deltaTime
            // 0.02 a speed of 100 becomes 96, and below 3 it is cut to zero.
            m_fCurrentVelocity += (0 - m_fCurrentVelocity) * Time.deltaTime * 2;

            if (m_fCurrentVelocity != 0 && Mathf.Abs(m_fCurrentVelocity) < 3)
                m_fCurrentVelocity = 0;

            if (m_fCurrentVelocity == 0)
            {
                // A target past the end of a list replaced or cleared since is chosen again.
                if (iCatchedBlackHole < 0 || iCatchedBlackHole >= m_fBlackHoleList.Count)
                {
                    //find blackhole to catch to
                    if (m_fBlackHoleList.Count > 0)
                    {
                        float offset = float.MaxValue;
                        float min = float.MaxValue;

                        for (int i = 0; i < m_fBlackHoleList.Count; ++i)
                        {
                            offset = m_fBlackHoleList[i] - m_fCurrentPos;

                            float abs = Mathf.Abs(offset);
                            // Ties go to the later entry because of <=. The pick is made on the
                            // frame the speed reaches zero, and easing starts on the next frame.
                            if (abs <= min)
                            {
                                min = abs;
                                iCatchedBlackHole = i;
                            }
                        }
                    }
                }
                else if (m_fCurrentPos != m_fBlackHoleList[iCatchedBlackHole])
                {

                    m_fCurrentPos = Mathf.SmoothDamp(m_fCurrentPos, m_fBlackHoleList[iCatchedBlackHole], ref Velocity, 0.1f);

                }
            }
            else
            {
                iCatchedBlackHole = -1;
            }
        }

        //elastic limiter
        if( m_fCurrentPos > -m_fMinLimit )
        {
            // The allowed range is -m_fMaxLimit to -m_fMinLimit, and outside it the position
            // closes 5 times deltaTime of the gap per frame. Example: SetDisplacementLimiter(0,
            // 20) allows -20 to 0, and at -25 with deltaTime 0.02 the position moves to -24.5.
            m_fCurrentPos += ( -m_fMinLimit - m_fCurrentPos)*Time.deltaTime*5;

            m_fCurrentVelocity += (0 - m_fCurrentVelocity) * Time.deltaTime * 2;
        }

        if (m_fCurrentPos < -m_fMaxLimit)
        {
            m_fCurrentPos += (-m_fMaxLimit - m_fCurrentPos) * Time.deltaTime * 5;

            m_fCurrentVelocity += (0 - m_fCurrentVelocity) * Time.deltaTime * 2;
        }
    }

    public float GetCalculatedForce()
    {
        return m_fCurrentVelocity;
    }

    public float GetCalculatedPosition()
    {
        return m_fCurrentPos;
    }
}
