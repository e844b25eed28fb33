/*
 * Builds dialog boxes from prefabs and routes their button clicks to callbacks supplied by the
 * caller. ShowMessage picks a prefab by message key, or a plain connection box when no callback is
 * given. It then adds this component, stores the callbacks and text keys, and raises the shared
 * sort order so each new box draws above older ones. Unity then calls Start, which finds the
 * buttons by child position, shows only those with a callback, fills their localized labels and
 * wires the clicks. Callbacks receive the box and must call Close themselves; Close plays the out
 * animation and destroys the box half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

/// <summary>
/// Button callback; the argument is the box whose button was clicked, so the handler can close it.
/// </summary>
public delegate void OnAnsBtn(ShowMessageBox pMsg);

public class ShowMessageBox : MonoBehaviour
{
	private float m_fTime;

	private OnAnsBtn m_pAnsLeft, m_pAnsRight, m_pAnsMid,m_pAnsClose;
	private string m_strMessageKey, m_strKeyLeft, m_strKeyRight, m_strKeyMid;

	private GameObject member_btn_close;
	private GameObject member_text;
	private GameObject member_btn_left;
	private GameObject member_text_yes;
	private GameObject member_btn_right;
	private GameObject member_text_no;
	private GameObject member_btn_mid;
	private GameObject member_text_ok;
	/// <summary>
	/// Next canvas sort order, raised by each ShowMessage and lowered by each first Close. It
	/// therefore stays above 10000 while any box is open, which is what HaveShowMessage reports.
	/// </summary>
	public static int sSortOrder = 10000;

	public static bool HaveShowMessage()
	{
		return sSortOrder > 10000;
	}
	private string mforceshow;
	private bool m_bClosed;

	/// <summary>
	/// Relies on a fixed prefab layout: child 1 of the root holds the close button, message text,
	/// and left, right and middle buttons at indices 0 to 4, and each button's label is its child
	/// 0. Reordering the prefab breaks this.
	/// </summary>
	void InitVariableUIObject(GameObject root)
	{
		member_btn_close = root.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject;
		member_text = root.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject;
		member_btn_left = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
		member_text_yes = root.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject;
		member_btn_right = root.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject;
		member_text_no = root.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject;
		member_btn_mid = root.transform.GetChild(1).gameObject.transform.GetChild(4).gameObject;
		member_text_ok = root.transform.GetChild(1).gameObject.transform.GetChild(4).gameObject.transform.GetChild(0).gameObject;
	}

	//Create ShowMessageBox Object
	public static ShowMessageBox ShowMessage(string strMessageKey, OnAnsBtn pAnsMid, OnAnsBtn pAnsLeft = null, OnAnsBtn pAnsRight = null, OnAnsBtn pAnsClose=null, string strLeftTextKey = "Yes", string strRightTextKey = "No", string strMidTextKey = "OK",string forceshow=null)
	{
		GameObject pMessageBox = null;
		// The first three keys choose item-use prefabs whatever callbacks are passed; outofitem1
		// and timeout_2nd also write forceshow straight into a nested text.
		if(strMessageKey.Equals("outofitem1")||strMessageKey.Equals("timeout_2nd")==true)
		{
			var pRes = PrefabLoader.Load("ui/ShowUseItemBox2");
			pMessageBox = Instantiate(pRes) as GameObject;
			pMessageBox.transform.GetChild (1).GetChild (1).GetChild (1).GetChild (0).gameObject.GetComponent<Text>().text = forceshow;
		}
		else if (strMessageKey.Equals ("use_item_to_extend_time2")==true) {
			var pRes = PrefabLoader.Load ("ui/ShowUseItemBox");
			pMessageBox = Instantiate (pRes) as GameObject;
			pMessageBox.transform.GetChild (1).GetChild (1).GetChild (1).GetChild (0).gameObject.GetComponent<Localize> ().SetTerm ("use_item_toextend2");
		}
		else if (strMessageKey.Equals ("use_item_to_extend_time")==true) {
			var pRes = PrefabLoader.Load ("ui/ShowUseItemBox");
			pMessageBox = Instantiate (pRes) as GameObject;
		}
		else if (pAnsLeft == null && pAnsRight == null && pAnsMid == null && pAnsClose == null)
			{
				// With no callback at all the connection prefab is used, and Start later returns
				// without touching it.
				var pRes = PrefabLoader.Load("ui/ShowConnection");
				pMessageBox = Instantiate(pRes) as GameObject;
			}
			else
			{
				var pRes = PrefabLoader.Load("ui/ShowMessageBox");
				pMessageBox = Instantiate(pRes) as GameObject;
			}

		pMessageBox.name = "ShowMessageBox";

		pMessageBox.AddComponent<ShowMessageBox>();
		// The sort order is read before the increment, so the first box gets 10000 and the counter
		// becomes 10001.
		pMessageBox.GetComponent<Canvas>().sortingOrder = sSortOrder++;

		ShowMessageBox pScript = pMessageBox.GetComponent<ShowMessageBox>();
		pScript.m_pAnsLeft = pAnsLeft;
		pScript.m_pAnsRight = pAnsRight;
		pScript.m_pAnsMid = pAnsMid;
		pScript.m_pAnsClose=pAnsClose;
		pScript.m_strKeyLeft = strLeftTextKey;
		pScript.m_strKeyRight = strRightTextKey;
		pScript.m_strKeyMid = strMidTextKey;
		pScript.m_strMessageKey = strMessageKey;
		pScript.mforceshow = forceshow;
		// The box survives scene loads and stays until Close destroys it.
		DontDestroyOnLoad(pMessageBox);
		return pScript;
	}

	public void Close()
	{
		// A second Close of the same box (a tap during the out animation) lowers nothing.
		if (m_bClosed) return;
		m_bClosed = true;
		sSortOrder--;
		gameObject.GetComponent<Animator>().Play("message_box_out");
		StartCoroutine(DelayDestroy());
	}

	IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		if (m_pAnsLeft == null && m_pAnsRight == null && m_pAnsMid == null&&m_pAnsClose==null)
			return;

		InitVariableUIObject(gameObject);

		member_btn_left.SetActive(m_pAnsLeft == null ? false : true);
		member_btn_right.SetActive(m_pAnsRight == null ? false : true);
		member_btn_mid.SetActive(m_pAnsMid == null ? false : true);
		member_btn_close.SetActive(m_pAnsClose==null?false:true);

		string str = m_strMessageKey;
		// On a failed lookup the out value may have been overwritten, so the key itself is put
		// back as the displayed text.
		bool res = LocalizationManager.TryGetTermTranslation(m_strMessageKey, out str);

		if(!res)
		{
			str = m_strMessageKey;
		}

		if(member_text.GetComponent<UnityEngine.UI.Text>() != null)
		{
			member_text.GetComponent<UnityEngine.UI.Text>().text = str;
		}

		str = m_strKeyLeft;
		res = LocalizationManager.TryGetTermTranslation(m_strKeyLeft, out str);

		if(!res)
		{
			str = m_strKeyLeft;
		}

		member_text_yes.GetComponent<UnityEngine.UI.Text>().text = str;

		str = m_strKeyRight;
		res = LocalizationManager.TryGetTermTranslation(m_strKeyRight, out str);

		if(!res)
		{
			str = m_strKeyRight;
		}

		member_text_no.GetComponent<Text>().text = str;
		str = m_strKeyMid;
		res = LocalizationManager.TryGetTermTranslation(m_strKeyMid, out str);

		if(!res)
		{
			str = m_strKeyMid;
		}

		member_text_ok.GetComponent<Text>().text = str;


		// pMsg is this component; each listener passes it so the callback can call Close on it.
		ShowMessageBox pMsg = gameObject.GetComponent<ShowMessageBox>();

		if (m_pAnsLeft != null)
			member_btn_left.GetComponent<Button>().onClick.AddListener(() =>
			{
				m_pAnsLeft(pMsg);
			});

		if (m_pAnsRight != null)
			member_btn_right.GetComponent<Button>().onClick.AddListener(() =>
			{
				m_pAnsRight(pMsg);
			});

		if (m_pAnsMid != null)
			member_btn_mid.GetComponent<Button>().onClick.AddListener(() =>
				{
					m_pAnsMid(pMsg);
				});

		if (m_pAnsClose != null) {
			member_btn_close.GetComponent<Button> ().onClick.AddListener (() => {
				m_pAnsClose (pMsg);
			});
		
		}
	}

	void FixedUpdate()
	{
		m_fTime += Time.deltaTime;
	}


	void Update () {
	}
}
