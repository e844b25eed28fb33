using UnityEngine;

public class SceneShopDiamond2 : MonoBehaviour
{
	public delegate void OnShopDoneEvent();

	/// <summary>
	/// The bundle shop is switched off by SceneMenuMatch3.isenablebundleshop: with it off there is
	/// no shop to open, so the callback runs straight away. With it on, the bundle on offer is
	/// bought through the same store purchase as the diamond shop, and the callback runs when that
	/// purchase is over.
	/// </summary>
	public static void gobuydaimond(OnShopDoneEvent pOnShopDone)
	{
		if (!SceneMenuMatch3.isenablebundleshop)
		{
			if (pOnShopDone != null)
			{
				pOnShopDone();
			}
			return;
		}

		new SConnect(
			new RQLoadDiamondPackage(UserSaveGameData.Config.Token, SceneShopDiamond.IsIos() + ""),
			(ZSResponse pResponse) =>
			{
				if (pResponse.data != null && pResponse.data.bundles != null && pResponse.data.bundles.Length > 0)
				{
					SceneShopDiamond.Buy(pResponse.data.bundles[0].package_name, () =>
					{
						if (pOnShopDone != null)
						{
							pOnShopDone();
						}
					});
				}
				else if (pOnShopDone != null)
				{
					pOnShopDone();
				}
			},
			true);
	}
}
