using UnityEngine;

public class onc : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void gotohell(GameObject target){
		target.SetActive (false);
	}

	/// <summary>
	/// The target must have a movedown component.
	/// </summary>
	public void go_up(GameObject target){
		target.GetComponent<movedown> ().isup = true;
	}
}
