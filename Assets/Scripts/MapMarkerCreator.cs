/*
 * An editor tool that places a map marker for each interactive object under each tier's node.
 * CreateUIMarkers instantiates the markers as children of this object, records each one's base
 * position and rotation, then applies the tier's scale, offset and rotateMarker. RefreshView later
 * reapplies those settings from the stored bases. In edit mode, Update turns the refreshView
 * checkbox into a button, and ClearUIMarkers removes every child along with the overlay's
 * elements.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MapMarkerCreator : MonoBehaviour
{
    [System.Serializable]
    public class Tier
    {
        public Transform node = null;
        public GameObject markerPrefab = null;
        [HideInInspector]
        public List<GameObject> markers = null;
        // Each marker's placement before the tier's offset and rotateMarker, so a refresh starts
        // from it again.
        [HideInInspector]
        public List<Vector3> basePositions = null;
        [HideInInspector]
        public List<Quaternion> baseRotations = null;
        public bool isVisible = true;
        public Vector2 scaleMultiplier = new Vector2(1f, 1f);
        public Vector3 offset = new Vector3(0f, 0f, 0f);
        [HideInInspector]
        public Vector2 markerScale = new Vector2(1f, 1f);

        [HideInInspector]
        public Quaternion markerRotation = Quaternion.identity;
    }
    public List<Tier> tiers = null;
    public float yOffset = 0;
    public Vector3 rotateMarker = Vector3.zero;
    public bool absoluteRotation = false;
    public bool snapToY = false;
    public WorldSpaceOverlayUI worldSpaceOverlayUI;

    /// <summary>
    /// Set it in the inspector to run a refresh; Update resets it to false afterwards.
    /// </summary>
    public bool refreshView = false;

    public void CreateUIMarkers()
    {
        // Labels count across all tiers, so they are unique map-wide: with three objects in tier
        // 0, tier 1 starts at 3.
        int markerLabel = 0;
        for (int i = 0; i < tiers.Count; i++)
        {
            // The lists are replaced, not cleared, so markers from an earlier run stay as children
            // but are no longer refreshed; ClearUIMarkers should run first.
            tiers[i].markers = new List<GameObject>();
            tiers[i].basePositions = new List<Vector3>();
            tiers[i].baseRotations = new List<Quaternion>();
            // Includes the node itself if it has the component, and skips inactive children.
            InteractiveObjectSDK[] iObjects = tiers[i].node.GetComponentsInChildren<InteractiveObjectSDK>();
            foreach (InteractiveObjectSDK v in iObjects)
            {
                GameObject tempMarker = Instantiate(tiers[i].markerPrefab);
                tempMarker.name = markerLabel.ToString();
                tiers[i].markerScale = tempMarker.transform.localScale;
                Vector3 tempPosition = Vector3.zero;
                Quaternion tempRotation = Quaternion.identity;

				Transform anchorTransform = v.transform.Find("markerAnchor");

				//checks for an anchor transform. If anchor is not present, uses transform of the interactive object
				if(anchorTransform != null)
				{
					// With snapToY, every marker sits at yOffset. Otherwise yOffset is added: an
					// anchor at y 5 with yOffset 2 gives 7, before the tier offset is added below.
					float tempYPosition = snapToY ? yOffset : (anchorTransform.position.y + yOffset);
					tempPosition = new Vector3(
						anchorTransform.position.x,
						tempYPosition,
						anchorTransform.position.z);
					tempRotation = anchorTransform.rotation;
				}
				else
				{	//used if a transform object was not found.
					float tempYPosition = snapToY ? yOffset : (v.transform.position.y + yOffset);
					tempPosition = new Vector3(
					v.transform.position.x,
					tempYPosition,
					v.transform.position.z);
					tempRotation = v.transform.rotation;
				}

                tempMarker.transform.position = tempPosition;
                tiers[i].markerRotation = tempRotation;
				tempMarker.transform.rotation = tiers[i].markerRotation;
                Vector2 tempMultiplier = tiers[i].scaleMultiplier;
                // Depth scale is forced to 1. markerScale keeps the unscaled prefab value, so
                // RefreshView can reapply a changed multiplier without compounding.
                tempMarker.transform.localScale = new Vector3(tempMarker.transform.localScale.x * tempMultiplier.x, tempMarker.transform.localScale.y * tempMultiplier.y, 1f);
                //position modification
                tempMarker.transform.position = new Vector3(tempMarker.transform.position.x + tiers[i].offset.x, tempMarker.transform.position.y + tiers[i].offset.y, tempMarker.transform.position.z + tiers[i].offset.z);


                tempMarker.transform.SetParent(gameObject.transform);
                Text markerText = tempMarker.GetComponentInChildren<Text>();
                if (markerText != null)
                {
                    markerText.text = markerLabel.ToString();
                }
                markerLabel++;
                tiers[i].markers.Add(tempMarker);
                tiers[i].basePositions.Add(tempPosition);
                tiers[i].baseRotations.Add(tempRotation);
                RotateMarker(tempMarker.transform);
            }
        }
    }

    public void ClearUIMarkers()
    {
        int childCount = this.transform.childCount;
        // Index 0 is removed each time because DestroyImmediate shifts the remaining children
        // down; indexing by i would skip every other child.
        for (int i = 0; i < childCount; i++)
        {
            GameObject toRemove = this.transform.GetChild(0).gameObject;
            DestroyImmediate(toRemove);
        }
        worldSpaceOverlayUI.ClearUIElements();
    }

    private void Update()
    {
        if (refreshView)
        {
            RefreshView();
            worldSpaceOverlayUI.RefreshViewButton();
            refreshView = false;
        }
    }

    void RotateMarker(Transform marker)
    {
        // Absolute mode gives every marker the same rotation. Relative mode composes rotateMarker
        // on the right, so it turns each marker about its own axes.
        if (absoluteRotation)
            marker.rotation = Quaternion.Euler(rotateMarker);
        else
            marker.rotation = marker.rotation * Quaternion.Euler(rotateMarker);
    }

    /// <summary>
    /// Each marker is put back at its base placement before the offset and rotation are applied, so
    /// refreshing twice gives the same placement as refreshing once.
    /// </summary>
    void RefreshView()
    {
        for (int i = 0; i < tiers.Count; i++)
        {
            Vector2 tempMultiplier = tiers[i].scaleMultiplier;
            foreach (GameObject g in tiers[i].markers)
            {
                int m = tiers[i].markers.IndexOf(g);
                if (tiers[i].isVisible)
                    g.SetActive(true);
                else
                    g.SetActive(false);

                g.transform.localScale = new Vector3(tiers[i].markerScale.x * tempMultiplier.x, tiers[i].markerScale.y * tempMultiplier.y, 1f);
                g.transform.position = tiers[i].basePositions[m];
                g.transform.rotation = tiers[i].baseRotations[m];
                g.transform.position = new Vector3(g.transform.position.x + tiers[i].offset.x, g.transform.position.y + tiers[i].offset.y, g.transform.position.z + tiers[i].offset.z);
                RotateMarker(g.transform);
            }
        }
    }
    /// <summary>
    /// Runs the same refresh as the refreshView flag, for calling from a button or from other code.
    /// </summary>
    public void RefreshViewButton()
    {
        RefreshView();
        worldSpaceOverlayUI.RefreshViewButton();
    }
}
