using UnityEngine;

/// <summary>
/// Holds the GIF file and the GifImage that shows it, queued by CustomArtSetter.
/// </summary>
public class GifHandler : MonoBehaviour
{
    public string path;
    public GifImage gifImage;
}
