/*
 * Plain data holder pairing a name string with an image path string.
 */
using UnityEngine;
using UnityEditor;
using UnityEngine.Networking;







public class PluginItem
{
    public string Name;
    public string imagePath;

}
