/// <summary>
/// Network sync settings of an object; NetworkView implements it.
/// </summary>
public interface INetworkView
{
    OwnershipTransfer Ownership { get; set; }
    Synchronization ObservableSynchronization { get; set; }
    Search ObservableSearch { get; set; }
    bool TransferPostion { get; set; }
    bool TransferRotation { get; set; }
    bool TransferScale { get; set; }
    bool UseLocalPosition { get; set; }
    bool IsMine { get; set; }
}

public enum OwnershipTransfer { Takeover }

public enum Synchronization { UnreliableOnChange }

public enum Search { AutoFindAll }
