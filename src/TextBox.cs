/*
 * Draws a text field of up to 32 characters, optionally with an 80-pixel title box to its left,
 * and reports edits. Update clears the change flag each frame and the GUI pass sets it when the
 * text differs from before. When bCustomOnGUI is set, the owner calls CustomOnGUI itself and
 * stacks controls using the returned y.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBox : MonoBehaviour 
{
	bool m_bIsChange;
	Rect m_rec = new Rect(0,0,100,20);
	string m_strCurrentSelect = string.Empty;

	public string m_strTitle;
	public bool bCustomOnGUI = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		m_bIsChange = false;
	}

	public Rect rec
	{
		get{
			return m_rec;
		}
		set{
			m_rec = value;
		}
	}

	public bool IsChanged
	{
		get{
			return m_bIsChange;
		}		
		// The setter ignores its value; only the GUI pass sets the flag.
		set{}
	}

	public string SelectedText
	{
		get{
			return m_strCurrentSelect;
		}
		set{
			m_strCurrentSelect = value;
		}
	}

	void OnGUI()
	{
		if( bCustomOnGUI == false)
		{
			CustomOnGUI();
		}
	}

	public float CustomOnGUI()
	{
        // With a title, the field starts 80 pixels right of the rectangle and is 30 + 80 pixels
        // narrower than it.
        if (m_strTitle != null && m_strTitle.Length > 0)
        {
            var temp = m_strCurrentSelect;
            m_strCurrentSelect = GUI.TextField(new Rect(m_rec.x + 80, m_rec.y, m_rec.width - 30 - 80, m_rec.height), m_strCurrentSelect, 32);
            GUI.Box(new Rect(m_rec.x, m_rec.y, 80, m_rec.height), m_strTitle);
            if (string.Compare(temp, m_strCurrentSelect) != 0)
            {
                m_bIsChange = true;
            }

		}
		
		else
		{
			var temp = m_strCurrentSelect;
			m_strCurrentSelect = GUI.TextField( new  Rect(m_rec.x, m_rec.y, m_rec.width-30, m_rec.height), m_strCurrentSelect, 32);
			if (string.Compare(temp, m_strCurrentSelect) != 0) m_bIsChange = true;
		}
		
		// Next free y below this control, e.g. y 0 and height 20 give 30.
		float newY = m_rec.y+m_rec.height+10;

	    return newY;
	}

}
