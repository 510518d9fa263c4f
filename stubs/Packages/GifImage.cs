// Stand-in for the GIF player component that CustomArtSetter drives. Not that package: a small
// replacement that reads the GIF at a URL, decodes its frames with StbImageSharp and shows them in
// turn on the mesh's material, each for its frame delay.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;
using UnityEngine.Networking;

public class GifImage : MonoBehaviour
{
    public MeshRenderer meshToShowGif;
    public FilterMode m_filterMode = FilterMode.Point;
    public TextureWrapMode m_wrapMode = TextureWrapMode.Clamp;
    public bool m_rotateOnLoading;
    public bool showGifOnMesh;

    public List<Texture2D> frames = new List<Texture2D>();
    public List<float> frameDelays = new List<float>();
    public int currentFrame;
    public bool isPlaying;
    private float frameTime;

    /// <summary>Loads the GIF at url (file:// or http) and, with autoPlay, starts playing it.</summary>
    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("GifImage: cannot load " + url + ": " + www.error);
            yield break;
        }
        frames.Clear();
        frameDelays.Clear();
        try
        {
            foreach (AnimatedFrameResult frame in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(www.downloadHandler.data), ColorComponents.RedGreenBlueAlpha))
            {
                var texture = new Texture2D(frame.Width, frame.Height) { filterMode = m_filterMode, wrapMode = m_wrapMode };
                texture.LoadRawTextureData((byte[])frame.Data.Clone());
                frames.Add(texture);
                // A delay of 0 is shown as 0.1 s, as browsers do.
                frameDelays.Add(frame.DelayInMs > 0 ? frame.DelayInMs / 1000f : 0.1f);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("GifImage: cannot decode " + url + ": " + e.Message);
            yield break;
        }
        currentFrame = 0;
        frameTime = 0;
        ShowFrame();
        isPlaying = autoPlay;
    }

    void Update()
    {
        if (!isPlaying || frames.Count == 0) return;
        frameTime += Time.deltaTime;
        while (frameTime >= frameDelays[currentFrame])
        {
            frameTime -= frameDelays[currentFrame];
            currentFrame = (currentFrame + 1) % frames.Count;
            ShowFrame();
        }
    }

    void ShowFrame()
    {
        if (showGifOnMesh && frames.Count > 0) meshToShowGif.material.mainTexture = frames[currentFrame];
    }
}
