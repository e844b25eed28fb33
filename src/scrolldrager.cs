/*
 * Lets taps on a scroll view still reach its buttons. It records where a drag began, and if the
 * drag ends close by, it walks up from the pressed object to the nearest object with a Button and
 * invokes its click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
				// The tap threshold is 1% of screen width: 10.8 pixels on a 1080-wide screen.
				var dragDistance = 0.01f * Screen.width;
				if (distanceMoved <= dragDistance){
						var target = data.pointerPressRaycast.gameObject;
						while(target != null && target.GetComponent<UnityEngine.UI.Button>() == null) {							
								if(target.transform.parent != null) {
										target = target.transform.parent.gameObject;
								} else {
										target = null;
								}
						}
						if(target != null && target.GetComponent<UnityEngine.UI.Button>() != null){							
								target.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
								Debug.Log("dota4:"+distanceMoved+","+dragDistance +" ::"+target.name);
								Debug.Log("dota4: invoke"+distanceMoved+","+dragDistance);
						}
				}
		}
}
