/*
 * Runs a picture picker with three routes, each of which hands its result to the myDelegate of the
 * filesbrowers on the first child and then destroys this object. The second child's buttons choose
 * between the camera and the gallery. The gallery opens the file browser on most platforms, but on
 * Android it calls a native gallery activity and polls its static fields in waitingandroid. The
 * camera panel previews a WebCamTexture, freezes it on the first shutter press and captures on the
 * second, rotating the frame in Update. Several private path handlers deliver either a path alone
 * or a path with a sprite loaded from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.Events;
using System.IO;

public class getpicturecontoller : MonoBehaviour
{
    /// <summary>
    /// Read once in Start to show or hide the camera button.
    /// </summary>
    bool iscamenable = false;
    /// <summary>
    /// Set by VideoPicked and polled by waituntildownloadcomplete, which reads pathx once the flag
    /// turns true.
    /// </summary>
    bool isfin = false;
    string pathx;

    /// <summary>
    /// Delivers only a path, with null sprite and texture, then closes the picker.
    /// </summary>
    private void finloadios(string path)
    {
        if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
        {
            transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(path, null, null);
        }
        Destroy(gameObject);
    }

    IEnumerator waituntildownloadcomplete()
    {
        while (isfin == false)
        {
            // Polls ten times a second, and the wait only ends after VideoPicked has run.
            yield return new WaitForSeconds(0.1f);
        }
        if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
        {
            transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(pathx, null, null);
        }
        isfin = false;
        Destroy(gameObject);
    }

    private void androidv(string path)
    {
        // Only logs the path; nothing is delivered and the picker stays open.
        Debug.Log("ANDROID vdop " + path);

    }

    private void vdop(string path)
    {
        Debug.Log("rentaza500 vdop " + path);

        if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
        {
            transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(path, null, null);
        }
        Destroy(gameObject);
    }

    private void vdobyte(string path)
    {
        UnityEngine.Object prefabblackblock = PrefabLoader.Load("blackblock");
        GameObject cv = Instantiate(prefabblackblock) as GameObject;

        Debug.Log("rentaza500: byte " + path);
        Texture2D texture2D = new Texture2D(200, 200);
        Destroy(cv);
        // Reads the file synchronously, so a missing file throws here before anything is
        // delivered.
        byte[] imageBytes = File.ReadAllBytes(path);
        // LoadImage resizes the 200x200 placeholder texture to the image's own size.
        texture2D.LoadImage(imageBytes);
        // Pixels per unit is the smaller of 100 and the width, so a 64-pixel-wide image gets 64
        // and is one unit wide, while a 1024-pixel one gets 100.
        Sprite mysprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), (100 > texture2D.width) ? texture2D.width : 100);
        mysprite.name = "fin_load";
        if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
        {
            transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(path, mysprite, texture2D);
        }

        Destroy(gameObject);

    }

    private void VideoPicked(string path)
    {
        Debug.Log("---->VideoPicked");
        Debug.Log(path);
        pathx = path; isfin = true;
    }



    bool istaked = false;
    public WebCamTexture mCamera;
    public GameObject plane;
    /// <summary>
    /// The plane's rotation saved when the camera opens; Update applies the camera's rotation angle
    /// on top of it every frame.
    /// </summary>
    public Quaternion baseRotation;


    AndroidJavaClass jc;




    /// <summary>
    /// Returns a new texture the same size as the input, rotated by angle degrees about its center.
    /// Because the source and target sizes match, the centering offsets cancel and each pixel lands
    /// at x + width * y. Corners rotated outside the frame are lost, and uncovered areas stay
    /// transparent.
    /// </summary>
    public static Texture2D RotateImage(Texture2D originTexture, int angle)
    {
        Texture2D to = new Texture2D(originTexture.width, originTexture.height);

        Color32[] targetPixels = to.GetPixels32();
        Color32[] originPixels = originTexture.GetPixels32();


        int originW = originTexture.width;
        int originH = originTexture.height;

        int offsetX = 0;
        int offsetY = 0;

        Color32[] rotPixels = rotateSquare(originPixels, 1.0f * angle * Mathf.Deg2Rad, originTexture);

        for (int y = 0; y < originH; ++y)
        {
            for (int x = 0; x < originW; ++x)
            {
                targetPixels[to.width / 2 - (originW / 2 + offsetX) + x + to.width * (to.height / 2 - originH / 2 + offsetY + y)] = rotPixels[x + y * originW];
            }
        }

        to.SetPixels32(targetPixels);
        to.Apply();

        return to;
    }

    /// <summary>
    /// Works by inverse mapping: for each output pixel it rotates the pixel's offset from the
    /// center by phi and copies the source pixel found there, truncated to an integer. If that
    /// position falls outside the image, the output pixel stays transparent black. With phi at 180
    /// degrees on a 4-pixel-wide image, output column 3 of the middle row takes source column 1.
    /// </summary>
    private static Color32[] rotateSquare(Color32[] arr, float phi, Texture2D originTexture)
    {

        int x, y, i, j;
        float sn = Mathf.Sin(phi);
        float cs = Mathf.Cos(phi);
        // Serves only as a fresh buffer of the right length; the loop below overwrites every
        // entry.
        Color32[] arr2 = originTexture.GetPixels32();
        int W = originTexture.width;
        int H = originTexture.height;
        int xc = W / 2;
        int yc = H / 2;

        for (j = 0; j < H; j++)
        {
            for (i = 0; i < W; i++)
            {
                arr2[j * W + i] = new Color32(0, 0, 0, 0);
                x = (int)(cs * (i - xc) + sn * (j - yc) + xc);
                y = (int)(-sn * (i - xc) + cs * (j - yc) + yc);
                if ((x > -1) && (x < W) && (y > -1) && (y < H))
                {
                    arr2[j * W + i] = arr[y * W + x];
                }
            }
        }
        return arr2;
    }

    /// <summary>
    /// Shows the blackblock overlay while polling the native class's static isfin flag every 0.1
    /// seconds. It then reads imagepath and calls clearhistory before removing the overlay.
    /// </summary>
    IEnumerator waitingandroid()
    {
        UnityEngine.Object prefabblackblock = PrefabLoader.Load("blackblock");
        GameObject cv = Instantiate(prefabblackblock) as GameObject;

        Debug.Log("Androidfaldota: startwaiting");
        bool isf = jc.GetStatic<bool>("isfin");
        while (isf == false)
        {
            isf = jc.GetStatic<bool>("isfin"); Debug.Log("Androidfaldota: waiting...");
            yield return new WaitForSeconds(0.1f);
        }
        string impath = "" + jc.GetStatic<string>("imagepath");
        jc.CallStatic("clearhistory");
        Debug.Log("Androidfaldota: stopwaing" + impath);
        Destroy(cv);
        // When no path came back, nothing is delivered and the picker stays open.
        if (!string.IsNullOrEmpty(impath))
        {
            try
            {
                Texture2D texture2D = new Texture2D(200, 200);
                byte[] imageBytes = File.ReadAllBytes(impath);
                texture2D.LoadImage(imageBytes);
                Sprite mysprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), (100 > texture2D.width) ? texture2D.width : 100);
                mysprite.name = "fin_load";
                if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
                {
                    transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(impath, mysprite, texture2D);
                }

                Destroy(gameObject);
            }
            catch(Exception ex)
            {
                // A read or decode failure is only logged, and the picker stays open.
                Debug.Log("Androidfaldota: exc: "+ex.ToString());
            }
            
        }
    }

    /// <summary>
    /// The delegate is stored on the child browser, so every route here and the browser's own image
    /// rows report to the same receiver.
    /// </summary>
    public void setdelegate(filesbrowers.MyDelegate adelegate)
    {
        transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate = adelegate;
    }

    // Use this for initialization
    void Start()
    {
        gameObject.name = "getpicturecontoller";
        istaked = false;

        WebCamDevice[] devices = WebCamTexture.devices;
        int deviceid = 0;
        // Picks the last camera that is not front-facing, or device 0 if every camera faces the
        // front.
        for (int i = 0; i < devices.Length; i++)
        {
            if (devices[i].isFrontFacing == false)
            {
                deviceid = i;
            }
        }


        if (devices.Length == 0)
        {
            transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
        }

        // From the file browser, the back button returns to the chooser; from anywhere else it
        // closes the picker.
        transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                if (transform.GetChild(0).gameObject.activeSelf)
                {
                    transform.GetChild(2).gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        );

        transform.GetChild(2).GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(

            () =>
            {

               

                // On Android the native gallery activity starts with the current Unity activity
                // and waitingandroid polls for its result; elsewhere the file browser opens.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    jc = new AndroidJavaClass("com.example.velbetec_1010.unitynativeplugin.STARTGALLACT");
                    jc.CallStatic("Call", new object[] { currentActivity });

                    StartCoroutine(waitingandroid());

                }
                else
                {
                    transform.GetChild(2).gameObject.SetActive(false);
                    transform.GetChild(0).gameObject.SetActive(true);
                }


            }

            );

        transform.GetChild(2).GetChild(0).gameObject.SetActive(iscamenable);
        transform.GetChild(2).GetChild(0).gameObject.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                if (devices.Length == 0)
                {
                    return;
                }

                transform.GetChild(2).gameObject.SetActive(false);

                plane = transform.GetChild(3).GetChild(0).gameObject;
                baseRotation = plane.transform.rotation;

                transform.GetChild(3).gameObject.SetActive(true);
                if (mCamera != null)
                {
                    mCamera.Stop();
                }
                // Creates a fresh WebCamTexture each time, after stopping any earlier one, and
                // binds it to the chosen device before Play.
                mCamera = new WebCamTexture();
                mCamera.Stop();
                mCamera.deviceName = devices[deviceid].name;
                plane.GetComponent<RawImage>().material.mainTexture = mCamera;
                mCamera.Play();
            }
            );

        GameObject camerapanel = transform.GetChild(3).gameObject;

        camerapanel.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(
            () =>
            {

                // The retake button hides itself and the pause indicator, then restarts the live
                // preview.
                camerapanel.transform.GetChild(3).gameObject.SetActive(false);
                mCamera.Stop();
                mCamera.Play();
                camerapanel.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

            }
            );

        camerapanel.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(

            () =>
            {
                // The first shutter press pauses on the current frame and shows retake; a second
                // press while paused sets istaked, so Update captures that frame.
                if (mCamera.isPlaying)
                {
                    mCamera.Pause();
                    camerapanel.transform.GetChild(3).gameObject.SetActive(true);
                    camerapanel.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);

                }
                else
                {
                    istaked = true;
                }
            }

            );

        if (devices.Length == 1)
        {
            // With only one camera, the switch button is hidden.
            camerapanel.transform.GetChild(2).gameObject.SetActive(false);
        }

        camerapanel.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(
            () =>
            {

                if (mCamera == null)
                {
                    return;
                }
                mCamera.Stop();
                // Cycles through the devices: with 3 cameras, index 2 wraps back to 0.
                deviceid = (deviceid + 1) % devices.Length;
                mCamera.deviceName = devices[deviceid].name;
                mCamera.Play();

            }
            );

        camerapanel.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // The close button returns to the chooser and stops the camera.
                camerapanel.SetActive(false);
                transform.GetChild(2).gameObject.SetActive(true);
                if (mCamera != null)
                {
                    mCamera.Stop();
                }
            }
            );
    }

    // Update is called once per frame
    void Update()
    {
        /// part of camera /////
        if (mCamera != null)
        {
            if (plane != null)
            {
                // Turns the preview by the camera's reported rotation angle on top of
                // baseRotation.
                plane.transform.rotation = baseRotation * Quaternion.AngleAxis(
                    mCamera.videoRotationAngle,
                    Vector3.back
                );
            }
        }
        if (plane != null && mCamera != null)
        {
            float w = plane.transform.parent.GetComponent<RectTransform>().rect.width;
            // Fits the preview to its parent's width at the camera's aspect ratio, so a width of
            // 800 with a 1280x720 feed gives a height of 450.
            float h = w * mCamera.height / mCamera.width;
            plane.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        }
        /////
        if (istaked == true)
        {
            istaked = false;
            // Copies the paused frame, then rotates it by the negative of the camera's rotation
            // angle.
            Texture2D snap = new Texture2D(mCamera.width, mCamera.height);
            snap.SetPixels(mCamera.GetPixels());
            snap.Apply();

            Texture2D roated = RotateImage(snap, -(mCamera.videoRotationAngle));

            plane.GetComponent<RawImage>().material.mainTexture = null;

            Destroy(snap);


            // Uses the same pixels-per-unit rule as the file loaders, and passes a null path
            // because the picture exists only in memory.
            Sprite mysprite = Sprite.Create(roated, new Rect(0, 0, roated.width, roated.height), new Vector2(0.5f, 0.5f), (100 > roated.width) ? roated.width : 100);
            mysprite.name = "fin_load";
            if (transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate != null)
            {
                transform.GetChild(0).gameObject.GetComponent<filesbrowers>().myDelegate(null, mysprite, roated);
            }

            mCamera.Stop();
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Runs however the picker is destroyed, so the camera is stopped on every route.
    /// </summary>
    private void OnDestroy()
    {
        print("Script was destroyed");
        if (mCamera != null)
        {
            mCamera.Stop();
        }
    }

}
