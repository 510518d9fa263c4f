/// <summary>
/// What the hosting app calls on an object the player highlights or clicks in play mode.
/// </summary>
public interface InteractiveObjectInterface
{
    bool ShowInfoCardOnHighlight { get; set; }
    string Title { get; set; }
    string Description { get; set; }

    void ActivateInPlayMode();
    void Highlight();
    void UnHighlight();
}
