/*
 * Fills the heart shop's package rows from a server load request, and rebuilds them when the
 * language changes. Start binds Canvas children by position, sends RQLoadItemPackage and passes a
 * non-null response to UpdatePackage. UpdatePackage writes each row's amounts, price and buy
 * handler, then caches the response in olddata. Update watches
 * LocalizationManager.CurrentLanguage; on a change it clears unit so the next rebuild reads the
 * unit word afresh from the row's current label, then replays olddata. A purchase goes through a
 * confirm box and RQBuyItemPackage, and the returned user replaces the stored one.
 */
using I2.Loc;
using Opencoding.Console;
using Opencoding.Shared;
using System;
using UnityEngine;
using UnityEngine.UI;
using static SConnect;

public class SceneShopHeart : MonoBehaviour
{
	/// <summary>
	/// Compared with the current language on every frame; any mismatch clears unit, and olddata is
	/// replayed if it is set.
	/// </summary>
	string prev_loc = "Thai";

	HeartPackage[] heart_packs;
	Transform items;

	GameObject member_canvas;
	GameObject member_packages;
	GameObject member_back;

	string unit;
	ResponseData olddata;

	/// <summary>
	/// Relies on the Canvas child order: index 2 holds the package rows and index 4 the back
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
			new RQLoadItemPackage(UserSaveGameData.Config.Token),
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
			gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
		});
	}


	void UpdatePackage(ResponseData data)
	{
		if (data.heart_package != null)
			heart_packs = data.heart_package;

		// With no heart_package in the first response, heart_packs stays null and every row is
		// hidden.
		for (int i = 0; i < items.childCount; i++)
		{
			if (heart_packs == null || i >= heart_packs.Length)
			{
				items.GetChild(i).gameObject.SetActive(false);
				continue;
			}

			// Copied for each iteration so each click handler indexes its own row, not the loop's
			// final value.
			int pack_id = i;

			items.GetChild(i).GetChild(1).GetComponent<Text>().text = (heart_packs[i].energy_bonus + heart_packs[i].energy) + "";

			// The unit is read from the label's existing text before that text is overwritten
			// below, but only while unit is null, that is, on the first fill or after a language
			// change.
			string label = items.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text.Clone() as string;
			if (this.unit == null)
			{
				this.unit = label.Replace("/d", string.Empty);
				this.unit = label.Replace("+", string.Empty);
				this.unit = label.Replace("%", string.Empty);
			}
			// Strips the markers so only the unit word remains; for example, "/d + % Heart"
			// reduces to "Heart".
			this.unit = this.unit.Replace("+", string.Empty);
			this.unit = this.unit.Replace("%", string.Empty);
			this.unit = this.unit.Replace("/d", string.Empty);
			this.unit = this.unit.Replace(" ", string.Empty);


			// Shows base plus bonus; energy 50 and energy_bonus 10 give "50 + 10 Heart", while the
			// amount text above shows the sum, 60.
			label = heart_packs[i].energy + " + " + heart_packs[i].energy_bonus + " " + this.unit;
			items.GetChild(i).GetChild(1).GetChild(0).GetComponent<Text>().text = label;


			if (!heart_packs[i].enable)
				items.GetChild(i).GetChild(2).GetComponent<Button>().interactable = false;

			// Clearing first keeps repeated rebuilds, such as after a language change, from
			// stacking handlers on one button.
			items.GetChild(i).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
			items.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
			{
				// Uses the user's diamonds at click time; an equal amount is enough to buy.
				if (User.Obj().diamond >= heart_packs[pack_id].diamonds)
				{
					ShowMessageBox.ShowMessage("DO you want to buy Heart?",
						null,
						(ShowMessageBox pMsg) =>
						{
							new SConnect(
								new RQBuyItemPackage(UserSaveGameData.Config.Token, heart_packs[pack_id].package_name),
								(ZSResponse pResponse) =>
								{
									User.Obj(pResponse.data.user);
									
									pMsg.Close();
								},
								true);
						},
						(ShowMessageBox pMsg) =>
						{
							pMsg.Close();
						}, null, "Yes", "No", "OK");
				}
				else
				{
					ShowMessageBox.ShowMessage("outofdiamond", (ShowMessageBox pMsg) =>
					{
						GetComponent<SceneManage>().SetNextScene("SceneShopDiamond");

						pMsg.Close();
					}, null, null, (ShowMessageBox pMsg) =>
					{
						pMsg.Close();
					}, "Yes", "No", "OK");
				}							
			});

			items.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = heart_packs[i].diamonds + "";
		}

		// Kept so a language change can re-render the rows without a new request.
		olddata = data;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (LocalizationManager.CurrentLanguage != prev_loc)
		{
			prev_loc = LocalizationManager.CurrentLanguage;
			this.unit = null;
			if (olddata != null)
			{
				UpdatePackage(olddata);
			}
		}

	}
}
