/*
 * Destroys its game object after a delay, through either of two independent timers. A positive
 * m_fCountDown set on the component is checked against time summed in FixedUpdate, while CountDown
 * starts a coroutine that waits the given seconds; a count-down of zero leaves only the coroutine
 * path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelfDestroyInTime : MonoBehaviour 
{
	private float m_fTime = 0;
	public float m_fCountDown = 0;	
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void FixedUpdate()
	{
		m_fTime +=Time.deltaTime;

        // Zero or negative disables this timer.
        if(m_fCountDown > 0)
        {
            if (m_fTime > m_fCountDown)
            {
                if (this.gameObject != null)
                {
                    Destroy(this.gameObject);
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	}


    public void CountDown(float fTimeCountDown)
    {
        StartCoroutine(countingdown(fTimeCountDown));
    }

    IEnumerator countingdown(float fTimeCountDown)
    {
        yield return new WaitForSeconds(fTimeCountDown);
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }
}
