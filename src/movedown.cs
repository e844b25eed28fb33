/*
 * Slides a RectTransform vertically by giving offsetMin and offsetMax the same y, which starts at
 * 3000. While isdown, Update scales that offset by 0.8 each frame until it is at most 1. While
 * isup, it moves 20% of the remaining gap toward 3000 each frame. instancemove jumps straight to
 * the target instead. isdown is checked first.
 */
using UnityEngine;

public class movedown : MonoBehaviour {

	float y=3000;

	float inertia=0.8f;
	public bool isdown=false;
	public bool isup=false;

	
	// Use this for initialization
	void Start () {
		// Both offsets get the same y, so the rect moves without changing size.
		GetComponent<RectTransform>().offsetMax = new Vector2 (0, y);
		GetComponent<RectTransform>().offsetMin = new Vector2 (0, y);
	}

	public void instancemove(){
		if (isdown) {
			
			float distance = GetComponent<RectTransform> ().offsetMax.y;

			distance = 0;
			
			GetComponent<RectTransform> ().offsetMax = new Vector2 (0, distance);
			GetComponent<RectTransform> ().offsetMin = new Vector2 (0, distance);


			if(distance<=1){
				isdown=false;
			}
			
			
		} else if (isup) {
						float distance = GetComponent<RectTransform> ().offsetMax.y;
						
						// The offset is set straight to y, so the check below always clears isup.
						float d = y;
						
			GetComponent<RectTransform> ().offsetMax = new Vector2 (0, d);
			GetComponent<RectTransform> ().offsetMin = new Vector2 (0, d);
						
						if (Mathf.Abs (y - d) < 1) {
								isup = false;
						}
						
						
				}
	}
	// Update is called once per frame
	void Update () {
		if (isdown) {

			float distance = GetComponent<RectTransform> ().offsetMax.y;

			// 3000 becomes 2400, then 1920 and so on, reaching 1 or less after 36 frames.
			distance *= inertia;

			GetComponent<RectTransform> ().offsetMax = new Vector2 (0, distance);
			GetComponent<RectTransform> ().offsetMin = new Vector2 (0, distance);


			if(distance<=1){
				isdown=false;
			}


			} else if (isup) {
						float distance = this.GetComponent<RectTransform> ().offsetMax.y;
						
						// Starting from 0, this gives 600, then 1080, and it stops within 1 of
						// 3000.
						distance = distance * inertia + (1 - inertia) * y;
						
						this.GetComponent<RectTransform> ().offsetMax = new Vector2 (0, distance);
						this.GetComponent<RectTransform> ().offsetMin = new Vector2 (0, distance);
						
						if (Mathf.Abs (y - distance) < 1) {
								isup = false;
						}
						
						
				}
	}
}
