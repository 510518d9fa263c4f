using UnityEngine;

/// <summary>
/// Moves the player rig to teleportLocation, either on click through ActivateInPlayMode or on
/// collision with an object tagged "player".
/// </summary>
public class TeleporterSDK : InteractiveInfoAdvance
{
    public enum TeleporterType{ //Describes the type of teleportation
        click, // Teleporter activates when the player clicks on the object
        collide // Teleporter activates when the player collides with the object
    }
    public TeleporterType teleportType = TeleporterType.click; //defaults to teleport on click
    public GameObject teleportLocation; // the location that the player gets teleported to. You just need an empty gameObject showing where the player's feet are.
    [SerializeField] private GameObject teleportArt;
    private Collider teleportArtCollider;
    
    // variables related to checking
    private bool isActive = true;


    public override void Start()
    {
        base.Start();

        teleportArtCollider = teleportArt.GetComponent<Collider>();
    }

    public override void ActivateInPlayMode()
    {
        if (teleportType == TeleporterType.click) //teleports the player if the object has the click-type teleporter component
        {
            TeleportPlayer();
        }
    }

    private void TeleportPlayer()
    {
        if (isActive)
        {
            if(teleportType == TeleporterType.collide){
                // For collide teleporters the destination must carry a TeleporterSDK. It is
                // disarmed so the player's arrival collision there does not teleport again.
                teleportLocation.GetComponent<TeleporterSDK>().DisableTeleporterAfterTeleporting();
            }
        IAvatarSpawner avatarSpawner = SDKObjectsManager.instance.avatarSpawner as IAvatarSpawner;
        avatarSpawner.GetPlayerRig().transform.position = teleportLocation.transform.position;
        // The position is set first; rotation goes through the SpawnPositionManager found at call
        // time.
        FindObjectOfType<SpawnPositionManager>().SetRotationOfPlayer(teleportLocation.transform.rotation);
        }
    }

    public override string Title { //title of teleporter InfoCard
        get
        {
            return "Teleport: "+titleText;
        }
        set
        {
            titleText = value;
        }
    }

    
    void OnCollisionEnter(Collision col)
    {
        if (teleportType == TeleporterType.collide) //teleports the player the object has the collision-type teleporter component
        {
            if (col.gameObject.CompareTag("player")) 
            {
                TeleportPlayer();
                // This runs after TeleportPlayer, so a teleporter disarmed by an arrival skips
                // exactly one collision and is armed again for the next.
                if(!isActive){isActive = true;}
            }
        }
    }

    private void OnCollisionExit(Collision col)
    {
        if (teleportType == TeleporterType.collide) //reactivates the teleporter when the player leaves a collision-type teleporter
        {
            if (col.gameObject.CompareTag("player"))
            {
                isActive = true;
            }
        }
    }

    // helper functions for a teleporter oriented puzzle

    public void DisableTeleporterAfterTeleporting(){
        isActive = false;
    }

    private void ReactivateTeleporter(){
        isActive = true;
    }
}
