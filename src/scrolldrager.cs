using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Lets a short drag inside a scroll view still press the button under it.
/// </summary>
public class scrolldrager : MonoBehaviour,IBeginDragHandler,IEndDragHandler {
		Vector2 startPos;
		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void OnBeginDrag(PointerEventData data)
		{
				
				startPos = data.position;
		}

		public void OnEndDrag(PointerEventData data)
		{
				var distanceMoved = Vector2.Distance (startPos, data.position);
				// The tap threshold is 1% of screen width, e.g. 10.8 pixels on a 1080-wide screen.
				var dragDistance = 0.01f * Screen.width;
				if (distanceMoved <= dragDistance){
						var g1 = data.pointerPressRaycast.gameObject;
						// Walks up from the pressed object to the nearest ancestor with a Button.
						while(g1 != null && g1.GetComponent<UnityEngine.UI.Button>() == null) {							
								if(g1.transform.parent != null) {
										g1 = g1.transform.parent.gameObject;
								} else {
										g1 = null;
								}
						}
						if(g1 != null && g1.GetComponent<UnityEngine.UI.Button>() != null){							
								g1.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
								Debug.Log("dota4:"+distanceMoved+","+dragDistance +" ::"+g1.name);
								Debug.Log("dota4: invoke"+distanceMoved+","+dragDistance);
						}
				}
		}
}
