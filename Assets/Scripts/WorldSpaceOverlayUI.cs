using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay labels for the map markers: one UI element per marker of each visible tier, named and
/// labelled like its marker and placed at its position.
/// </summary>
[ExecuteInEditMode]
public class WorldSpaceOverlayUI : MonoBehaviour
{
    public MapMarkerCreator mapMarkerCreator;
    private List<GameObject> uiElements = new List<GameObject>();

    /// <summary>
    /// Clears the elements made before and makes them again from the current markers.
    /// </summary>
    public void RefreshViewButton()
    {
        ClearUIElements();
        foreach (MapMarkerCreator.Tier tier in mapMarkerCreator.tiers)
        {
            if (tier.markers == null || !tier.isVisible)
                continue;
            foreach (GameObject marker in tier.markers)
            {
                GameObject uiElement = new GameObject(marker.name);
                uiElement.AddComponent<Text>().text = marker.name;
                uiElement.transform.position = marker.transform.position;
                uiElement.transform.SetParent(transform);
                uiElements.Add(uiElement);
            }
        }
    }

    public void ClearUIElements()
    {
        foreach (GameObject uiElement in uiElements)
        {
            DestroyImmediate(uiElement);
        }
        uiElements.Clear();
    }
}
