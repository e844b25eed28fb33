/*
 * Renders the object named CaptureCamera into an offscreen 600 by 800 image and uploads it as a
 * PNG, either on F9 or when CapturePlayer is called. Start finds that camera and keeps it across
 * scene loads. The capture coroutine then disables the camera and destroys it once the upload
 * finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI; // Required when Using UI elements.

public class ScreenCapture : MonoBehaviour {
    private GameObject OVcamera;
    private int resWidth = 600; 
    private int resHeight = 800;
    void Start()
    {
        OVcamera = GameObject.Find("CaptureCamera");
        DontDestroyOnLoad(OVcamera);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown("f9"))
        {
            FindObjectOfType<UserRotatation>().ResetRotate();
            StartCoroutine(TakeScreenShot());
        }
    }
            

	public void CapturePlayer()
    {
        StartCoroutine(TakeScreenShot());
    }
    
    public IEnumerator TakeScreenShot()
    {
	        // Waiting for the end of the frame lets the current frame finish rendering before the
	        // camera is drawn again.
	        yield return new WaitForEndOfFrame();
	        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
	        Camera ovCam = OVcamera.GetComponent<Camera>();
	        ovCam.targetTexture = rt;
	        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
	        ovCam.Render();
	        // ReadPixels copies from the active render texture, so rt must be active here and is
	        // released only after the copy.
	        RenderTexture.active = rt;
	        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
	        ovCam.targetTexture = null;
	        RenderTexture.active = null;
	        // added to avoid errors
	        Destroy(rt);
	        byte[] bytes = screenShot.EncodeToPNG();
	        Destroy(screenShot);
	        string path = Application.persistentDataPath + "/PlayerCapture.png";
	        Debug.Log(string.Format("Took screenshot to: {0}",path));
	        ovCam.enabled = false;

	        WWWForm form = new WWWForm();
	        form.AddField("frameCount", Time.frameCount.ToString());
	        // The image goes in the form's file field with GameID.ID() as its file name, and the
	        // coroutine resumes after the request completes.
	        form.AddBinaryData("file", bytes, GameID.ID(), "image/png");
	        WWW w = new WWW(all_config.player_char_upload, form);
	        yield return w;

	        if (w.error != null)
	        {
	            Debug.Log(w.error);
	        }
	        else
	        {
	            Debug.Log("Image Uploaded!");
	        }

	        Debug.Log(w.text);
	        w.Dispose();
	        Destroy(OVcamera);
    }
}
