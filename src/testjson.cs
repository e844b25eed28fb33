/*
 * Parses a fixed receipt-shaped JSON string and logs its signature field twice, once through
 * ToString and once through the str field.
 */
using UnityEngine;

public class testjson : MonoBehaviour {

		// Use this for initialization
		void Start () {
				string receiptString = "{\"json\":\"{\\\"packageName\\\":\\\"com.jalnenix.dinomonster\\\",\\\"productId\\\":\\\"belberex.dino.dp_01\\\",\\\"purchaseTime\\\":1488359111752,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"PURCHASE_TOKEN_PLACEHOLDER\\\"}\",\"signature\":\"SIGNATURE_PLACEHOLDER\"}";
				var i = new JSONObject (receiptString);
				Debug.Log (i.GetField ("signature").ToString ());
				Debug.Log (i.GetField ("signature").str);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

}
