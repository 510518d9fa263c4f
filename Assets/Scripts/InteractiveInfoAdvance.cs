/*
 * The base for interactives that show an info card. It stores serialized title, description and
 * extra text behind properties, with Title and Description virtual so subclasses can change what
 * is shown. ActivateInPlayMode, Highlight and UnHighlight are empty virtual hooks;
 * InteractiveBooth and InteractiveExhibitInfo override ActivateInPlayMode.
 */
using UnityEngine;

public class InteractiveInfoAdvance : InteractiveItem, InteractiveObjectInterface
{
    [SerializeField] private string _titleText;
    [TextArea(2, 10)][SerializeField] private string _descriptionText;
    [SerializeField] private string _flexText;

    public string titleText { get { return _titleText; } set { _titleText = value; } }
    public string descriptionText { get { return _descriptionText; } set { _descriptionText = value; } }
    public string flexText { get { return _flexText; } set { _flexText = value; } }

    /// <summary>
    /// Not serialized, so every instance starts with true.
    /// </summary>
    private bool showInfoCardOnHighlight = true; //not editable in the Unity inspector.

    public bool ShowInfoCardOnHighlight { get { return showInfoCardOnHighlight; } set { showInfoCardOnHighlight = value; } }

    public virtual string Title { get { return titleText; } set { titleText = value; } }
    public virtual string Description { get { return descriptionText; } set { descriptionText = value; } }


    public virtual void ActivateInPlayMode()
    {

    }

    public virtual void Highlight()
    {

    }
    
    public virtual void UnHighlight()
    {

    }
}
