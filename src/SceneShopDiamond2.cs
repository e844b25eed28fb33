using UnityEngine;

public class SceneShopDiamond2 : MonoBehaviour
{
	public delegate void OnShopDoneEvent();

	/// <summary>
	/// The bundle shop is switched off by SceneMenuMatch3.isenablebundleshop: with it off there is
	/// no shop to open, so the callback runs straight away.
	/// </summary>
	public static void gobuydaimond(OnShopDoneEvent pOnShopDone)
	{
		if (!SceneMenuMatch3.isenablebundleshop && pOnShopDone != null)
		{
			pOnShopDone();
		}
	}
}
