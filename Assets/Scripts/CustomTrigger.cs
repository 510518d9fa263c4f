using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Runs UnityEvents on enter, exit, click and highlight. triggerType gates only the enter and exit
/// events.
/// </summary>
public class CustomTrigger : MonoBehaviour, InteractiveObjectInterface
{
    public enum TriggerType { localPlayerCollide, avatarCollide, raycastClick}
    public TriggerType triggerType;
    private Collider myCollider;
    public UnityEvent onTriggerEnterActions; //action to perform on collision
    public UnityEvent onTriggerExitActions; //action to perform on collision
    public UnityEvent onClickActions; //only for click activated triggers
    public UnityEvent onHighlightActions; //object is being looked at
    public UnityEvent onUnHighlightActions; //object is no longer being looked at
    

    void Start()
    {
        myCollider = GetComponent<Collider>();
        // OnTriggerEnter and OnTriggerExit fire only for trigger colliders, so this collider needs
        // isTrigger set.
        if(myCollider == null){
            Debug.LogError("No collider set for trigger object! Make sure CustomTrigger script is attached to a gamObject with a collider");
        }
    }

    public void OnTriggerEnter(Collider col)    //if the trigger type is collision
    {
        // raycastClick ignores collisions. Tags are compared exactly: "player" for the local
        // player and "avatar" for other avatars.
        if (triggerType == TriggerType.localPlayerCollide)
        {
            if (col.CompareTag("player"))
            {
                TriggerEnterActions();
            }
        }else if (triggerType == TriggerType.avatarCollide)
        {
             if (col.CompareTag("avatar"))
            {
                TriggerEnterActions();
            }
        }
    }

    public void OnTriggerExit(Collider col) //if the trigger type is collision
    {
        if (triggerType == TriggerType.localPlayerCollide)
        {
            if (col.CompareTag("player"))
            {
                TriggerExitActions();
            }
        }else if (triggerType == TriggerType.avatarCollide)
        {
             if (col.CompareTag("avatar"))
            {
                TriggerExitActions();
            }
        }
    }

    
    void TriggerEnterActions(){
        onTriggerEnterActions.Invoke();
    }

    void TriggerExitActions(){
        onTriggerExitActions.Invoke();
    }

    // Interface members -- DONT REMOVE THE METHODS BELOW
    public bool ShowInfoCardOnHighlight { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Click actions fire whatever triggerType is set.
    /// </summary>
    public void ActivateInPlayMode()    // This function will be called when the player clicks/triggers the object in play mode
    {
        onClickActions.Invoke();
    }

    public void Highlight()             // This function will be called when the object is highlighted
    {
        onHighlightActions.Invoke();
    }

    public void UnHighlight()           // This function will be called when the object is unhighlighted
    {
        onUnHighlightActions.Invoke();
    }


}
