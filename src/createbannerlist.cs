/*
 * Fetches a news list from the server and builds one banner page per item in a horizontal
 * ScrollRect, with an indicator dot for each. Each banner image loads on its own coroutine, and
 * items marked as links open their URL when clicked. Start runs doweb only while the static
 * GLOBALSHOW is set, and otherwise hides the canvas. Once doweb sets isready, Update snaps the
 * scroll to the nearest page when it settles, highlights that page's dot and, after 3 seconds
 * without touch, advances a page, wrapping to the first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;


public class createbannerlist : MonoBehaviour {

	public Button okbutton;

	public GameObject canvas;
	public GameObject to_gen;
	public GameObject content;
	public GameObject circlep;
	public GameObject asolidone;
	public GameObject[] circles;
	public ScrollRect mySc;
	private float width;
	private float height;


	private bool isTouching=false;

	private float currents;

	/// <summary>
	/// After isready the scroll is held at 0 for these frames, and the auto-advance timer starts
	/// when the count reaches 1.
	/// </summary>
	private int nframe=3;

	private int numb;

	private float togo;

	private int thisin;

	private int increment=1;

	private bool isready=false;

	private Sprite circle,circle_l;

	/// <summary>
	/// Counts finished image requests, failed ones included, against numb.
	/// </summary>
	int loadedCount=0;
	private bool isloadfin=false;


	private bool start=false;
	private float starttime;

	/// <summary>
	/// Static, so it outlives this instance; doweb clears it after building pages, and later Start
	/// calls then just hide the canvas.
	/// </summary>
	public static bool GLOBALSHOW=true;

	/// <summary>
	/// Strips every backslash, then one leading and one trailing double quote; for example "a\/b"
	/// in quotes becomes a/b.
	/// </summary>
	public static string cleanurl(string img){
		img=img.Replace("\\",string.Empty);
		if(img.StartsWith("\"")){
			img=img.Substring(1,img.Length-1);
		}

		if(img.Length>0 && img[img.Length-1].CompareTo('\"')==0){
			img=img.Substring(0,img.Length-1);
		}
		return img;
	}

	IEnumerator loadmorepic(Image i,string img){

		img=img.Replace("\\",string.Empty);
		if(img.StartsWith("\"")){
			img=img.Substring(1,img.Length-1);
		}

		if(img.Length>0 && img[img.Length-1].CompareTo('\"')==0){
			img=img.Substring(0,img.Length-1);
		}

		print(img);
		print(img);

		WWW www = new WWW(img);

		yield return www;
		if(string.IsNullOrEmpty(www.error)){

			Texture2D texs = www.texture;

			if(texs!=null){
				i.color=new Color(255.0f, 255.0f, 255.0f, 255.0f);
				Sprite mysprite = Sprite.Create(texs, new Rect(0, 0, texs.width, texs.height), new Vector2(0.5f, 0.5f),100);
				i.sprite=mysprite;
			}
		}
		
		// The count goes up whether the download succeeded or not, so isloadfin is set once every
		// request has ended.
		loadedCount++;
		if(loadedCount==numb){
			isloadfin=true;
		}
	}
	private void gotoweb(string link){
		Application.OpenURL(link);
	}

	void setuplink(GameObject go,JSONObject anews){

		string link = anews.GetField ("link").str;
		link=cleanurl(link);

		string isLink=anews.GetField ("is_link").str;
		// Only items with is_link "1" become clickable, and the cleaned link is copied into a
		// local so the listener captures it.
		if(isLink=="1"){
			string locallink=link;
			print ("LOCALLINKSS: "+locallink);
			go.GetComponent<Button>().onClick.AddListener(() => {

				print ("LOCALLINKSS: "+locallink);
				gotoweb(locallink);
			}
			); 

		}else{
			print("LOCALLINKSS: xx "+isLink);
		}

	}

	IEnumerator doweb(){
		string url =server_config.SURL+ "?cmd=GetNews";

		WWWForm form = new WWWForm();
		form.AddField("data","{\"token\":\"" + UserSaveGameData.Config.Token +"\"}");
		WWW www = new WWW( url, form);
		yield return www;
		while(!www.isDone) {
			Debug.Log ("dota2: bannering");
			yield return new WaitForSeconds(0.5f);
		}
		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log(www.error);
			yield break;
		}


		Debug.Log ("dota2: finload");

		if (string.IsNullOrEmpty (www.text)) {
			Debug.Log ("dota2: null text");
			yield break;
		}
		JSONObject js = new JSONObject (www.text);


		// Any status other than 1 aborts without building pages.
		if ((int)(js.GetField ("status").n) != 1) {
			Debug.Log ("dota2: stat1");
			yield break;
		}
		JSONObject newlists = js.GetField ("data").GetField("news_list");
		List<JSONObject> nl=newlists.list;

		numb = nl.Count;
		// An empty list hides the canvas and leaves GLOBALSHOW set.
		if(numb==0){
			Debug.Log ("dota2: zero");
			canvas.SetActive (false);
			yield break;
		}

		{

			GameObject.Find("OKGGX").GetComponent<moveups>().isdown=true;

			circles = new GameObject[numb];

			List< Tuple<GameObject,JSONObject> > pages = new List< Tuple<GameObject,JSONObject> > ();


			for(int i = 0;i < numb; i++){
				
				JSONObject anews = nl [i];
				string img = anews.GetField ("img").str;
				
				GameObject go = Instantiate (to_gen);
				go.transform.SetParent (this.gameObject.transform, false);

				pages.Add(new Tuple<GameObject, JSONObject>(go, anews));

				// The banner Image is taken from the template's second child.
				Image bannerImage = go.gameObject.transform.GetChild (1).gameObject.GetComponent<Image> ();


				StartCoroutine (loadmorepic (bannerImage, img));

				LayoutElement layout = go.GetComponent<LayoutElement> ();
				// Each page is sized to the content rect measured in Awake, so one page fills the
				// viewport.
				layout.minWidth = width;
				layout.minHeight = height;
				layout.preferredWidth = width;
				layout.preferredHeight = height;

			}

			// Links are wired in a second pass, after every page exists.
			for (int i = 0; i < pages.Count; i++) {
				JSONObject news = pages [i].second;
				GameObject page = pages [i].first;

				setuplink (page, news);

			}

			for(int i = 0;i < numb; i++){

				GameObject g = Instantiate (asolidone);
				g.transform.SetParent (circlep.transform,false);

				g.GetComponent<Image>().sprite=circle;
				if(i==0){
					g.GetComponent<Image>().sprite=circle_l;
				}

				circles[i]=g;


			}
			
			currents=0.0f;
			
			isready=true;

			mySc.horizontalNormalizedPosition=0.0f;


			GLOBALSHOW=false;

		}
	}

	void Awake(){

		// Awake runs before Start, so the page size is known before doweb builds pages.
		RectTransform rt = content.gameObject.GetComponent<RectTransform>();

		Vector3[] corners = new Vector3[4];		
		
		width = rt.rect.width;
		height=rt.rect.height;

	}



	// Use this for initialization
	void Start () {
		if (!
			GLOBALSHOW) {
			canvas.SetActive (false);
			return;
	
		}
		okbutton.onClick.AddListener (() => canvas.SetActive (false));



		circle = Resources.Load<Sprite>("Banner/dot_page");
		circle_l= Resources.Load<Sprite>("Banner/dot_page_l");

		StartCoroutine("doweb");

	}

	// Update is called once per frame
	void Update () {


		if (!isready) {
			mySc.horizontalNormalizedPosition=0.0f;
			return;
		}

		if (nframe > 0) {
			mySc.horizontalNormalizedPosition=0.0f;
			nframe--;
			if(nframe==1){
				starttime=Time.time;
			}
			return;
		}

		float currentsx = currents;
		currents = mySc.horizontalNormalizedPosition;

		float velocity = Mathf.Abs (currents -currentsx);

		int lastPage = numb - 1;
		// size is the normalized distance between pages; with 5 pages it is 0.25, so a position of
		// 0.6 rounds 2.4 to page 2.
		float size = 1.0f / lastPage;

		thisin = (int)Math.Round (1.0 * currents / size);



		// Snapping starts once the position moved under 0.01 since last frame with no touch.
		if (velocity<0.01 && Input.touchCount==0 && numb>1 && !start) {

			togo=1.0f*thisin/(lastPage);

			start=true;

		}

		if(start){
			// Each frame covers 40% of the remaining gap; going from 0.3 toward 0.5 gives 0.38,
			// then 0.428, until within 0.01.
			mySc.horizontalNormalizedPosition=togo*0.4f+currents*0.6f;


			float distance = Mathf.Abs(mySc.horizontalNormalizedPosition - togo);

			if(distance<0.01){
				start=false;
			}
		}

		for (int i = 0; i < numb; i++) {
				if(i==thisin){
					circles[i].GetComponent<Image>().sprite=circle_l;
				}else{
					circles[i].GetComponent<Image>().sprite=circle;
				}
			}

		if (Input.touchCount > 0) {
			PointerEventData pointerData = new PointerEventData(EventSystem.current);
			pointerData.position=Input.GetTouch(0).position;

			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerData, results);

			if (results.Count > 0){
				
				if(results[0].gameObject.tag=="bannx"){
                    Debug.Log("VHITSOME");
				}
			}

			// Any touch restarts the 3-second auto-advance wait.
			starttime=Time.time;

		} else if(Input.touchCount==0 && numb>1){
			float timepassed=Time.time-starttime;
			if(timepassed>=3.0f){
				starttime=Time.time;
			
				int newx=thisin+increment;
				// Advancing past the last page jumps the scroll back to 0 and targets page 0.
				if(newx>lastPage){
					newx=0;
					increment=1;
					mySc.horizontalNormalizedPosition=0.0f;
				}
				if(newx<0){
				}
				togo=1.0f*newx/(lastPage);
				
				start=true;
			}

		}

	}


	void releasethekraken(){


	}


	/// <summary>
	/// Pairs each created page with its news item for the link-wiring pass.
	/// </summary>
	public class Tuple<T1,T2>{
		internal Tuple(T1 f,T2 s){
			first=f;
			second=s;
		}

		public T1 first{ get; set; }

		public T2 second{ get; set; }
	}
}
