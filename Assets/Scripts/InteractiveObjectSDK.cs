/*
 * An abstract base for objects the player can target. It carries a read-only priority and empty
 * virtual hooks for raycast enter, raycast exit and activation, and GetText returns null by
 * default.
 */
using UnityEngine;



public abstract class InteractiveObjectSDK : MonoBehaviour
{
    [SerializeField] protected int _priority = 0;
    public int priority { get { return _priority; } }
    [Tooltip("If true, this will only be processed during raycasting if the player is on the same side as the forward vector")]
    public bool forwardExclusive = false;
    public Plane plane;

	public virtual string GetText()
    {
        return null;
    }

    public virtual void Activate(GameObject interactionProcessor)
    {
    }

    public virtual void OnRaycastEnter(GameObject interactionProcessor)
    {

    }

	public virtual void OnRaycastExit(GameObject interactionProcessor)
    {

    }

    public virtual void Start()
    {
        // The plane is built once here, so later moves or rotations of the object do not update
        // it.
        if(forwardExclusive) plane = new Plane(transform.forward, transform.position);
    }

	
}
