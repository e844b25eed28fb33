/*
 * Draws an IMGUI dropdown: a box with the current selection, an optional 80-pixel title box, a
 * 30-pixel toggle button and, when expanded, a scroll view with one button per entry. Picking an
 * entry stores it, collapses the list and raises a change flag that this component's next Update
 * clears. CustomOnGUI returns a y coordinate below what it drew so a caller can stack controls.
 * OnGUI calls it itself unless bCustomOnGUI is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dropdown : MonoBehaviour {

	private List<string> m_arListing;
	private List < string> m_arListingDisplay;
	private bool m_bExpand = false;
	private bool m_bIsChange = false;
	private Rect m_rec = new Rect(0, 0, 100, 20);
	public string m_strTitle;
	
	private string m_strCurrentSelect = string.Empty;
	
	// the initial position of the scroll view
	public Vector2 scrollPosition = Vector2.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// IsChanged is only true between the OnGUI pass that made a selection and this reset.
		m_bIsChange = false;
	}

	public Rect rec{
		get{return m_rec;}
		set{ m_rec = value;}
	}

	public bool IsChanged{
		get{return m_bIsChange;}
		set{}
	}
	public string SelectedText{
		get{return m_strCurrentSelect;}
		set{ m_strCurrentSelect = value;}
	}
	public List<string> list{
		get{return m_arListing;}
		set { 
			m_arListing = value; 
			// Assigning a list selects its first entry, and an empty list keeps the previous
			// selection.
			if(m_arListing.Count > 0)
				m_strCurrentSelect = m_arListing[0];
		}
	}

	public bool bCustomOnGUI = false;
	void OnGUI()
	{
		if (bCustomOnGUI == false)
			CustomOnGUI();
	}

	public float CustomOnGUI() 
	{
	
		if(m_arListing == null)
			return 0;
	
		if(m_strTitle!=null && m_strTitle.Length>0)
		{
			// With a title, the title fills the left 80 pixels and the selection box takes the
			// rest minus the toggle; for example, a width of 300 gives a selection box 190 wide
			// starting at x + 80.
			GUI.Box(new Rect(m_rec.x + 80, m_rec.y, m_rec.width  - 30-80, m_rec.height), m_strCurrentSelect);
			GUI.Box(new Rect(m_rec.x, m_rec.y, 80, m_rec.height), m_strTitle);
		}
		else
			GUI.Box(new Rect(m_rec.x, m_rec.y, m_rec.width  - 30, m_rec.height), m_strCurrentSelect);
		if(!m_bExpand)
		{
			if (GUI.Button(new Rect(m_rec.x + m_rec.width  - 30, m_rec.y, 30, m_rec.height), "V")) m_bExpand = true; 
		}
		else 
			if (GUI.Button(new Rect(m_rec.x + m_rec.width  - 30, m_rec.y, 30, m_rec.height), "^")) m_bExpand = false; 

		// When collapsed, the next control can start 10 pixels below the header.
		float fMaxY = m_rec.y + m_rec.height  + 10;
		if(!m_bExpand) return fMaxY;

		// The viewport is ten rows tall under the header, and the content is one row per entry
		// tall and a fixed 400 wide, so longer lists scroll.
		scrollPosition = GUI.BeginScrollView(new Rect(m_rec.x, m_rec.y + m_rec.height, m_rec.width , m_rec.height  * 10), scrollPosition, new Rect (0, 0, 400, m_rec.height  * m_arListing.Count));
		
		for (int nIndex = 0; nIndex < m_arListing.Count ; nIndex++) 
		{
			string str = m_arListing[nIndex];

			// The display list is indexed in step with m_arListing, and the stored selection is
			// always the m_arListing entry.
			if(m_arListingDisplay!=null)
				str = m_arListingDisplay[nIndex];

			if (GUI.Button(new Rect(0, m_rec.height  * nIndex, m_rec.width  - 15, m_rec.height), str)) 
			{
				m_strCurrentSelect = m_arListing[nIndex];
				m_bIsChange = true;
				m_bExpand = false;
			}
			// The returned bottom grows with each row up to index 10, that is y + 11 × height +
			// 30, which is 30 below the ten-row viewport.
			if(nIndex <= 10)
				fMaxY = m_rec.y + m_rec.height  * (nIndex+1) + 30;
		}
		GUI.EndScrollView();
		return fMaxY;
	}

}
