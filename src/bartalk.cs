/*
 * Stores an editable list of serializable messages, each holding an ID, its text and the ID of the
 * message that follows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class bartalk : MonoBehaviour {

	public string bartalk_id;

	[System.Serializable]
	public class bartalk_message
	{
		public string m_strMsgID;
		public string m_strMessage;
		public string m_nextMsgID;
	}
	public List<bartalk_message> m_arMessage = new List <bartalk_message>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void AddNew()
	{
		// The new ID uses the count before adding, so with three entries the fourth becomes
		// "ID_3".
		int id= m_arMessage.Count;
		m_arMessage.Add(new bartalk_message());
		m_arMessage[id].m_strMsgID = "ID_" + id; 
	}
}
