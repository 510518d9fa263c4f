/*
 * Serializable record for one custom image slot: key picks the slot, imagePath names the file, and
 * mediaType defaults to image.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

//Game Data object has the bare-minimum fields 
[Serializable]
public class CustomImageObject
{
    public enum MediaType
    {
        image,
        video,
        WebLink
    }

    public int key;

    public string title;

    public string topDescription;

    public string bottomDescription;
    public string urlPath;
    public int imageVersionNumber;
    public string imagePath;
    public MediaType mediaType = MediaType.image;
}
