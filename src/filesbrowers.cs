/*
 * Lists the folders and image files of one directory as buttons in a scrolling list. It starts
 * from the Android camera folder when external storage is mounted, and from the app data path
 * otherwise. Setting isrefresh makes Update rebuild the list on the next frame; folder buttons and
 * the up button change dI and set it, and the scroll position resets one frame after each rebuild.
 * Image rows show the loading sprite until loadmorepic2 swaps in each picture in turn. Clicking an
 * image row hands its path, sprite and texture to myDelegate and destroys this object's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;


public class filesbrowers : MonoBehaviour
{
    private string location = string.Empty;
    /// <summary>
    /// Receives the picked file and is invoked only when non-null; getpicturecontoller assigns it
    /// through setdelegate.
    /// </summary>
    public MyDelegate myDelegate;
    /// <summary>
    /// Starts true so that the first Update builds the list for the starting folder.
    /// </summary>
    private bool isrefresh = true;
    /// <summary>
    /// Each file's extension is compared case-insensitively with these, so a file ending in .JPG
    /// also matches.
    /// </summary>
    private string[] extensions = { ".jpg", ".jpeg", ".png", ".bmp" };
    public Sprite loading;
    private DirectoryInfo dI;
    public GameObject itemprefab;
    public Transform content;
    private bool settozero = false;

    public delegate void MyDelegate(string path, Sprite sprite, Texture2D text);
    private void Start()
    {
        location = Application.dataPath;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment");
            if (jc.CallStatic<String>("getExternalStorageState") == "mounted")
            {
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
                location = jo.Call<String>("getAbsolutePath") + "/DCIM/";
            }
        }

        // DirectoryInfo throws on a malformed path, and the app data path is then used instead.
        try
        {
            dI = new DirectoryInfo(location);
        }
        catch (Exception e)
        {
            Debug.LogException(e, this);
            location = Application.dataPath;
            dI = new DirectoryInfo(location);
        }

        // Rows are parented under the first grandchild, and any value assigned to content in the
        // inspector is replaced here.
        content = transform.GetChild(0).GetChild(0);

        transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The up button does nothing at a root folder, where Parent is null.
            if (dI.Parent != null && dI.Parent.Exists)
            {
                dI = dI.Parent;
                isrefresh = true;
            }
        });
    }


    private void refresh()
    {
        Debug.Log("now u r in " + dI.FullName);
        try
        {
            // Destroy only takes effect at the end of the frame, so removing children here does
            // not disturb this loop over the transform.
            foreach (Transform child in content.transform)
            {
                // A picture loaded for a row (not the loading sprite nor the prefab's own) goes with it.
                Sprite loaded = child.GetComponent<Image>().sprite;
                if (loaded != loading && loaded != itemprefab.GetComponent<Image>().sprite)
                {
                    Destroy(loaded.texture);
                    Destroy(loaded);
                }
                GameObject.Destroy(child.gameObject);
            }
            foreach (DirectoryInfo subDI in dI.GetDirectories())
            {
                GameObject go = GameObject.Instantiate(itemprefab);
                go.SetActive(true);
                go.name = subDI.Name;
                go.transform.SetParent(content.transform, false);
                go.transform.GetChild(0).gameObject.GetComponent<Text>().text = subDI.Name;
                // Copying to a fresh variable on each iteration gives each button's lambda its own
                // folder.
                var itemtemp = subDI;
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    dI = itemtemp;
                    isrefresh = true;
                });
            }
            loading.name = "_loading_555";
            // imgs and paths are filled in step, so loadmorepic2 receives two lists of equal
            // length and matching order.
            List<Image> imgs = new List<Image>();
            List<string> paths = new List<string>();
            foreach (FileInfo n in dI.GetFiles())
            {
                for (int i = 0; i < extensions.Length; i++)
                    if (n.Extension.Equals(extensions[i], StringComparison.OrdinalIgnoreCase))
                    {
                        Debug.Log("pathex : " + n.Extension);
                        GameObject go = GameObject.Instantiate(itemprefab);
                        go.SetActive(true);
                        go.name = n.Name;
                        go.transform.SetParent(content.transform, false);
                        go.transform.GetChild(0).gameObject.GetComponent<Text>().text = n.Name; ;
                        // The row keeps this sprite until loadmorepic2 replaces it with the file's
                        // picture.
                        go.GetComponent<Image>().sprite = loading;
                        string fullname = n.FullName;
                        imgs.Add(go.GetComponent<Image>());
                        paths.Add(fullname);
                        // A row clicked before its picture has loaded still holds the loading
                        // sprite, and the delegate receives that sprite and its texture.
                        go.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            if (myDelegate != null)
                            {
                                myDelegate(fullname, go.GetComponent<Image>().sprite, go.GetComponent<Image>().sprite.texture);
                            }

                            // When this browser is the first child of getpicturecontoller, this
                            // destroys the whole picker.
                            Destroy(transform.parent.gameObject);
                        });
                    }
            }

            // Starts only after every row exists; folders come first, then images in the order
            // GetFiles returned them.
            StartCoroutine(loadmorepic2(imgs, paths));

        }
        catch (Exception e)
        {
            // Listing can throw, for example on a folder without read access, and the browser then
            // climbs to the parent and rebuilds. At a root with no parent it stays put, keeping
            // whatever rows were already added.
            Debug.LogException(e, this);
            if (dI.Parent != null && dI.Parent.Exists)
            {
                dI = dI.Parent;
                isrefresh = true;
            }
        }

    }


    /// <summary>
    /// Loads images one at a time, each after the previous finishes. images and paths must match in
    /// length and order. An exception stops the remaining loads.
    /// </summary>
    public static IEnumerator loadmorepic2(List<Image> images, List<string> paths)
    {
        int id = 0;
        for (; id < images.Count; id++)
        {
            string img = paths[id];
            Image i = images[id];

            // Each file is read through a file URL, and the yield waits for this load to finish
            // before the next one starts.
            WWW www = new WWW("file://" + img);
            yield return www;
            try
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Texture2D texs = www.texture;
                    if (texs != null)
                    {
                        i.color = new Color(255, 255, 255, 255);
                        // The pivot is at the center with 100 pixels per unit, so a 300x200
                        // texture becomes a sprite 3 by 2 units in size.
                        Sprite mysprite = Sprite.Create(texs, new Rect(0, 0, texs.width, texs.height), new Vector2(0.5f, 0.5f), 100);

                        if (i != null)
                        {
                            i.sprite = mysprite;
                        }


                    }

                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                // Stops all later images, which keep showing the loading sprite.
                break;
            }
            finally
            {
                // Runs after success, after an error and on break alike.
                www.Dispose();
            }

        }

    }



    public delegate void onPicloaded(Texture2D tex);

    /// <summary>
    /// Single-image form of loadmorepic2 with an optional callback. The callback fires whenever the
    /// request had no error, even if the texture is null; on an error only a log line is written.
    /// </summary>
    public static IEnumerator loadmorepic(Image i, string img, onPicloaded onpl = null)
    {
        WWW www = new WWW("file://" + img);
        yield return www;


        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texs = www.texture;
            if (texs != null)
            {
                i.color = new Color(255, 255, 255, 255);
                Sprite mysprite = Sprite.Create(texs, new Rect(0, 0, texs.width, texs.height), new Vector2(0.5f, 0.5f), 100);

                if (i != null)
                {
                    i.sprite = mysprite;
                }

            }

            if (onpl != null)
            {
                onpl(texs);
            }

        }
        else
        {
            Debug.Log("rentaza500 : " + www.error);

        }
        www.Dispose();

    }

    private void Update()
    {
        // This is checked before isrefresh, so the scroll reset runs on the frame after the
        // rebuild; a y of 1 puts the list at its top.
        if (settozero)
        {
            this.GetComponent<ScrollRect>().normalizedPosition = new Vector2(1f, 1f);
            settozero = false;
        }
        if (isrefresh)
        {
            // Clearing the flag before refresh lets a failure inside refresh set it again and
            // schedule one more rebuild.
            isrefresh = false;
            refresh();
            settozero = true;
        }
    }


}
