/*
 * Fills the item shop's package rows from a server load request and wires each row's buy button.
 * Start binds Canvas children by position, sends RQLoadItemPackage and passes a non-null response
 * to UpdatePackage; the back button returns to SceneMenu. UpdatePackage hides rows beyond the
 * package list and sets each remaining row's price and click handler. The handler checks the
 * user's diamonds, asks for confirmation, sends RQBuyItemPackage and stores the returned user.
 * With too few diamonds, it offers the diamond shop through ProfilePanel.
 */
using I2.Loc;
using Opencoding.Console;
using Opencoding.Shared;
using UnityEngine;
using UnityEngine.UI;
using static SConnect;

public class SceneShopItem : MonoBehaviour
{
    ItemPackage[] item_packs;
    Transform items;
    
    GameObject member_canvas;
	GameObject member_packages;
	GameObject member_back;

    /// <summary>
    /// Canvas child 2 holds the rows and child 4 the back button; a different child order breaks
    /// both lookups.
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

                    // The stored user is replaced only when the response carries one.
                    if (pResponse.data.user != null)
                        User.Obj(pResponse.data.user);
                }
            },
            true);

		member_back.GetComponent<Button>().onClick.AddListener(() => {
                gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu"); });
    }


    void UpdatePackage(ResponseData data)
    {
        // With no item_package in the first response, item_packs stays null and every row is
        // hidden below.
        if (data.item_package != null)
            item_packs = data.item_package;

        for (int i = 0; i < items.childCount; i++)
        {
            if (item_packs == null || i >= item_packs.Length)
            {
                items.GetChild(i).gameObject.SetActive(false);
                continue;
            }

            // Captured for each row so the handler refers to its own package rather than the
            // loop's final index.
            int pack_id = i;
			            
            // A disabled package keeps its visible row and price, but its button cannot be
            // clicked.
            if (!item_packs[i].enable)
                items.GetChild(i).GetChild(2).GetComponent<Button>().interactable = false;

            items.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
            	// Compares against the package's diamond price at click time; an equal amount is
            	// enough to buy.
            	if (User.Obj().diamond >= item_packs[pack_id].diamonds)
            	{
            		ShowMessageBox.ShowMessage("do_u_want_this_item",
            			null,
            			(ShowMessageBox pMsg) =>
            			{
            				new SConnect(
            					new RQBuyItemPackage(UserSaveGameData.Config.Token, item_packs[pack_id].package_name),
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
                        ProfilePanel.opendiamondshop(GetComponent<SceneManage>());

            			pMsg.Close();
            		}, null, null, (ShowMessageBox pMsg) =>
            		{
            			pMsg.Close();
            		}, "Yes", "No", "OK");
            	}							
            });

            // Writes the diamond price onto the button's first child.
            items.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = item_packs[i].diamonds + "";
		}
    }	
}
