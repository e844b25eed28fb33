/*
 * Slides a RectTransform vertically by setting offsetMax.y and offsetMin.y to the same value,
 * which keeps its height. Start parks it 3000 units up. Setting isdown eases it toward 0 and isup
 * eases it back toward 3000, one step per frame, while instancemove jumps straight to the target
 * and clears the flag.
 */
using UnityEngine;

public class movedown2 : MonoBehaviour {
    private float y = 3000f;
    private float inertia = .8f;
    public bool isdown = false;
    public bool isup = false;
	// Use this for initialization
	void Start () {
        GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, y);
        GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x,y);
	}
    public void instancemove()
    {
        if(isdown)
        {
            float from = GetComponent<RectTransform>().offsetMax.y;
            float to = 0;
            GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, to);
            GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, to);
            if (to <= 1)
            {
                isdown = false;
            }
        }
        else if (isup)
        {
            float from = GetComponent<RectTransform>().offsetMax.y;
            float to = y;

            GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, to);
            GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, to);
            if (System.Math.Abs(y - to) < 1)
            {
                isup = false;
            }
        }
    }
    public void down()
    {
        isdown = true;
    }
    public void up()
    {
        isup = true;
    }
    // Update is called once per frame
    void Update () {
        // isdown is checked first, so when both flags are set the down move runs and isup waits
        // until it ends.
        if (isdown)
        {
            float from = GetComponent<RectTransform>().offsetMax.y;
            // Each frame keeps 80% of the offset: 3000, 2400, 1920 and so on. After 36 frames it
            // is 1 or less, and it stops there without snapping to exactly 0.
            float to = (from * (inertia));
            GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, to);
            GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, to);
            if (to <= 1)
            {
                isdown = false;
            }
        }
        else if (isup)
        {
            float from = GetComponent<RectTransform>().offsetMax.y;
            // Covers 20% of the remaining gap to y each frame. Starting from 0, the 3000 gap drops
            // under 1 after 36 frames.
            float to = (from * (inertia)) + (1.0f-inertia)*y;

            GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, to);
            GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, to);
            if (System.Math.Abs(y - to) < 1)
            {
                isup = false;
            }
        }
    }
}
