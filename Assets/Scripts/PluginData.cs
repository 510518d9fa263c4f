/*
 * Plain data holder for one plugin: names and key, feature image and DLL paths, item names with
 * image paths, size text, version and render pipeline number.
 */
using UnityEngine;

public class PluginData
{
    public string pluginName;

    public string pluginKey;

    public string description;

    public string pluginFeatureImagePath;

    public string dllPath;

    public bool webGLSupport;

    public string[] pluginItems;

    public string[] notSandboxItemPrefabs;

    public string[] pluginItemImagePath;

    public string fileSize;

    public int versionNumber = 1;

    public int renderPipeline = 0;
}
