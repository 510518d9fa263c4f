/*
 * Swaps every scene lightmap's colour texture for grayTexture while keeping its directional and
 * shadow-mask textures, and can put the originals back. The original array is captured in Start,
 * so disableLightmaps and enableLightmaps must run after it.
 */
using UnityEngine;

public class LightmapSetter : MonoBehaviour
{
    LightmapData[] originalLightmaps;

    public Texture2D grayTexture;

    public bool disableLightMaps = true;

    void Start()
    {
        originalLightmaps = LightmapSettings.lightmaps;

        if(disableLightMaps)
            disableLightmaps();
    }

    public void disableLightmaps()
    {
        // Fresh LightmapData objects are made so that the saved originals stay unmodified.
        LightmapData[] tempLightmaps = new LightmapData[originalLightmaps.Length];

        for(int i=0; i<tempLightmaps.Length; i++)
        {
            LightmapData data =  originalLightmaps[i];
            LightmapData newData = new LightmapData();

            newData.lightmapDir = data.lightmapDir;
            newData.shadowMask = data.shadowMask;
            newData.lightmapColor = grayTexture;

            tempLightmaps[i] = newData;
        }

        LightmapSettings.lightmaps = tempLightmaps;
    }

    public void enableLightmaps()
    {
        LightmapSettings.lightmaps = originalLightmaps;
    }
}
