/*
 * Bobs the object up and down around its starting local position along a sine wave whose height
 * and cycle length are set in the inspector.
 */
using UnityEngine;

public class flyingtrough : MonoBehaviour {

	private Vector3 fingerStart;
	private Vector3 fingerEnd;

	private Vector3 m_currentPosition;

	private float m_degrees;

	[SerializeField]
	private float m_SwingAmplitude;  

    [SerializeField]
    private float m_SwingPeriod;  

	[SerializeField]
	private float m_MoveDuration;  

    [SerializeField]
    private Vector3 m_StayPosition;  

	// Use this for initialization
	void Start () {
        m_currentPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        float degreesPerSec = 360 / m_SwingPeriod;
        m_degrees += Time.deltaTime * degreesPerSec;
        // Wrapping to 0 through 360 keeps the angle small; with a period of 2 seconds it advances
        // 180 degrees per second.
        m_degrees = Mathf.Repeat(m_degrees, 360);

        float swingRadians = m_degrees * Mathf.Deg2Rad;

        Vector3 swingOffset = new Vector3(0, (m_SwingAmplitude) * Mathf.Sin(swingRadians), 0);

        transform.localPosition = m_currentPosition + swingOffset;
	}
}
