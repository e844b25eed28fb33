/*
 * Sends game requests to the server and routes the replies to callbacks. Each RequestBase subclass
 * supplies its endpoint through SURL and a label through ConnectionName, and its public properties
 * become the JSON body. Creating an SConnect builds a persistent GameObject carrying an
 * SConnectObj. On Start that object posts the JSON, waits for the reply, decodes it as a
 * ZSResponse and calls the success, failed or error delegate. Transport errors are retried up to
 * m_nNumRetry times, and every finishing path ends in DestroyConnection.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Base for every request. The default ToJson serializes the runtime object, so the subclass's
/// public properties are what gets sent.
/// </summary>
public class RequestBase {
	
	#region Common
	public RequestBase()
	{

	}
	public virtual string ToJson ()
	{
		return JsonConvert.SerializeObject(this);
	}
	public static string JSonBuild(RequestBase pRequestObj) 
	{
		return pRequestObj.ToJson();
	}
	public virtual string ConnectionName() 
	{
		return string.Empty;
	}
	/// <summary>
	/// Returns an empty string and logs an error unless overridden; SConnect reads it once in its
	/// constructor, and the post goes to whatever it returned.
	/// </summary>
	public virtual string SURL() { 
		UnityEngine.Debug.LogError("Must be Implement URL Return");
		return string.Empty; } 	/// Connect URL
	
	#endregion
	
}


/// <summary>
/// Success and failed callbacks both receive the decoded ZSResponse; the error callback gets only
/// text, since it runs when no usable response exists.
/// </summary>
public delegate void OnConnectionSuccessResult(ZSResponse pResponse);
public delegate void OnConnectionFailedResult(ZSResponse pResponse);
public delegate void OnConnectionError(string strErrorMessage);

public class SConnect
{
	public GameObject m_pGO = null;
	public RequestBase m_pRequest;
	/// <summary>
	/// Set true when a post starts and false once a reply has arrived and been decoded.
	/// </summary>
	public bool m_bNowConnecting = false;
	/// <summary>
	/// m_nNumRetry is the number of extra attempts allowed after transport errors, and m_nRetrying
	/// counts those used; with the default 1 a request is tried at most twice.
	/// </summary>
	public int m_nNumRetry = 0;
	public int m_nRetrying = 0;
	public bool m_bBlockUI = false;
	
	public OnConnectionSuccessResult m_pEventSuccess = null;
	public OnConnectionFailedResult m_pEventFailed = null;
	public OnConnectionError m_pEventError = null;

	private ShowMessageBox		m_pShowMessage = null;

	public SConnect(RequestBase pRequest, OnConnectionSuccessResult pEventSuccess = null, bool bBlockUI = true, OnConnectionFailedResult pEventFailed = null, OnConnectionError pEventError = null, int nNumRetry = 1)
	{
		m_bBlockUI = bBlockUI;
		m_pEventSuccess = pEventSuccess;
		m_pEventFailed = pEventFailed;
		m_pEventError = pEventError;

		// Null failed or error handlers are replaced by the common ones, so those outcomes still
		// show the player a message box.
		if (m_pEventFailed == null) {
			m_pEventFailed = new OnConnectionFailedResult(OnCommonFailedResult);
		}
		if (m_pEventError == null) {
			m_pEventError = new OnConnectionError(OnCommonErrorResult);
		}

		m_nNumRetry = nNumRetry;

		m_pRequest = pRequest;
		
		/// Client Connect Object
		m_pGO = new GameObject("[SConnect: " + pRequest.ConnectionName() + "]");
		// Fields are set right after AddComponent; this works because Unity calls Start, which
		// begins the post, only later, before the object's first frame update.
		m_pGO.AddComponent<SConnectObj>();
		m_pGO.GetComponent<SConnectObj>().SURL = m_pRequest.SURL(); 
		m_pGO.GetComponent<SConnectObj>().m_pConnect = this; 
		
		// Keeps the connection alive through scene changes, including those that the common
		// failure handler triggers.
		GameObject.DontDestroyOnLoad(m_pGO);

		// The empty box exists only when bBlockUI is set, and DestroyConnection closes it when the
		// request ends.
		if (m_bBlockUI) {
			m_pShowMessage = ShowMessageBox.ShowMessage(string.Empty, null, null, null, null, "Yes", "No", "OK");
		}
	}
	public void OnCommonFailedResult(ZSResponse pResponse)
	{
		// Uses the English text unless the saved language is exactly "Thai".
		string strDisplayMessage = pResponse.friendly_msg_en;
		if (UserSaveGameData.Config.Language.CompareTo("Thai") == 0) {
			strDisplayMessage = pResponse.friendly_msg_th;
		}

		/* Common Condition Results (Example)*/
		if (pResponse.error_name == "no_energy") {
			// An error_name of "no_energy" gets a two-button box whose first button opens the
			// heart shop scene; its text is the literal "no_energy" rather than strDisplayMessage.
			ShowMessageBox.ShowMessage("no_energy", null,
				(ShowMessageBox pMsg) => { // Btn1 Result.
					SceneManager.LoadScene("SceneShopHeart"); 
					pMsg.Close();   
				},				
				(ShowMessageBox pMsg) => {  // Btn2 Result.
					pMsg.Close();   
				});
		}
		else {
			// Any other failure shows the localized text with one button, which loads the title
			// scene before closing when error_code is 6.
			ShowMessageBox.ShowMessage(strDisplayMessage,
				(ShowMessageBox pMsg) => { // Btn1 Result.
					if (pResponse.error_code ==6 ) // token expird.
					{
						SceneManager.LoadScene("SceneTitle");   
					}
					pMsg.Close();   
				});
		}


	}
	/// <summary>
	/// Ignores strErrorMessage and shows the same "JSonParsingError" box for both parse failures
	/// and exhausted network retries.
	/// </summary>
	public void OnCommonErrorResult(string strErrorMessage)
	{
		ShowMessageBox.ShowMessage("JSonParsingError", 
				(ShowMessageBox pMsg) => { // Btn1 Result.
					pMsg.Close();   
				});
	}

	/// <summary>
	/// Closes the blocking box only when bBlockUI is set, which is when the constructor created it,
	/// then destroys the carrier GameObject.
	/// </summary>
	public void DestroyConnection()
	{
		if (m_bBlockUI) {
			m_pShowMessage.Close();
		}
		if (m_pGO != null) {
			GameObject.Destroy(m_pGO);
		}
	}
}
public class SConnectObj : MonoBehaviour
{
	public SConnect m_pConnect = null;

	private float m_fTime;
	public string SURL = string.Empty;
	
	public string ErrorResult = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		ConnectToServer();
	}
	
	/// <summary>
	/// Accumulates elapsed time; inside FixedUpdate, Time.deltaTime returns the fixed timestep.
	/// </summary>
	void FixedUpdate ()
	{
		m_fTime += Time.deltaTime;
	}
	
	public void ConnectToServer()
	{
		WWWForm form = new WWWForm();
		// The whole request travels as one JSON string in the "data" form field, which makes WWW
		// send a POST.
		form.AddField("data", RequestBase.JSonBuild(m_pConnect.m_pRequest));
		WWW www = new WWW(SURL, form);
		
		Debug.Log(m_pConnect.m_pRequest.ConnectionName() + " Connection Start");
		
		m_pConnect.m_bNowConnecting = true;
		
		StartCoroutine(ConnectionFinishing(www));
	}
	
	IEnumerator ConnectionFinishing(WWW www)
	{
		yield return www;

		if (www.error == null)
		{
			Debug.Log ("server result :: " + www.text);
			
			// Only a transport-level success reaches here. A reply that decodes to null goes to
			// the error delegate, a status other than 1 to the failed delegate, and status 1 to
			// the success delegate.
			ZSResponse pResult = ZSResponse.Decode(www.text);
			m_pConnect.m_bNowConnecting = false;
			
			if (pResult == null) { // Error Parsing 
				if (m_pConnect.m_pEventError != null) {
					m_pConnect.m_pEventError(m_pConnect.m_pRequest.ConnectionName() + " Error Parsing JSon : " + www.text );
				}
			}
			else if ( pResult.status != 1 )
			{
				Debug.Log (m_pConnect.m_pRequest.ConnectionName() + " Connection Failed : " + pResult.friendly_msg_en + " : " + pResult.debug_desc);
				if (m_pConnect.m_pEventFailed != null) {
					m_pConnect.m_pEventFailed(pResult);
				}
			}
			else 
			{
				Debug.Log (m_pConnect.m_pRequest.ConnectionName() + " Connection Successfully");
				if (m_pConnect.m_pEventSuccess != null) {
					m_pConnect.m_pEventSuccess(pResult);
				}
			}
			
			m_pConnect.DestroyConnection();
		}
		else 
		{
			string strErrorText = www.error;
			
			Debug.Log (m_pConnect.m_pRequest.ConnectionName() + " Connection Error: " + strErrorText);

			ErrorResult = m_pConnect.m_pRequest.ConnectionName () + " Connection Error: " + strErrorText;
			
			// A retry reuses this component by posting again and starting a new coroutine. With
			// m_nNumRetry 1, the first error raises m_nRetrying to 1 and reposts, and a second
			// error finds 1 < 1 false and reports ErrorResult.
			if (m_pConnect.m_nRetrying < m_pConnect.m_nNumRetry)
			{
				m_pConnect.m_nRetrying++;
				ConnectToServer();
			}
			else 
			{
				if (m_pConnect.m_pEventError != null) {
					m_pConnect.m_pEventError(ErrorResult);
				}
				
				m_pConnect.DestroyConnection();
			}
		}
	}
}



/*-----------------------------------------------------------------------------------------*/
/*-----------------------------------------------------------------------------------------*/
/*-----------------------------------------------------------------------------------------*/
/*-----------------------------------------------------------------------------------------*/

public class RQRegister : RequestBase  {
	/// <summary>
	/// Property names are the JSON keys, so renaming one changes what the server receives; gender
	/// and birthdate are sent as JSON numbers.
	/// </summary>
	public RQRegister( 		
						string UserName,
						string Email,
						string Password,
						string FBID,
						string FBImg,
						int Gender,
						int Birthdate,
						string _token )
	{
		username = UserName;
		email = Email;
		password	= Password;
		fbid = FBID;
		fbimg = FBImg;
		gender = Gender;
		birthdate = Birthdate;
		token = _token;
	}	

	public string username { get; set; }	
	public string email { get; set; }
	public string password { get; set; }
	public string fbid { get; set; }
	public string fbimg { get; set; }
	public string token { get; set; }
	public int gender { get; set; }
	public int birthdate { get; set; }
	
	
	public override string SURL() { return server_config.SURL_Register; } 
	public override string ConnectionName() { return "RQRegister"; }	
}


public class RQLoginWithEmail : RequestBase  {
	
	/// <summary>
	/// Copies server_config.client_version at construction and sends it as game_version alongside
	/// the credentials.
	/// </summary>
	public RQLoginWithEmail(  string Email,
	                        string Password )
	{
		email = Email;
		password	= Password;
		game_version = server_config.client_version;
	}	
	
	public string email { get; set; }
	public string password { get; set; }
	public string game_version { get; set; }	
	
	public override string SURL() { return server_config.SURL_LoginWithEmail; } 
	public override string ConnectionName() { return "RQLoginWithEmail"; }	
}


public class RQLoginWithFBID : RequestBase
{
	public RQLoginWithFBID(string FBID)
	{
		fbid = FBID;
	}
	public string fbid { get; set; }
	public override string SURL () { return server_config.SURL_LoginWithFBID; }
	public override string ConnectionName() { return "RQLoginWithFBID";}
}
public class RQFBIDInSystem : RequestBase
{
	public RQFBIDInSystem(string FBID)
	{
		fbid = FBID;
	}
	public string fbid { get; set; }
	public override string SURL () { return server_config.SURL_FBIDInSystem; }
	public override string ConnectionName() { return "RQFBIDInSystem";}
}


public class RQValidateToken : RequestBase {
	public RQValidateToken( 		string Token )
	{
		token = Token;
		game_version = server_config.client_version;
	}	
	public string token { get; set; }
	public string game_version { get; set; }
	
	public override string SURL() { return server_config.SURL_ValidateToken; } 
	public override string ConnectionName() { return "RQValidateToken"; }	
}

public class RQstartbuying : RequestBase {
	public RQstartbuying( 		string token_,
	                     string packageid_,
	                     int isios_,
	                     string sig_ )
	{
		token = token_;
		packageid = packageid_;
		isios = isios_;
		sig = sig_;
	}	
	public string token { get; set; }
	public string packageid { get; set; }
	public int isios { get; set; }
	public string sig { get; set; }
	
	public override string SURL() { return server_config.SURL_startbuying; } 
	public override string ConnectionName() { return "RQstartbuying"; }	
}
public class RQcreateguest : RequestBase {
	public RQcreateguest( string Token,
	                     	string _username,
	                     	int tokenerror_)
	{
		token = Token;
		username = _username;
		tokenerror = tokenerror_;
	}	
	public string token { get; set; }
	public string username { get; set; }
	public int tokenerror { get; set; }
	
	public override string SURL() { return server_config.SURL_createguest; } 
	public override string ConnectionName() { return "RQcreateguest"; }	
}


public class RQGetAllRank : RequestBase {
	
	public RQGetAllRank( 		string Token )
	{
		token = Token;
	}			
	public string token { get; set; }
	
	public override string SURL() { return server_config.SURL_GetAllRank; } 
	public override string ConnectionName() { return "RQGetAllRank"; }
}


public class RQacceptmission : RequestBase
{
	public RQacceptmission( string Token, int missionid)
	{
		token = Token;
		mission_id = missionid;
	}			
	public string token { get; set; }
	public int mission_id { get; set; }
	
	public override string SURL() { return server_config.SURL_acceptmission; } 
	public override string ConnectionName() { return "RQacceptmission"; }
	
}
public class RQloadmission : RequestBase
{
	public RQloadmission( string Token)
	{
		token = Token;
	}			
	public string token { get; set; }

	public override string SURL() { return server_config.SURL_loadmission; } 
	public override string ConnectionName() { return "RQloadmission"; }
}
public class RQstopsupport : RequestBase
{
	/// <summary>
	/// With no properties, this request serializes to an empty JSON object, "{}".
	/// </summary>
	public RQstopsupport()
	{
	}

	public override string SURL() { return server_config.SURL_stopsupport; } 
	public override string ConnectionName() { return "RQstopsupport"; }	
}
