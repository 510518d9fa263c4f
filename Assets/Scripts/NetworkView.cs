/*
 * A component that holds a networked object's ownership, synchronization, search and
 * transform-transfer settings, exposing the public inspector fields through the INetworkView
 * properties. Ownership is decided by a delegate rather than stored here.
 */
using UnityEngine;

public class NetworkView : MonoBehaviour, INetworkView
{
    public delegate bool IsMineDelegate();
    public IsMineDelegate IsMineRetriever;
    

    public OwnershipTransfer Ownership { get{return ownershipTransfer; } set{ ownershipTransfer = value; } }
    public Synchronization ObservableSynchronization { get{ return synchronization ; } set{ synchronization = value; } }
    public Search ObservableSearch { get{ return search; } set{ search = value; } }
    public bool TransferPostion { get{ return transferPosition; } set{ transferPosition = value; } }
    public bool TransferRotation { get{ return transferRotation; } set{ transferRotation = value; } }
    public bool TransferScale { get{ return transferScale; } set{ transferScale = value; } }
    public bool UseLocalPosition { get{ return useLocalPosition; } set{ useLocalPosition = value; } }
    /// <summary>
    /// Reading IsMine invokes IsMineRetriever, so it must be assigned first or the read throws; the
    /// setter discards the value.
    /// </summary>
    public bool IsMine { get{ return IsMineRetriever(); } set{} }

    /// <summary>
    /// The defaults are takeover ownership, unreliable sync on change and automatic search, with
    /// position, rotation and scale all transferred in world space.
    /// </summary>
    public OwnershipTransfer ownershipTransfer = OwnershipTransfer.Takeover;
    public Synchronization synchronization = Synchronization.UnreliableOnChange;
    public Search search = Search.AutoFindAll;
    public bool transferPosition = true;
    public bool transferRotation = true;
    public bool transferScale = true;
    public bool useLocalPosition = false;

   

}
