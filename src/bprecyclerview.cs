/*
 * Keeps a scrolling list of fixed-height rows cheap by instantiating only the rows near the
 * visible window under contents, each named by its data index. Subclasses supply getsize and
 * updatedata. init builds the first screen and sizes contents, and Update then destroys rows that
 * left the window and creates the ones that entered it.
 */
using UnityEngine;
using UnityEngine.UI;
public abstract class bprecyclerview :MonoBehaviour {

	public GameObject contents;

	public GameObject childprefab;

	public float childheight;

	protected bprecyclerview(){}


	public abstract void updatedata (int index ,GameObject instance);
	public abstract int getsize();



	void instanceachild(int i){
		var child = Instantiate (childprefab);
		child.SetActive (true);
		child.name = "" + i;
		child.transform.SetParent (contents.transform,false);

		RectTransform rt = child.GetComponent<RectTransform> ();
		// Places row i by its centre; with childheight 100, row 2 sits at y -250.
		rt.localPosition = new Vector2(rt.sizeDelta.x/2 , -childheight/2 - i * childheight); 
		rt.sizeDelta = new Vector2 (rt.sizeDelta.x,childheight);

		updatedata (i , child);
	}


	int minindex;
	int maxindex;
	// Use this for initialization
	public void init () {
		// The window is the first child's height plus one spare row above and one below.
		float windowheight =transform.GetChild(0).gameObject.GetComponent<RectTransform>().rect.height + (childheight*2);
		float startwindowheight = 0;
		for(int index = 0 ; index < getsize() ; index++){



			if (index < minindex) {
				minindex = index;
			}
			if (index > maxindex) {
				maxindex = index;
			}

			instanceachild (index);
			startwindowheight +=  childheight;


			if (startwindowheight > windowheight) {
				break;
			}

		}


		RectTransform rt = contents.GetComponent<RectTransform> ();
		// Sets the full scroll height for all rows, even though only the first screenful exists.
		rt.sizeDelta = new Vector2 (rt.sizeDelta.x, childheight * (getsize()));


	}
	
	// Update is called once per frame
	void Update () {
		RectTransform rt = contents.GetComponent<RectTransform> ();

		float topy = (int)rt.offsetMax.y;
		// Example: childheight 100, a viewport of 500 and an offset of 350 give rows 3 through 10,
		// clamped to getsize()-1; an empty list gives no rows.
		int minitemindex = (int)(topy / childheight);
		int maxitemindex = minitemindex + (int)((transform.GetChild(0).gameObject.GetComponent<RectTransform>().rect.height + (childheight*2)) / childheight);

		Transform rows = contents.transform;

		if (minitemindex < 0) {
			minitemindex = 0;
		}
		if (maxitemindex > getsize()-1) {
			maxitemindex = getsize()-1;
		}

		for(int i=0 ; i < rows.childCount ; i++)
		{
			GameObject c = rows.GetChild (i).gameObject;

			// Row names must stay plain integers, because both find and this loop parse them.
			int index = int.Parse (c.name);
			if (index < minitemindex || index > maxitemindex) {
				// Destroy takes effect after this frame, so child indices in this loop do not
				// shift.
				Destroy (c);
			}
		}

		for (int i = minitemindex; i <= maxitemindex; i++) {

			if(find(i) == 0){
				instanceachild (i);
			}
		}

		minindex = minitemindex ;
			maxindex = maxitemindex;


				
	}



	int find(int index){
		Transform rows = contents.transform;

		for(int i=0 ; i < rows.childCount ; i++)
		{
			GameObject c = rows.GetChild (i).gameObject;

			int nindex = int.Parse (c.name);
			if (nindex == index) {
				return 1;
			}
		}

		return 0;
	}
}
