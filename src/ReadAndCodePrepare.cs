/*
 * Adds up elapsed time each fixed step in m_fTime and does nothing else.
 */
using UnityEngine;

public class ReadAndCodePrepare : MonoBehaviour
{
	float m_fTime = 0;
	
	void Start ()
	{
	}
		
	void FixedUpdate ()
	{
		m_fTime += Time.deltaTime;
	}
		
	
	void Update ()
	{
	}
}
