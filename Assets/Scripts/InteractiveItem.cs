/*
 * Caches the object's Collider for subclasses after running the base Start.
 */
using UnityEngine;

public class InteractiveItem : InteractiveObjectSDK
{
    protected Collider _collider = null;
    
    public override void Start()
    {
        base.Start();
        _collider = GetComponent<Collider>();
    }

    protected virtual void OnDestroy()
    {

    }




}
