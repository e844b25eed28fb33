using UnityEngine;
using UnityEngine.UI;
public class disapearinsecond :MonoBehaviour {





	float starttime;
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



		float dt = Time.time -starttime;

		float percent = 1-(dt/secondisapear);


		if (percent<0) {
			percent = 0;
		}

		Color ss = GetComponent<Image> ().color;
		Debug.Log (percent);
		GetComponent<Image> ().color = new Color (ss.r, ss.g, ss.b, percent*startalpha);



		ss = transform.GetChild (0).GetComponent<Text> ().color;
		transform.GetChild (0).GetComponent<Text> ().color = new Color (ss.r, ss.g, ss.b, percent*startalphatext);

		if (dt > secondisapear) {
			//reset

			starttime = -1;
			gameObject.SetActive (false);

		}
	}
}
