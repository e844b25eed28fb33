/*
 * Destroys a spawned sound object once its clip has played out, i.e. at least the clip length has
 * passed and the source is no longer playing; an object without an AudioSource is destroyed at
 * start.
 */
using UnityEngine;

public class SoundSelfDestroy : MonoBehaviour 
{
	AudioSource ac;
	float m_fTime = 0f;
	// Use this for initialization
	void Start()
    {
		ac = this.gameObject.GetComponent<AudioSource>();
		if (ac == null)
		{
            Debug.LogError("Error Cannot find AudioSource");
            Destroy(this.gameObject);
		}
	}

	void FixedUpdate()
    {
		
	}

	void Update()
	{
		m_fTime += Time.deltaTime;

		// Both checks are needed: the time test stops an early exit before playback begins, and
		// the isPlaying test waits out a source still sounding.
		if( m_fTime >= ac.clip.length && ac.isPlaying == false)
		{
			Destroy(this.gameObject);
		}
	}

}
