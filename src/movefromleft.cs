/*
 * Slides a UI element in from the left. Awake records the layout offsets as the goal and shifts
 * the element left by startdistance. Each FixedUpdate then moves it back by the fraction speed of
 * the remaining distance.
 */
using UnityEngine;

public class movefromleft : MonoBehaviour {

	// Use this for initialization
    Vector2 goaloffsetMax;
    Vector2 goaloffsetMin;
    public float startdistance=100;
    public float speed = .02f;
	void Awake () {
        goaloffsetMax = this.GetComponent<RectTransform>().offsetMax;
        goaloffsetMin = this.GetComponent<RectTransform>().offsetMin;
        this.GetComponent<RectTransform>().offsetMax = new Vector2(goaloffsetMax.x - startdistance, goaloffsetMax.y);
	 this.GetComponent<RectTransform>().offsetMin = new Vector2(goaloffsetMin.x - startdistance, goaloffsetMin.y);
	}
	void Start () {
   
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // At the default speed each step closes 2% of the gap: a 100 unit gap becomes 98, then
        // 96.04, and it shrinks without ever snapping to the goal.
        Vector2 diffoffsetMax = this.GetComponent<RectTransform>().offsetMax * (1.0f-speed) + goaloffsetMax*speed;
        Vector2 diffoffsetMin = this.GetComponent<RectTransform>().offsetMin * (1.0f-speed) + goaloffsetMin*speed;
        this.GetComponent<RectTransform>().offsetMax=diffoffsetMax;
         this.GetComponent<RectTransform>().offsetMin =diffoffsetMin ; 
	}
}
