/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class MySourceModel : MonoBehaviour {
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
