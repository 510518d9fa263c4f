/*
 * Fills the booth slots in the scene from the booth data cached by CustomEventManager. Start hides
 * the slots, then populates at once or polls until the manager stops initializing. PopulateNext
 * walks cachedBoothDataObjects one booth at a time: it activates the slot chosen by the booth's
 * key, copies the text to its InteractiveBooth, and loads the logo into every TagLogoArt child and
 * the feature image into featureArt. Each image is read from persistentDataPath, shrunk by
 * TextureImport if it is too large, and scaled by its aspect ratio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ArtSetterUtility;
using UnityEngine.Networking;
using System.Linq;
/// <summary>
/// Works like CustomArtSetter, but each finished LoadImage calls PopulateNext. A booth with several
/// art targets therefore starts several further PopulateNext calls, and a booth with none, or one
/// that fails to set up, goes on to the next booth at once.
/// </summary>
public class CustomBoothSetter : MonoBehaviour
{
    /// <summary>
    /// Position in cachedBoothDataObjects of the next booth to handle; it advances on every
    /// PopulateNext call, even when setting up the booth threw.
    /// </summary>
    int index = 0;
    public bool disableUnusedBooths = true;
    public bool disableUnusedArt = true;
    public List<GameObject> interactiveBoothSlots = new List<GameObject>();


    public static CustomBoothSetter instance;
    /// <summary>
    /// The first instance keeps the static field, and any later one destroys its whole GameObject.
    /// </summary>
    void Awake()
    {
        if(instance == null){
            instance = this;
        }else{
            Destroy(this.gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (disableUnusedBooths)
        {
            foreach (GameObject art in interactiveBoothSlots)
            {
                art.SetActive(false);
            }
        }
        // When the manager is idle but has no eventData, nothing is populated at all.
        if (!CustomEventManager.instance.isInitializing)
        {
            if (CustomEventManager.instance.eventData != null)
                PopulateNext();
        }
        else
        {
            StartCoroutine(WaitForCustomEventManager());
        }
    }

    /// <summary>
    /// Checks once per frame until isInitializing turns false.
    /// </summary>
    IEnumerator WaitForCustomEventManager()
    {
        while (CustomEventManager.instance.isInitializing)
        {
            yield return null;
        }
        if (CustomEventManager.instance.eventData != null)
            PopulateNext();
    }

    void PopulateNext()
    {
        if (index < CustomEventManager.instance.cachedBoothDataObjects.Count)
        {
            BoothData boothData = CustomEventManager.instance.cachedBoothDataObjects[index];
            // Only LoadImage coroutines call PopulateNext again, so when none were started the
            // next booth must be reached here directly or the chain would stop.
            bool loading = false;
            try
            {
                // boothData.key picks the slot. An out-of-range key throws and the empty catch
                // swallows it; the next booth is then populated below.
                interactiveBoothSlots[boothData.key].gameObject.SetActive(true);   // enable gameobject
                InteractiveBooth interactiveBooth = interactiveBoothSlots[boothData.key].GetComponentInChildren<InteractiveBooth>();
                if (interactiveBooth != null)
                {
                    interactiveBooth.boothData = boothData;
                    SetInteractiveInfo(boothData, interactiveBooth);    // populate SDK interactive booth info

                    // Each TagLogoArt child loads its own copy of the same logo file.
                    TagLogoArt[] arts = interactiveBooth.GetComponentsInChildren<TagLogoArt>();
                    foreach(TagLogoArt art in arts){
                        StartCoroutine(LoadImage(
                            Application.persistentDataPath + "/" + boothData.logoImagePath, art.gameObject)
                            );
                        loading = true;
                    }

                    if (interactiveBooth.featureArt != null)
                    {
                        StartCoroutine(LoadImage(
                            Application.persistentDataPath + "/" + boothData.featureImagePath, interactiveBooth.featureArt)
                            );
                        loading = true;
                    }

                }

            }
            catch
            {
            }
            
            index++;
            if (!loading)
                PopulateNext();
        }
        else
        {
            Debug.Log("FINISHED POPULATING: " + index.ToString());
        }
    }

    
    IEnumerator LoadImage(string path, GameObject art)
    {
        // The target stays hidden until its texture arrives, so a failed load leaves it hidden.
        if(disableUnusedArt)
            art.SetActive(false);

        // The file scheme lets UnityWebRequestTexture read the local file.
        path = "file://" + path;
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(path);
        yield return www.SendWebRequest();

        // A failed load skips the texture, but PopulateNext below still runs.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("CustomBoothSetter 121: Cannot get texture");
        }
        else
        {
            Texture2D tex = TextureImport(((DownloadHandlerTexture)www.downloadHandler).texture);

            art.SetActive(true);    // enable image only if we can fetch the image
            SetCustomImage(tex, art);
        }

        PopulateNext();
    }

    /// <summary>
    /// Keeps the slot's current width and derives the height from the aspect ratio.
    /// </summary>
    void SetCustomImage(Texture2D tex, GameObject art)
    {
        MeshRenderer meshRenderer = art.GetComponent<MeshRenderer>();
        float s_width = Mathf.Abs(meshRenderer.transform.localScale.x);
        // change the image
        meshRenderer.material.mainTexture = tex;

        // For example, with s_width 2, a 400x200 texture gives ratio 2 and scale (-2, 1, -1), and
        // a 200x400 texture gives ratio 0.5 and scale (-1, 2, -1). A square texture keeps this
        // default.
        Vector3 newScale = new Vector3(-s_width, s_width, -1);
        float ratio = (float)tex.width / tex.height;
        if (ratio > 1)
            newScale = new Vector3(-s_width, s_width / ratio, -1);
        else if (ratio < 1)
            newScale = new Vector3(-s_width * ratio, s_width, -1);
        art.transform.localScale = newScale;


    }

    void SetInteractiveInfo(BoothData boothData, InteractiveBooth interactiveBooth){
        interactiveBooth.titleText = boothData.title;
        interactiveBooth.descriptionText = boothData.topDescription;
        // flexText is always the same join prompt, whatever the booth data holds.
        interactiveBooth.flexText = "Click to join booth room.";
    }

    /// <summary>
    /// A 3000x1500 texture over the limit has ratio 2, so it becomes imageMaxSize wide and half
    /// that high, truncated to an int. A texture within the limit is returned unchanged.
    /// </summary>
    Texture2D TextureImport(Texture2D tex)
    {
        if (tex.width > AppConstants.imageMaxSize || tex.height > AppConstants.imageMaxSize)
        {
            float ratio = (float)tex.width / tex.height;

            if (ratio > 1)
                tex = Resize(tex, AppConstants.imageMaxSize, (int)(AppConstants.imageMaxSize / ratio));
            else
            if (ratio < 1)
                tex = Resize(tex, (int)(AppConstants.imageMaxSize * ratio), AppConstants.imageMaxSize);
            else
                tex = Resize(tex, AppConstants.imageMaxSize, AppConstants.imageMaxSize);

        }

        return tex;
    }

    /// <summary>
    /// Draws the source into a temporary render texture of the new size and reads it back into a
    /// new texture. The source is destroyed afterwards, so only the returned texture may be used.
    /// </summary>
    Texture2D Resize(Texture2D source, int newWidth, int newHeight)
    {
        source.filterMode = FilterMode.Point;
        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        rt.filterMode = FilterMode.Point;
        RenderTexture.active = rt;
        Graphics.Blit(source, rt);
        Texture2D nTex = new Texture2D(newWidth, newHeight);
        nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        nTex.Apply();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        Destroy(source);
        return nTex;

    }

}
