using UnityEngine;

public class PlanetRotate : MonoBehaviour {

	[SerializeField]
	private float m_speed;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Spins around the local z axis at m_speed degrees per second, independent of frame rate.
        transform.Rotate(Vector3.forward, m_speed * Time.deltaTime);
	}
}
