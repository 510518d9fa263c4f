/*
 * A plain record of one event's settings: codes, host, world and sandbox keys, text fields, flags,
 * and lists of custom images and booths. Unity's serializer and JsonUtility skip the three
 * NonSerialized flags; shardingEnabled starts true and the sandbox strings start empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class EventData
{
	public string eventCode;
	public string host;
    public string worldKey;
	public string dateTime;
	public string eventName;
	public string description;
    public string tags;
    public int eventVersion;
    public bool shardingEnabled = true;
    public bool hasCustomImages;
    public string featureImage;
	public bool isPublic = false;
    [NonSerialized]
    public bool notUpdated;
    [NonSerialized]
    public bool isPublished;
    [NonSerialized]
    public bool notUploaded;
    public string sandboxKey = "";
    public string sandboxName = "";

    public List<CustomImageObject> customImageObjects;

    public List<BoothData> customBooths;
    
}
