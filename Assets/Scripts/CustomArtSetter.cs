using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ArtSetterUtility;
using UnityEngine.Networking;
using System.Linq;
/// <summary>
/// Fills artSlots from CustomEventManager's cached images one at a time. Each LoadImage calls
/// PopulateNext when it ends, so loads run in sequence, not in parallel.
/// </summary>
public class CustomArtSetter : MonoBehaviour
{
    /// <summary>
    /// Position in cachedCustomImageObjects. The slot is chosen by customImage.key, not by this
    /// index.
    /// </summary>
    int index = 0;
    public bool disableUnusedArt = true;
    public bool isInteractable = true;
    [Tooltip("Constrain caps size to slot object scale. Limited Expansion allows the image to grow 1.78x larger")]
    public ScaleMode scaleMode = ScaleMode.Constrain;
    public enum ScaleMode { Constrain, LimitedExpansion, Fill }
    public List<GameObject> artSlots = new List<GameObject>();

    public GameObject playButtonPrefab;
    public static CustomArtSetter instance;

    //Gif Loading
    public class GifToLoad
    {
        public GifHandler gifHandler;//the gifhandler object at 1 index
    }
    private Queue<GifToLoad> gifToLoadQueue = new Queue<GifToLoad>();
    private bool gifsAreLoading = false; //whether 1 of the coroutines is already running

    /// <summary>
    /// A second instance destroys its whole GameObject, not just this component.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (disableUnusedArt)
        {
            // All slots are hidden first. Only slots whose key matches a cached image are shown
            // again in PopulateNext.
            foreach (GameObject art in artSlots)
            {
                art.SetActive(false);
            }
        }
        // With null eventData nothing is populated and every slot keeps the state set above.
        if (!CustomEventManager.instance.isInitializing)
        {
            if (CustomEventManager.instance.eventData != null)
            {
                PopulateNext();
            }
        }
        else
        {
            StartCoroutine(WaitForCustomEventManager());
        }
    }

    /// <summary>
    /// Polls once per frame until Initialize has finished.
    /// </summary>
    IEnumerator WaitForCustomEventManager()
    {
        while (CustomEventManager.instance.isInitializing)
        {
            yield return null;
        }
        if (CustomEventManager.instance.eventData != null)
        {
            PopulateNext();
        }
    }

    void PopulateNext()
    {
        if (index < CustomEventManager.instance.cachedCustomImageObjects.Count)
        {
            CustomImageObject customImage = CustomEventManager.instance.cachedCustomImageObjects[index];
            // A key outside artSlots throws and the empty catch swallows it. No LoadImage starts
            // then, so the next image is populated below.
            bool loading = false;
            try
            {
                artSlots[customImage.key].gameObject.SetActive(true);   // enable gameobject
                InteractiveExhibitInfo interactiveExhibit = artSlots[customImage.key].GetComponentInChildren<InteractiveExhibitInfo>();
                if (interactiveExhibit != null)
                {
                    if (isInteractable)
                    {
                        interactiveExhibit.enabled = true; //enable interactable component
                        interactiveExhibit.gameObject.GetComponent<Collider>().enabled = true; //enable collider so music hits it
                        SetInteractiveInfo(customImage, interactiveExhibit);    // populate SDK interactive exhibit info
                    }
                    else
                    {
                        interactiveExhibit.enabled = false; //disable interactable component
                        interactiveExhibit.gameObject.GetComponent<Collider>().enabled = false; //disable collider
                    }
                    
                }
                // imagePath is relative to persistentDataPath. The finished LoadImage drives the
                // next slot.
                StartCoroutine(LoadImage(
                Application.persistentDataPath + "/" + customImage.imagePath, (artSlots[customImage.key].gameObject)
                ));
                loading = true;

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
            Debug.Log("FINISHED POPULATING: "+index.ToString());
        }
    }

    IEnumerator LoadImage(string path, GameObject art)
    {
        Debug.Log("CustomArtSetter.LoadImage: path is "+path);
        path = "file://" + path;
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(path);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Custom Art Setter: Cannot get texture");
        }
        else
        {
            Texture2D tex = ((DownloadHandlerTexture)www.downloadHandler).texture;
            // The test runs on the whole path, so ".gif" anywhere in it takes this branch. GIFs
            // skip the 2048 cap in TextureImport.
            if (path.Contains(".gif"))
            {
                Debug.Log("This is gif" + path);

                SetCustomImageGif(tex, art,path);

            }
            else
            {
                Debug.Log("This is not gif");
                tex = TextureImport(tex);
                SetCustomImage(tex, art);
            }


        }
        // Called after success and failure alike, so one unreadable file does not stop the
        // sequence.
        PopulateNext();
    }

    void SetCustomImage(Texture2D tex, GameObject art)
    {
        // change the image
        MeshRenderer meshRenderer = art.GetComponentInChildren<MeshRenderer>();
        meshRenderer.material.mainTexture = tex;

        //change the image is accordance with our scale setting
        if (scaleMode == ScaleMode.Constrain)
        {
            //constrain the image to the slot size
            float s_width = Mathf.Abs(meshRenderer.transform.localScale.x);
            float s_height = Mathf.Abs(meshRenderer.transform.localScale.y);
            float width = tex.width;
            float height = tex.height;

            // Example: slot 2x1, image 1600x900, ratio 1.78. s_width > s_height, so the scale
            // becomes (-1.78, 1).
            if (width >= height)
            {
                float ratio = width / height;
                if (s_width == s_height)
                {
                    // Every branch writes a negative x, which mirrors the mesh. The Mathf.Abs
                    // reads above keep sizes positive when the scale is already mirrored.
                    meshRenderer.transform.localScale = new Vector3(-s_height, s_height / ratio, meshRenderer.transform.localScale.z);
                }
                else if (s_width > s_height)
                {
                    // An image wider than the slot is held to the slot's width instead.
                    meshRenderer.transform.localScale = new Vector3(-Mathf.Min(s_height * ratio, s_width), Mathf.Min(s_height, s_width / ratio), meshRenderer.transform.localScale.z);
                }
                else
                {
                    meshRenderer.transform.localScale = new Vector3(-s_width, s_width / ratio, meshRenderer.transform.localScale.z);
                }


            }
            else
            {
                // Portrait, ratio < 1. Example: slot 1x1, image 900x1600, ratio 0.5625, scale
                // (-0.5625, 1).
                float ratio = width / height;
                if (s_width >= s_height)
                {
                    meshRenderer.transform.localScale = new Vector3(-s_height * ratio, s_height, meshRenderer.transform.localScale.z);
                }
                else
                {
                    // An image taller than the slot is held to the slot's height instead.
                    meshRenderer.transform.localScale = new Vector3(-Mathf.Min(s_width, s_height * ratio), Mathf.Min(s_width / ratio, s_height), meshRenderer.transform.localScale.z);
                }
            }

        }
        else if (scaleMode == ScaleMode.LimitedExpansion)
        {
            //constrain the image to the slot size
            Vector3 newScale = new Vector3(1, 1, 1);
            // This sets the scale on the art root, not the mesh. The short side is 1 and the long
            // side is capped at 1.78. Examples: 1200x1000 gives (1.2, 1); 3000x1000 gives (1.78,
            // 0.593); a square stays (1, 1).
            float ratio = (float)tex.width / tex.height;
            ratio = Mathf.Abs(ratio);
            if (ratio > 1)
            {
                if (ratio > 1.78f) //max size reached
                {
                    newScale = new Vector3(1.78f, 1.78f / ratio, 1);
                }
                else
                {
                    newScale = new Vector3(ratio, 1, 1);
                }
            }
            else if (ratio < 1)
            {
                // 0.5618 is about 1/1.78, so portrait images get the same 1.78 cap. 800x1000 gives
                // (1, 1.25); 500x1000 gives (0.89, 1.78).
                if (ratio < 0.5618f) //min size reached
                {
                    newScale = new Vector3(1.78f * ratio, 1.78f, 1);
                }
                else
                {
                    newScale = new Vector3(1, 1 / ratio, 1);
                }
            }
            art.transform.localScale = newScale;

        }
        else
        if (scaleMode == ScaleMode.Fill)
        {
            //This simply maintains the width of the gameObject. Just make sure the image is made for the desired slot size passed through to the SetCustomImage function
            float s_width = Mathf.Abs(meshRenderer.transform.localScale.x);
            float s_height = Mathf.Abs(meshRenderer.transform.localScale.y);
            // Keeps the slot's size and only forces x negative, as the other modes do.
            meshRenderer.transform.localScale = new Vector3(-s_width, s_height, meshRenderer.transform.localScale.z);

        }
    }

    void SetCustomImageGif(Texture2D tex, GameObject art,string path)
    {
        InitialSetupForGifSupport(tex, art, path);
    }

    void InitialSetupForGifSupport(Texture2D tex, GameObject art,string path)
    {
        MeshRenderer meshRenderer = art.GetComponentInChildren<MeshRenderer>();

        //prepare setup for gifs
        GifHandler gifHandler = meshRenderer.gameObject.AddComponent<GifHandler>();
        GifImage gifImage = meshRenderer.gameObject.AddComponent<GifImage>();
        gifImage.meshToShowGif = meshRenderer;
        gifImage.m_filterMode = FilterMode.Bilinear;
        gifImage.m_wrapMode = TextureWrapMode.Clamp;
        gifImage.m_rotateOnLoading = false;
        gifImage.showGifOnMesh = true;

        //setup gif handler
        gifHandler.path = path;
        gifHandler.gifImage = gifImage;

        //setup mesh for placment of placeholder gif
        meshRenderer.material.mainTexture = ArtSetterUtility.instance.defaultGifLoadingTexture;

        //add gif handler to queue
        GifToLoad gifToLoad = new GifToLoad();
        gifToLoad.gifHandler = gifHandler;
        gifToLoadQueue.Enqueue(gifToLoad);

        //start loading gifs -- if they are already loading then don't start the coroutine for loading the gifs
        if (gifsAreLoading)
        {
            // do nothing
        }
        else
        {
            gifsAreLoading = true;
            StartCoroutine(LoadAllGifs());
        }


    }

    //Will load all the gifs off of the queue
    IEnumerator LoadAllGifs()
    {
        //Load the first one
        GifToLoad thisGif = gifToLoadQueue.Dequeue();
        yield return StartCoroutine(thisGif.gifHandler.gifImage.SetGifFromUrlCoroutine(thisGif.gifHandler.path, true));
        // The pause follows only the first GIF.
        yield return new WaitForSeconds(0.1f);
        //continue to load rest of them
        while (gifToLoadQueue.Count > 0)
        {
            thisGif = gifToLoadQueue.Dequeue();
            yield return StartCoroutine(thisGif.gifHandler.gifImage.SetGifFromUrlCoroutine(thisGif.gifHandler.path, true));
        }

        // Cleared so the next enqueue starts a fresh coroutine.
        gifsAreLoading = false;
    }

    void SetInteractiveInfo(CustomImageObject customImage, InteractiveExhibitInfo interactiveExhibit){
        interactiveExhibit.titleText = customImage.title;
        interactiveExhibit.descriptionText = customImage.topDescription;
        interactiveExhibit.flexText = customImage.bottomDescription;
        interactiveExhibit.url = customImage.urlPath;
        interactiveExhibit.slotNumber = customImage.key;
        //create a play button if the exhibit is supposed to host video content
        
        interactiveExhibit.mediaType = customImage.mediaType;

        // The play button is created without a parent. Rotation is copied before position, so
        // forward is already the exhibit's when it is offset 0.01 in front.
        if(customImage.mediaType == CustomImageObject.MediaType.video){
            if(playButtonPrefab != null){
            Transform parentTransform = interactiveExhibit.gameObject.transform;
            GameObject playButton = GameObject.Instantiate(playButtonPrefab);
            playButton.transform.rotation = parentTransform.rotation;
            playButton.transform.position = parentTransform.position + playButton.transform.forward * 0.01f;
        }else{
            Debug.LogError("No videoPlayButton image set! World needs this set in this script's slot");
        }
        }
    }

    /// <summary>
    /// Caps the longest side at 2048 and keeps the aspect. 4096x2048 becomes 2048x1024; 3000x5000
    /// gives ratio 0.6 and becomes 1228x2048 after truncation; a square becomes 2048x2048.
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

    Texture2D Resize(Texture2D source, int newWidth, int newHeight)
    {
        // Point filtering samples the nearest texel with no smoothing. The source is destroyed once
        // it has been copied.
        source.filterMode = FilterMode.Point;
        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        rt.filterMode = FilterMode.Point;
        // ReadPixels copies from RenderTexture.active, so rt must be active before the read. It is
        // reset and released after.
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
