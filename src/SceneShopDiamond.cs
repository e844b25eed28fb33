using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shop screen for diamond packages: loads them from the server, fills one row per package and
/// buys one through the store. The server records the start (RQstartbuying) and grants the package
/// (RQBuyDiamondPackage) only after the store took the payment.
/// </summary>
public class SceneShopDiamond : MonoBehaviour
{
	// Set by the map's shop button before it opens the shop.
	public static bool istomap2 = false;

	DiamondPackage[] diamond_packs;
	Transform items;

	GameObject member_canvas;
	GameObject member_packages;
	GameObject member_back;

	/// <summary>
	/// Relies on the Canvas child order: child 2 holds the package rows and child 4 is the back
	/// button.
	/// </summary>
	void InitVariableUIObject(GameObject root)
	{
		member_canvas    = root;
		member_packages  = root.transform.GetChild(2).gameObject;
		member_back      = root.transform.GetChild(4).gameObject;
	}

	// Use this for initialization
	void Start()
	{
		InitVariableUIObject(GameObject.Find("Canvas"));
		items = member_packages.transform;

		new SConnect(
			new RQLoadDiamondPackage(UserSaveGameData.Config.Token, IsIos() + ""),
			(ZSResponse pResponse) =>
			{
				if (pResponse.data != null)
				{
					UpdatePackage(pResponse.data);

					if (pResponse.data.user != null)
						User.Obj(pResponse.data.user);
				}
			},
			true);

		member_back.GetComponent<Button>().onClick.AddListener(() => {
			gameObject.GetComponent<SceneManage>().SetNextScene(istomap2 ? "SceneMap" : "SceneMenu");
			istomap2 = false;
		});
	}

	/// <summary>
	/// Rows beyond the package count are hidden; each shown row has a total label, a breakdown
	/// label and a buy button showing the price. Buying needs the store (iap) among the version
	/// table's ways to sell.
	/// </summary>
	void UpdatePackage(ResponseData data)
	{
		diamond_packs = data.diamond_package ?? new DiamondPackage[0];

		for (int i = 0; i < items.childCount; i++)
		{
			if (i >= diamond_packs.Length)
			{
				items.GetChild(i).gameObject.SetActive(false);
				continue;
			}

			int pack_id = i;

			items.GetChild(i).GetChild(1).GetComponent<Text>().text = (diamond_packs[i].diamonds + diamond_packs[i].bonus) + "";
			items.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = diamond_packs[i].diamonds + " + " + diamond_packs[i].bonus;

			if (!diamond_packs[i].enable || (SceneInit.mywaytosale != null && !SceneInit.mywaytosale.iap))
				items.GetChild(i).GetChild(2).GetComponent<Button>().interactable = false;

			items.GetChild(i).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
			items.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
			{
				ShowMessageBox.ShowMessage("DO you want to buy Diamond?",
					null,
					(ShowMessageBox pMsg) =>
					{
						Buy(diamond_packs[pack_id].package_name, pMsg.Close);
					},
					(ShowMessageBox pMsg) =>
					{
						pMsg.Close();
					}, null, "Yes", "No", "OK");
			});

			items.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = diamond_packs[i].price + "";
		}
	}

	public static int IsIos()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 0;
	}

	/// <summary>
	/// Buys a diamond package or a bundle through the store; pOnClose runs when the purchase is
	/// over, paid or not. An unpaid purchase tells the player and grants nothing.
	/// </summary>
	public static void Buy(string package_name, Action pOnClose)
	{
		string token = UserSaveGameData.Config.Token;
		SConnect pConnect = null;
		pConnect = new SConnect(
			new RQstartbuying(token, package_name, IsIos(), Md5Sum(token + package_name)),
			(ZSResponse pResponse) =>
			{
				ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
				builder.AddProduct(package_name, ProductType.Consumable);
				UnityPurchasing.Initialize(new StorePurchase(package_name, pOnClose), builder);
			},
			true,
			(ZSResponse fResponse) =>
			{
				pOnClose?.Invoke();
				pConnect.OnCommonFailedResult(fResponse);
			});
	}

	class StorePurchase : IStoreListener
	{
		string package_name;
		Action onClose;

		public StorePurchase(string package_name, Action onClose)
		{
			this.package_name = package_name;
			this.onClose = onClose;
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			controller.InitiatePurchase(package_name);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Failed();
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			new SConnect(
				new RQBuyDiamondPackage(UserSaveGameData.Config.Token, package_name),
				(ZSResponse pResponse) =>
				{
					if (pResponse.data != null && pResponse.data.user != null)
						User.Obj(pResponse.data.user);

					onClose?.Invoke();
				},
				true);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
		{
			Failed();
		}

		void Failed()
		{
			onClose?.Invoke();
			ShowMessageBox.ShowMessage("purchase_failed", (ShowMessageBox pMsg) =>
			{
				pMsg.Close();
			});
		}
	}

	/// <summary>
	/// MD5 of the UTF-8 bytes of str, as 32 lowercase hex digits.
	/// </summary>
	public static string Md5Sum(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			hash = md5.ComputeHash(bytes);
		}

		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
