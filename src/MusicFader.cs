using UnityEngine;

/// <summary>
/// Added to a music object that is being replaced: Stop fades its AudioSource out, then the object
/// is destroyed.
/// </summary>
public class MusicFader : MonoBehaviour
{
	private AudioSource	m_pAudio = null;
	private float		m_fStartVolume = 0;
	private float		m_fFadeTime = 0;
	private float		m_fElapsed = 0;
	private bool		m_bFading = false;

	public void	Stop(float fSeconds)
	{
		m_pAudio = GetComponent<AudioSource>();
		if (m_pAudio != null)
		{
			m_fStartVolume = m_pAudio.volume;
		}
		m_fFadeTime = fSeconds;
		m_fElapsed = 0;
		m_bFading = true;

		if (m_fFadeTime <= 0)
		{
			m_bFading = false;
			Destroy(gameObject);
		}
	}

	void	Update()
	{
		if (!m_bFading) return;

		m_fElapsed += Time.deltaTime;
		if (m_fElapsed >= m_fFadeTime)
		{
			m_bFading = false;
			if (m_pAudio != null) m_pAudio.volume = 0;
			Destroy(gameObject);
			return;
		}

		if (m_pAudio != null)
		{
			m_pAudio.volume = m_fStartVolume * (1.0f - m_fElapsed / m_fFadeTime);
		}
	}
}
