using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Reward list screen. Reuses a fixed pool of item rows and repositions them while scrolling
/// instead of making one row per reward.
/// </summary>
public class SceneRewards : MonoBehaviour {
	
	private RewardsList[] products;
	private RewardsList sel_product;
	public int shop_amt;

	private Animator anim;
		
	/// <summary>
	/// Each row is content_height tall; list_lower_offset is extra space below the last row.
	/// Example: 5 rewards give shop_amt 5 and height 350*5+230 = 1980.
	/// </summary>
	private const float list_lower_offset = 230; //(pos 0 = sale bnr) Lower value = lower list pos
	private const float content_height = 350; //pop have 350 height

	private Transform[] shopitems;
	public float list_dist;
	public int top_id;
	private RectTransform order_rect;

	GameObject member_canvas;
	GameObject member_scroll_item;
	GameObject member_content_order;

	GameObject member_back;
	private List<Sprite> downloaded = new List<Sprite>(); // the pictures DownloadImage made, released when their row is refilled
	public int temp_list_id = 0; //temp for checking lager size
	public int temp_myorder_id = 0; //temp for checking lager size

	void InitVariableUIObject(GameObject root)
	{
		member_canvas = root;
		member_scroll_item = root.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject;
		member_content_order = root.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject;

		member_back = root.transform.GetChild(3).gameObject;
	}

	void Start()
	{
		InitVariableUIObject(GameObject.Find("Canvas"));
		
		// The pool size is fixed by the rows placed under the content object in the scene.
		shopitems = new Transform[member_content_order.transform.childCount];
		for (int i = 0; i < shopitems.Length; i++){shopitems[i] = member_content_order.transform.GetChild (i);}

		new SConnect(
			new RQGetRewards(UserSaveGameData.Config.Token),
			(ZSResponse pResponse) =>
				{
					if (pResponse.data != null)
					{

					if (pResponse.data.rewards_list != null)
						{
						products = pResponse.data.rewards_list;
						shop_amt = products.Length;
						// order_rect is assigned later in Start, so this depends on the response
						// arriving after Start has finished.
						order_rect.sizeDelta = new Vector2 (0f, content_height * shop_amt + list_lower_offset);
						BuildList (shopitems,products); // feed the list with server
						}

						if (pResponse.data.user != null)
						{
							User.Obj(pResponse.data.user);
						}
					}
				},
			true,
			null,
			null,
			1
		);

		anim = member_canvas.GetComponent<Animator>();

		member_back.GetComponent<Button>().onClick.AddListener(() => {
			gameObject.GetComponent<SceneManage>().SetNextScene("SceneMenu");
		});


		order_rect = member_content_order.GetComponent<RectTransform>();




	}

	void BuildList(Transform[] list, RewardsList[] plist)
	{
		for (int i = 0; i < list.Length; i++)
		{
			if (i >= plist.Length)
			{
				list[i].gameObject.SetActive(false);
			}
			else
			{
				UpdateItem(list[i], plist[i], i);
			}
		}
	}
		
	/// <summary>
	/// Clears the old sprite (releasing a downloaded one) and shows the placeholder child until
	/// DownloadImage replaces them. The id and imgs parameters are not read.
	/// </summary>
	void UpdateItem(Transform item, RewardsList product, int id, string[] imgs = null)
	{
		Sprite old = item.GetChild (0).GetComponent<Image> ().sprite;
		if (downloaded.Remove (old)) { Destroy (old.texture); Destroy (old); }
		item.GetChild (0).GetComponent<Image> ().sprite = null;
		item.GetChild (0).GetChild (0).gameObject.SetActive (true);
		item.GetChild (1).gameObject.SetActive (true);
		item.GetChild (2).gameObject.SetActive (true);

		if (I2.Loc.LocalizationManager.CurrentLanguage.Equals ("English")) {
			item.GetChild (1).GetComponent<Text> ().text = product.title_en;
		} else {
			item.GetChild (1).GetComponent<Text> ().text = product.title_th;
		}

		if (I2.Loc.LocalizationManager.CurrentLanguage.Equals ("English")) {
			item.GetChild (2).GetComponent<Text> ().text = product.desc_en;
		} else {
			item.GetChild (2).GetComponent<Text> ().text = product.desc_th;
		}

		StartCoroutine (DownloadImage(product.pic_url,item.GetChild (0)));
	}

	void Update() // change visible acoordance to list_dist
	{
		list_dist = order_rect.offsetMax.y;
		// Index of the row at the top of the view. Example: a scroll offset of 1000 gives 1000/350
		// = 2.
		top_id = (int)(list_dist / content_height); // current view
		
		// Each frame recycles at most one row, so a fast scroll catches up over several frames.
		if (top_id > temp_list_id) // change current view later when it change max or low view
		{
			if (top_id+4 < shop_amt)
			{
				temp_list_id ++;
				UpperToLower (shopitems,products);
			}

		}
		else if (top_id < temp_list_id) // change current view later when it change max or low view
		{
			if (top_id >= 0)
			{
				temp_list_id --; 
				LowerToUpper (shopitems,products);
			}

		}
	}

	/// <summary>
	/// Moves the first pooled row to one slot below the last and refills it. localPosition.z stores
	/// the row's list index.
	/// </summary>
	void UpperToLower(Transform[] list, RewardsList[] plist) // move visible
	{
		Transform temp = list [0];
		for (int i = 1; i < list.Length; i++)
		{
			if (list[i].localPosition.z > shop_amt-1)
			{
				list [i].gameObject.SetActive (false);
			}
			else
			{
				list [i].gameObject.SetActive (true);
			}
			list[i-1] = list[i];
		}

		// Reads the row that ended up second to last after the shift.
		float newPos = list [list.Length - 2].localPosition.z + 1;
		float ny = -newPos * content_height;
		temp.localPosition = new Vector3(temp.localPosition.x,ny,newPos);

		if (newPos >= shop_amt)
		{
			temp.gameObject.SetActive (false);
		}
		else
		{
			UpdateItem (temp, plist [(int)newPos], (int)newPos);
		}

		list[list.Length - 1] = temp;
	}

	/// <summary>
	/// Mirror of UpperToLower: the last pooled row moves one slot above the first. Indexes below 0
	/// are hidden.
	/// </summary>
	void LowerToUpper(Transform[] list, RewardsList[] plist) // move visible
	{
		Transform temp = list [list.Length - 1];

		for (int i = list.Length - 1; i > 0; i--)
		{
			if (list[i-1].localPosition.z < 0)
			{
				list [i-1].gameObject.SetActive (false);
			}
			else
			{
				list [i-1].gameObject.SetActive (true);
			}
			list[i] = list[i-1];
		}

		float newPos = list [1].localPosition.z - 1;
		float ny = -newPos * content_height;
		temp.localPosition = new Vector3(temp.localPosition.x,ny,newPos);

		if (newPos < 0)
		{
			temp.gameObject.SetActive (false);
		}
		else
		{
			UpdateItem (temp, plist [(int)newPos], (int)newPos);
		}

		list[0] = temp;
	}

	IEnumerator DownloadImage(string url, Transform imageOBJ)
	{
		// The row's list index now; a row refilled with another reward meanwhile, or already given its
		// picture by another download, drops this one.
		float index = imageOBJ.parent.localPosition.z;
		WWW www = new WWW(url);
		yield return www;
		// Delay grows with the parent's world z, which staggers image assignment across rows.
		yield return new WaitForSeconds(imageOBJ.parent.position.z/5); // wait for delay
		if (imageOBJ.parent.localPosition.z != index || imageOBJ.GetComponent<Image>().sprite != null) { www.Dispose(); yield break; }
		Texture2D loaded = www.texture; // each read makes a new texture: read once, released below
		Texture2D texture = new Texture2D(loaded.width, loaded.height, TextureFormat.RGB24, true); // create a new (empty) texture
		Destroy(loaded);
		www.LoadImageIntoTexture(texture); // load the image into the texture
		texture.filterMode = FilterMode.Bilinear;
		Rect rec = new Rect(0, 0, texture.width, texture.height); // create a sprite for the image
		Sprite spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
		downloaded.Add(spriteToUse);
		imageOBJ.GetComponent<Image>().sprite = spriteToUse; // "give the sprite" to the GameObject's Object component so it acts like a sprite image
		imageOBJ.GetChild (0).gameObject.SetActive (false);
		www.Dispose();
		www = null;
	}

}
