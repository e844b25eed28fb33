/*
 * Pulses the object's X and Y scale in opposite directions on every physics step; while bMove is
 * true it also mirrors X and advances local x by 6.5 units per second.
 */
using UnityEngine;

public class M3Bounce : MonoBehaviour {
	float m_fTime;
	float m_fPosX, m_fPosY, m_fPosZ;
	public bool bMove = false;
	public float adjustZ = -21f;
	void Start () {
		m_fPosX	= gameObject.transform.localPosition.x - .5f;
		m_fPosY	= -gameObject.transform.localPosition.y - 1f;
		m_fPosZ = -5f;
	}

	void FixedUpdate () {
		float fSpeed = 6.5f;

		float fElapsed = Time.deltaTime;
		m_fTime += fElapsed;
		float fMax = .3f;
		if(!bMove) {
			fMax = 1f;
		}
		// The period is fMax seconds (0.3 moving, 1 idle); a quarter period gives X 1.1 and Y 0.9,
		// each then multiplied by 1.5.
		float fSin = Mathf.Sin(6.283191f*(m_fTime/fMax))*.1f;
		float fSizeX = 1f+fSin;
		float fSizeY = 1f-fSin;
		if(bMove) {
			fSizeX = -fSizeX;
			m_fPosX += fSpeed * fElapsed;
		}
		gameObject.transform.localScale = new Vector3(fSizeX*1.5f, fSizeY*1.5f);
		gameObject.transform.localPosition = new Vector3(m_fPosX + 0.5f, -m_fPosY - 1f, adjustZ);
	}
	
	void Update() {

	}
}
