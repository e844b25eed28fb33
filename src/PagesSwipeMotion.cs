/*
 * Keeps a one-dimensional position that settles on one of a list of stop points. The owner calls
 * Update each frame and reads GetCalculatedPosition. Swipes from the gesture checker step the
 * target index by one, drags move the position directly, and a release picks the nearest point. In
 * each case the position then eases onto the target, and JumpToPoint starts the same easing for an
 * in-range index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PagesSwipeMotion
{
    private float m_fCurrentPos = 0;
    private List<float> m_fPointsOfInterest = new List<float>();
    private GestureInputChecker mGestureInputChecker;
    /// <summary>
    /// False while the position is easing toward m_fPointsOfInterest[m_iTargetIndex]; a mouse press
    /// sets it back to true, which freezes the position where it is.
    /// </summary>
    private bool m_bAnimationFinished = true;
    private int m_iTargetIndex = -1;

    public PagesSwipeMotion(GestureInputChecker GestureCheckerInstance)
    {
        mGestureInputChecker = GestureCheckerInstance;
    }

    public List<float> PointsOfInterest 
    { 
        set { m_fPointsOfInterest = value; }
        get { return m_fPointsOfInterest; }
    }

    public bool IsAnimationFinished
    {
        get { return m_bAnimationFinished; }
    }

    public void JumpToPoint(int index)
    {
        if (m_fPointsOfInterest.Count > 0 && index < m_fPointsOfInterest.Count && index >= 0)
        {
            m_iTargetIndex = index;
            m_bAnimationFinished = false;
        }
    }

    /// <summary>
    /// SmoothDamp's running speed, kept between frames and shared by every target.
    /// </summary>
    private float Velocity = 0.0f;
    public void Update()
    {
        if (m_fPointsOfInterest.Count > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_bAnimationFinished = true;
            }

            // The branches are exclusive and checked in priority order: a swipe wins over a drag
            // in the same frame, and easing only advances on frames with no swipe, drag or
            // release.
            if (mGestureInputChecker.IsOnSwipe())
            {
                float direction = mGestureInputChecker.GetLastInputVector().x;
                if (direction < 0)
                {
                    m_iTargetIndex = (m_iTargetIndex > 0) ? m_iTargetIndex - 1 : 0;
                }
                else
                {
                    m_iTargetIndex = (m_iTargetIndex < m_fPointsOfInterest.Count - 1) ? m_iTargetIndex + 1 : m_iTargetIndex;
                }

                m_bAnimationFinished = false;
            }
            else if (mGestureInputChecker.IsOnDrag())
            {
                // The position moves opposite to the input's x component.
                m_fCurrentPos -= mGestureInputChecker.GetLastInputVector().x;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_iTargetIndex = FindNearestPoint();
  
                if (m_iTargetIndex >= 0)
                {
                    m_bAnimationFinished = false;
                }
            }
            else if (!m_bAnimationFinished)
            {
                m_fCurrentPos = Mathf.SmoothDamp(m_fCurrentPos, m_fPointsOfInterest[m_iTargetIndex], ref Velocity, 0.1f);
                // Easing ends only when SmoothDamp returns exactly the target value.
                if (m_fCurrentPos == m_fPointsOfInterest[m_iTargetIndex])
                {
                    m_bAnimationFinished = true;
                }
            }
        }
    }

    private int FindNearestPoint()
    {
        if (m_fPointsOfInterest.Count > 0)
        {
            float distance = float.MaxValue;
            float minAbs = float.MaxValue;
            int index = -1;

            for (int i = 0; i < m_fPointsOfInterest.Count; ++i)
            {
                distance = Mathf.Abs(m_fPointsOfInterest[i] - m_fCurrentPos);

                // Using <= lets a tie go to the later point: with points 0 and 10 and the position
                // at 5, index 1 wins.
                if (distance <= minAbs)
                {
                    minAbs = distance;
                    index = i;
                }
            }

            return index;
        }

        return -1;
    }


    public float GetCalculatedPosition()
    {
        return m_fCurrentPos;
    }

    public int GetCurrentPointIndex()
    {
        return m_iTargetIndex;
    }
}
