using UnityEngine;

/// <summary>
/// Thin wrapper that forwards every property to the ISandboxBase component on the same GameObject;
/// the private fields only cache the last value read.
/// </summary>
public class SandboxItemSDK : MonoBehaviour, ISandboxSDK
{
    public string prefabName;
    public string instanceName;

    Vector3 transformPosition;
    Vector3 transformRotation;
    Vector3 transformScale;

    string colorCode;

    ISandboxBase sandboxBase;

    public delegate bool IsMineDelegate();
    public IsMineDelegate IsMineRetriever;
    // Use this for initialization
    void Start()
    {
        //Solving some odd references lose during instantiation
        if (this.gameObject.GetComponent<ISandboxBase>() != null)
        {
            // Until this runs, sandboxBase is null and every property except PluginKey throws on
            // access.
            sandboxBase = this.gameObject.GetComponent<ISandboxBase>();
        }
    }

    #region ISandboxSDK implementation

    public string PrefabName
    {
        get
        {
            // Reading also copies the base value into the public prefabName field, overwriting
            // anything set in the Inspector.
            return prefabName = sandboxBase.PrefabName;
        }
    }

    public string PluginKey
    {
        get
        {
            if (sandboxBase != null)
            {
                return sandboxBase.PluginKey;
            }
            else
            {
				// Only PluginKey repairs a missing reference on demand, so it works even when read
				// before Start.
				sandboxBase =  this.gameObject.GetComponent<ISandboxBase>();
                return sandboxBase.PluginKey;
            }
        }
    }

    public string InstanceName
    {
        get
        {
            // The public instanceName field mirrors the base only after a read; setting the
            // property leaves the field unchanged until the next get.
            instanceName = sandboxBase.InstanceName;
            return instanceName;
        }

        set
        {
            sandboxBase.InstanceName = value;
			}
    }

    //The TransformPosition property is being synced. This means any change to that property will mean the client will be constantly updated.
    //WARNING to avoid performance issues 
    public UnityEngine.Vector3 TransformPosition
    {
        get
        {
            return transformPosition = sandboxBase.TransformPosition;
        }

        set
        {
            // Each assignment goes straight to the synced base value, so setting it every frame
            // sends constant updates.
            sandboxBase.TransformPosition = value;
        }
    }

    //The TransformRotation property is being synced. This means any change to that property will mean the client will be constantly updated.
    //WARNING to avoid performance issues 
    public UnityEngine.Vector3 TransformRotation
    {
        get
        {
            return transformRotation = sandboxBase.TransformRotation;
        }

        set
        {
            sandboxBase.TransformRotation = value;
        }
    }

    //The TransformScale property is being synced. This means any change to that property will mean the client will be constantly updated.
    //WARNING to avoid performance issues 
    public UnityEngine.Vector3 TransformScale
    {
        get
        {
            return transformScale = sandboxBase.TransformScale;
        }

        set
        {
            sandboxBase.TransformScale = value;
        }
    }

    public string ColorCode
    {
        get
        {
            return colorCode = sandboxBase.ColorCode;
        }

        set
        {
            sandboxBase.ColorCode = value;
        }
    }

    //The ownership of an object informs software, whether to query for direct control 
    //or remain in an observing role while telemetry is being received.
    public bool IsMine
    {
        get
        {
            // IsMineRetriever must be assigned before this is read, otherwise invoking the null
            // delegate throws.
            return IsMineRetriever();
        }

        // The setter deliberately ignores the value; ownership can only come from IsMineRetriever.
        set
        {
            //There are fixed behaviors that are driven by this property 
            //so exposing setter might create spontaneous issues
        }
    }

    public void SyncTransformValuesInBaseClass()
    {
        // Pushes the current transform values through the base so they reach other clients.
        sandboxBase.SyncTransformValuesInClass();
	}

    #endregion


    #region volunteer methods

    /// <summary>
    /// This is called when the sandbox object has just been spawned.
    /// Use it to add any addition dressing as needed.
    /// </summary>
	public virtual void JustSpawnedInSandboxMode()
    {

	}

    /// <summary>
    /// This is called when the sandbox object has just been duplicated.
    /// </summary>
    public virtual void JustDuplicatedInSandboxMode()
    {

    }

    /// <summary>
    /// Called when raycast of the user passes through the sandbox object.
    /// can be used for something special like Glow, outline or similar
    /// </summary>
    public virtual void OnUserHighlight()
    {

    }

    /// <summary>
    /// Called when raycast of the user leaves the sandbox object.
    /// Used to remove behaviour done in OnUserHighlight()
    /// </summary>
    public virtual void OnUserUnhighlight()
    {

    }

    /// <summary>
    /// Called when user selects the sandbox object from the select menu
    /// </summary>
    public virtual void OnSelectMenuSelect()
    {

    }
    #endregion
}
