/*
 * Turns GameObjects into sandbox items by adding SandboxItemSDK, with its instance and prefab
 * names set to the object's name, plus a collider of the chosen type when none exists.
 * SetUpSandboxItem handles either every listed object or, when the list is null or empty, this
 * object itself; in that case the helper component then removes itself. Box colliders are sized by
 * FitBoxColliderToChildren from the renderer bounds of the object and its direct children.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class adds several required class components to gameObjects in the project. If sandboxItemsToSetUp is null or empty, it will add the classes to the same gameObject this script is attached to.
/// </summary>
public class SandboxItemCreatorUtility : MonoBehaviour
{
    [Tooltip("If sandboxItemsToSetUp is null or empty, will make the gameObject this script is attached to into a SandboxItem")]
    public List<GameObject> sandboxItemsToSetUp;

    public enum ColliderType { box, mesh, sphere }

    public ColliderType colliderType = ColliderType.box;

    /// <summary>
    /// A null or empty list sets up this object itself and then removes this helper.
    /// </summary>
    public void SetUpSandboxItem()
    {
        if (sandboxItemsToSetUp == null || sandboxItemsToSetUp.Count == 0)
        {
            AddSandboxItemClass(this.gameObject);

            Collider checkForCollider = GetComponent<Collider>();
            if (checkForCollider == null)
            {
                AddCollider(colliderType, this.gameObject);
            }

            Debug.Log("1 SandboxItem configured!");
            // With allowDestroyingAssets true this also removes the component from a prefab asset;
            // it must be the last step, because this component is gone afterwards.
            DestroyImmediate(this, true);
        }
        else
        {
            // The list path keeps this component attached, so setup can be run again.
            for (int i = 0; i < sandboxItemsToSetUp.Count; i++) {

                AddSandboxItemClass(sandboxItemsToSetUp[i]);

                // Any existing collider, of any type, is kept, and colliderType is ignored for
                // that object.
                Collider checkForCollider = sandboxItemsToSetUp[i].GetComponent<Collider>();
                if (checkForCollider == null)
                {
                    AddCollider(colliderType, sandboxItemsToSetUp[i]);
                }
            }

            Debug.Log(sandboxItemsToSetUp.Count.ToString() + " SandboxItems configured!");
        }
    }

    void AddCollider(ColliderType selectedColliderType, GameObject thisSandboxItemGameObject)
    {
        switch (selectedColliderType)
        {
            case ColliderType.box:
                thisSandboxItemGameObject.AddComponent<BoxCollider>();
                // FIT BOX COLLIDER TO CHILD MESHES
                FitBoxColliderToChildren(thisSandboxItemGameObject.GetComponent<BoxCollider>(), thisSandboxItemGameObject);
                break;
            case ColliderType.mesh:
                thisSandboxItemGameObject.AddComponent<MeshCollider>();
                break;
            case ColliderType.sphere:
                thisSandboxItemGameObject.AddComponent<SphereCollider>();
                break;
        }
    }

    void FitBoxColliderToChildren(BoxCollider col, GameObject thisSandboxItemGameObject)
    {
        // Scale is set to one while bounds are measured, so the collider size comes out in
        // unscaled units; the saved scale is restored at the end.
        Vector3 savedScale = thisSandboxItemGameObject.transform.localScale;
        thisSandboxItemGameObject.transform.localScale = Vector3.one;
        // The first renderer found replaces the zero bounds instead of being encapsulated, so the
        // origin is not pulled into the box.
        bool firstRenderer = false;

        // If no renderer is found, these zero bounds remain, giving a zero-size collider centred
        // at minus the object's position.
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        var parent = thisSandboxItemGameObject;

        if (parent.GetComponent<Renderer>() != null)
        {
            if (firstRenderer)
            {
                bounds.Encapsulate(parent.GetComponent<Renderer>().bounds);
            }
            else
            {
                bounds = parent.GetComponent<Renderer>().bounds;
                firstRenderer = true;
            }
        }
        // Only direct children are measured; renderers on grandchildren are not included.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).GetComponent<Renderer>() != null)
            {
                if (firstRenderer)
                {
                    bounds.Encapsulate(parent.transform.GetChild(i).GetComponent<Renderer>().bounds);
                }
                else
                {
                    bounds = parent.transform.GetChild(i).GetComponent<Renderer>().bounds;
                    firstRenderer = true;
                }
            }
        }
        // AddCollider runs only when the object had no collider, so the first collider found here
        // is the BoxCollider just added.
        var b = (BoxCollider)parent.GetComponent<Collider>();
        // World bounds centre minus position, with rotation ignored: a position of (2,0,0) and a
        // bounds centre of (2,1,0) give a centre of (0,1,0).
        b.center = bounds.center - parent.transform.position;
        b.size = bounds.size;

        thisSandboxItemGameObject.transform.localScale = savedScale;
    }

    void AddSandboxItemClass(GameObject thisSandboxItemGameObject)
    { 
        // An existing SandboxItemSDK is left as it is, including its names.
        if (thisSandboxItemGameObject.GetComponent<SandboxItemSDK>() == null)
        {
            SandboxItemSDK script = thisSandboxItemGameObject.AddComponent<SandboxItemSDK>();
            string gameobjectName = thisSandboxItemGameObject.name;
            script.instanceName = gameobjectName;
            script.prefabName = gameobjectName;
        }
        else
        {
            Debug.Log(thisSandboxItemGameObject.name + " already has SandboxItemSDK class.");
        }
    }
}
