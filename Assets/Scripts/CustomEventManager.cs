using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Survives scene loads through DontDestroyOnLoad; any later duplicate destroys itself.
/// </summary>
public class CustomEventManager : MonoBehaviour
{

    public EventData eventData;    // This field will be set by the lobby loader after being spawned in-game.
    public List<CustomImageObject> cachedCustomImageObjects = new List<CustomImageObject>();
    public List<BoothData> cachedBoothDataObjects = new List<BoothData>();
    [HideInInspector] public bool isInitializing = false;

    public Dictionary<string, BoothData> booths = new Dictionary<string, BoothData>();
    public Dictionary<BoothData, string> boothCodes;
    public string currentBoothCode = null;
    public static CustomEventManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

    }

    
    //This function will be responsible for preparing the data from eventdata to use in the lobby - PLEASE CALL THIS FUNCTION AFTER CustomEventManager.instance != null.
    //CustomArtSetter and CustomBoothSetter have been structured to wait for CustomEventManager to be instanced and wait for it to finish its task before starting.
    public void Initialize(EventData thisEventData){
        // Initialize runs synchronously, so isInitializing is true only during this call. The
        // setters' wait loops poll it.
        isInitializing = true;
        if (thisEventData != null)
        {
            eventData = thisEventData;
            // Caches are appended to, not replaced. ClearCaches empties them.
            CacheCustomImageObjects();
            CacheBoothDataObjects();
        }
        else
        {
            Debug.LogError("No event data detected when initializing CustomEventManager");
        }
        isInitializing = false;
    }

    void CacheCustomImageObjects(){
        foreach (var image in eventData.customImageObjects)
        {
            cachedCustomImageObjects.Add(image);
        }
    }

    void CacheBoothDataObjects(){
        foreach (var booth in eventData.customBooths)
        {
            cachedBoothDataObjects.Add(booth);
            RegisterBoothData(booth.title, booth);
        }
        // The reverse map is built from booths, so a booth whose title was rejected as a duplicate
        // is in neither dictionary.
        boothCodes = booths.ToDictionary(x => x.Value, x => x.Key);
    }

    //This function registers each booth from the eventData with a unique booth name string as a key (NOT THE BOOTH SLOT INDEX).
    void RegisterBoothData(string boothCode, BoothData boothData){
        // The title is the key. A repeated title keeps the first booth and logs an error.
        if(!booths.ContainsKey(boothCode)){
            booths[boothCode] = boothData;
        }else{
            Debug.LogError("Booth already exists in CustomEventManager.booths, 2 booths may have the same name: " + boothCode);
        }
    }

    //Returns the spawned booth from the cache dictionary in the CustomEventMaanger.instance
    public BoothData GetBoothData(string boothCode){
        try
        {
            BoothData booth = null;
            // A null boothCode makes TryGetValue throw. The catch logs it and the method returns
            // null.
            if(booths.TryGetValue(boothCode, out booth)){
                return booth;
            }else{
                return null;
            }
            
        }
        catch{
            Debug.Log(name + ": boothcode may not be a valid key.");
        }
        return null;
    }

    public string GetBoothCode(BoothData boothData){
        string boothCode = null;
        // boothCodes stays null until Initialize runs with data, and then no code is found.
        // ClearCaches empties it but does not null it.
        if(boothCodes != null && boothCodes.TryGetValue(boothData, out boothCode)){
            return boothCode;
        }else{
            return null;
        }
    }

    public void ClearCaches(){
        if(cachedBoothDataObjects != null)
            cachedBoothDataObjects.Clear();
        if(cachedCustomImageObjects != null)
            cachedCustomImageObjects.Clear();
        if(booths != null)
            booths.Clear();
        if(boothCodes != null)
            boothCodes.Clear();
        currentBoothCode = null;
    }
}
