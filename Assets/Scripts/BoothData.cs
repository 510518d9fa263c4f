/*
 * Serializable record of one booth: key, version, title, description, and logo and feature image
 * paths.
 */
using UnityEngine;

[System.Serializable]
public class BoothData
{
    public int key;
    public string title;
    public string topDescription;
    public int version;

    public string logoImagePath;
    public string featureImagePath;
    
}
