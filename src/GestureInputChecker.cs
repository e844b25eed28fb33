using UnityEngine;

/// <summary>
/// Reads the mouse once per frame. A press that moves past a few pixels is a drag; a release soon
/// after the press, far enough sideways, is a swipe, reported on the release frame.
/// GetLastInputVector is the pointer's move this frame while dragging, and the whole move from
/// press to release on a swipe.
/// </summary>
public class GestureInputChecker
{
    private float m_fDragMinDistance = 10.0f;   // pixels
    private float m_fSwipeMinDistance = 50.0f;  // pixels, along x
    private float m_fSwipeMaxTime = 0.3f;       // seconds from press to release

    private int m_nCheckedFrame = -1;
    private bool m_bPressed = false;
    private bool m_bDrag = false;
    private bool m_bSwipe = false;
    private float m_fPressTime = 0;
    private Vector3 m_vPressPos = Vector3.zero;
    private Vector3 m_vLastPos = Vector3.zero;
    private Vector3 m_vLastInput = Vector3.zero;

    public bool IsOnSwipe()
    {
        Check();
        return m_bSwipe;
    }

    public bool IsOnDrag()
    {
        Check();
        return m_bDrag;
    }

    public Vector3 GetLastInputVector()
    {
        Check();
        return m_vLastInput;
    }

    private void Check()
    {
        if (m_nCheckedFrame == Time.frameCount)
            return;
        m_nCheckedFrame = Time.frameCount;

        m_bSwipe = false;
        Vector3 pos = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            m_bPressed = true;
            m_bDrag = false;
            m_fPressTime = Time.time;
            m_vPressPos = pos;
            m_vLastPos = pos;
            m_vLastInput = Vector3.zero;
        }
        else if (m_bPressed && Input.GetMouseButton(0))
        {
            if (m_bDrag)
            {
                m_vLastInput = pos - m_vLastPos;
            }
            else if ((pos - m_vPressPos).magnitude >= m_fDragMinDistance)
            {
                // The drag starts with the whole move since the press.
                m_bDrag = true;
                m_vLastInput = pos - m_vPressPos;
            }
            m_vLastPos = pos;
        }
        else if (m_bPressed)
        {
            m_bPressed = false;
            m_bDrag = false;
            Vector3 move = pos - m_vPressPos;
            if (Time.time - m_fPressTime <= m_fSwipeMaxTime && Mathf.Abs(move.x) >= m_fSwipeMinDistance)
            {
                m_bSwipe = true;
                m_vLastInput = move;
            }
            else
            {
                m_vLastInput = Vector3.zero;
            }
        }
    }
}
