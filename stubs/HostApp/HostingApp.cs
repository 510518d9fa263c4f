// Stand-in for the hosting app that loads the project's world components: its managers (menu,
// video streaming, in-world browser, avatar spawner, booth rooms), its networked sandbox component
// and its MasterMixer. Not the app: each does its part plainly and records what it was asked.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MenuManagerDesktop : MonoBehaviour, IMenuManagerDesktop
{
    public List<bool> ignoreFirstRotationRequests = new List<bool>();
    public void MenuWasJustToggledOffIgnoreFirstRotationBecauseMacBug(bool ignoreFirstRotation) => ignoreFirstRotationRequests.Add(ignoreFirstRotation);
}

public class VideoStreamingManager : MonoBehaviour, IVideoStreamingManager
{
    public string playingUrl;
    public Transform screen;
    public bool loop;
    public void PlayVideo(string url, Transform screen, bool loop)
    {
        playingUrl = url;
        this.screen = screen;
        this.loop = loop;
    }
}

public class SwarmManager : MonoBehaviour, ISwarmManager
{
    public List<string> loadedUrls = new List<string>();
    public void LoadURL(string url) => loadedUrls.Add(url);
}

public class BoothSystem : MonoBehaviour, IBoothSystem
{
    public List<string> joinRequests = new List<string>();
    public void AskToJoinBoothRoom(string boothCode) => joinRequests.Add(boothCode);
}

/// <summary>Spawns the local player's rig: tagged "player", with a collider and a rigidbody.</summary>
public class AvatarSpawner : MonoBehaviour, IAvatarSpawner
{
    public GameObject playerRig;
    void Awake()
    {
        playerRig = new GameObject("PlayerRig") { tag = "player" };
        playerRig.AddComponent<BoxCollider>();
        playerRig.AddComponent<Rigidbody>();
    }
    public GameObject GetPlayerRig() => playerRig;
}

/// <summary>The app's networked sandbox item: holds the synced values and syncs the transform.</summary>
public class SandboxBase : MonoBehaviour, ISandboxBase
{
    public string prefabName, pluginKey, instanceName, colorCode;
    public Vector3 position, rotation, scale;
    public int syncCount;

    public string PrefabName => prefabName;
    public string PluginKey => pluginKey;
    public string InstanceName { get => instanceName; set => instanceName = value; }
    public Vector3 TransformPosition { get => position; set => position = value; }
    public Vector3 TransformRotation { get => rotation; set => rotation = value; }
    public Vector3 TransformScale { get => scale; set => scale = value; }
    public string ColorCode { get => colorCode; set => colorCode = value; }

    public void SyncTransformValuesInClass()
    {
        position = transform.position;
        rotation = transform.eulerAngles;
        scale = transform.localScale;
        syncCount++;
    }
}

public static class HostingApp
{
    /// <summary>
    /// Makes the SDKObjectsManager with the app's managers, and the MasterMixer (groups Music,
    /// SoundEffects, VoiceChat) registered for Resources.Load and handed to it.
    /// </summary>
    public static SDKObjectsManager CreateSDKObjectsManager()
    {
        var go = new GameObject("SDKObjectsManager");
        SDKObjectsManager manager = go.AddComponent<SDKObjectsManager>();
        manager.menuManagerDesktop = go.AddComponent<MenuManagerDesktop>();
        manager.videoStreamingManager = go.AddComponent<VideoStreamingManager>();
        manager.swarmManager = go.AddComponent<SwarmManager>();
        manager.boothsystem = go.AddComponent<BoothSystem>();
        var spawner = go.AddComponent<AvatarSpawner>();
        manager.avatarSpawner = spawner;
        manager.avatar = spawner.playerRig;
        manager.sceneCamera = go.AddComponent<Camera>();

        var mixer = new AudioMixer("MasterMixer", "Music", "SoundEffects", "VoiceChat");
        EngineHost.RegisterResource("MasterMixer", mixer);
        manager.musicMixer = mixer.FindMatchingGroups("Music")[0];
        manager.soundEffectMixer = mixer.FindMatchingGroups("SoundEffects")[0];
        manager.voiceChatMixer = mixer.FindMatchingGroups("VoiceChat")[0];
        return manager;
    }
}
