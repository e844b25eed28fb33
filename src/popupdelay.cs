/*
 * Hides tohide when this starts and reactivates it after intime seconds, 1.5 by default.
 */
using UnityEngine;
using System.Collections;

public class popupdelay : MonoBehaviour {
    public GameObject tohide;
    public float intime = 1.5f;
	// Use this for initialization
	void Start () {
        tohide.SetActive(false);
        StartCoroutine(ShowAfterDelay());
	}

    IEnumerator ShowAfterDelay()
    {
        
        yield return new WaitForSeconds(intime);
        tohide.SetActive(true);
    }
}
