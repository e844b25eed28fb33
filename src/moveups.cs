using UnityEngine;

public class moveups : MonoBehaviour {

	public bool isdown=false;

	// Use this for initialization
	void Start () {
		// A pivot of 20 shifts the rect down by 19.5 of its own heights.
		GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 20f);
	}
	
	// Update is called once per frame
	void Update () {
		if(isdown){
			float rate=0.1f;

			float pivotY=GetComponent<RectTransform>().pivot.y;


			// Moves the pivot 10% toward 0.5 each frame; isdown is never cleared.
			pivotY=pivotY*(1-rate)+0.5f*rate;


			GetComponent<RectTransform>().pivot=new Vector2(0.5f,pivotY);

		}
	}
}
