/*
 * Fades this Image and its first child's Text linearly from their starting alpha to zero over
 * secondisapear seconds, then deactivates the object; reactivating it restarts the fade.
 */
using UnityEngine;
using UnityEngine.UI;
public class disapearinsecond :MonoBehaviour {





	float starttime;
	/// <summary>
	/// -1 marks a value not yet captured, so the full alpha is read only once.
	/// </summary>
	float startalpha=-1;
	float startalphatext=-1;

	public float secondisapear = 1;
	void Start () {


		if (startalpha<0) {
			startalpha = GetComponent<Image> ().color.a;
		}
		if (startalphatext<0) {
			startalphatext = transform.GetChild (0).GetComponent<Text> ().color.a;
		}
		starttime =Time.time;

	}
	
	// Update is called once per frame
	void Update () {
		if (starttime <0) {
			starttime =Time.time;
		}



		float elapsed = Time.time -starttime;

		// Example: secondisapear 1 and 0.25 s elapsed give 0.75 of each starting alpha.
		float percent = 1-(elapsed/secondisapear);


		if (percent<0) {
			percent = 0;
		}

		Color color = GetComponent<Image> ().color;
		Debug.Log (percent);
		GetComponent<Image> ().color = new Color (color.r, color.g, color.b, percent*startalpha);



		color = transform.GetChild (0).GetComponent<Text> ().color;
		transform.GetChild (0).GetComponent<Text> ().color = new Color (color.r, color.g, color.b, percent*startalphatext);

		if (elapsed > secondisapear) {
			//reset

			starttime = -1;
			// starttime is now -1, so Update restarts the timer when the object is enabled again.
			gameObject.SetActive (false);

		}
	}
}
