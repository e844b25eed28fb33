/*
 * Lays out a horizontal row of UI objects inside a child named "container_a", widening the
 * container as each is added. AddButton offsets each new item by the total width so far and
 * records it, so ResetAndDeleteContent can destroy the whole row and shrink the container back to
 * zero width. Half a second after Start, every click listener on this object's own Button is
 * removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPan : MonoBehaviour 
{
    Vector3 StartPoint;
	Vector3 offset;

	List<GameObject> m_arListUIObject = new List<GameObject>();

	List<float> m_arVelocityList = new List<float>();

	bool bPress=false;
	bool bDrag=false;

	/// <summary>
	/// Total width of all added items, in a 1080-wide layout space.
	/// </summary>
	float contentwidth=0;
	public float ContentWidth
	{
		get
		{
			return contentwidth;
		}
	}
	GameObject m_goPanning=null;

	Button pBtnEnable=null;
	Button pBtnInteract=null;

	void Start () 
    {
		controlWidth = this.gameObject.GetComponent<RectTransform>().rect.width;
		StartCoroutine(RemoveClicking());
	}
    

	public void ResetAndDeleteContent()
	{
		foreach( GameObject go in m_arListUIObject )
		{
			Destroy(go);
		}
		m_arListUIObject = new List<GameObject>();
		contentwidth = 0;
		
		GoContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(contentwidth, GoContainer.GetComponent<RectTransform>().sizeDelta.y);
	}

	public List<GameObject> btnList
	{
		get
		{
			if( m_arListUIObject == null)
			{
				m_arListUIObject = new List<GameObject>();
			}
			return m_arListUIObject;
		}
	}

	public GameObject GoContainer
	{
        
		get
		{
			if( m_goPanning == null)
			{
				m_goPanning = Util.Search(this.gameObject.transform, "container_a").gameObject;
			}
			
			return m_goPanning;
		}
	}

	/// <summary>
	/// fWidth must be given in the same 1080-wide units as contentwidth.
	/// </summary>
	public void AddButton(GameObject btnButton, float fWidth)
	{
		btnButton.transform.SetParent(GoContainer.transform, false);
		btnButton.transform.localScale = new Vector3(1f, 1f,1f);
		
		// Converts the 1080-wide offset to screen pixels, e.g. an offset of 200 on a 540-pixel
		// screen moves the item 100.
		btnButton.transform.Translate(contentwidth/1080*Screen.width, 0, 0);

		contentwidth += fWidth;

		GoContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(contentwidth, GoContainer.GetComponent<RectTransform>().sizeDelta.y);

		m_arListUIObject.Add(btnButton);
	}

	/// <summary>
	/// Removes every onClick listener on this object's Button, including any added by then, such as
	/// the click sound from SceneManage.Start.
	/// </summary>
	IEnumerator RemoveClicking()
	{
		
		yield return new WaitForSeconds(0.5f);

		this.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();		
	}



	float m_fCurrentVelocity = 0;

	float controlWidth=0;


	void Update () 
    {
        
			
	}
}
