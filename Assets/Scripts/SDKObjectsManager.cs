/*
 * Holds scene references for SDK code (managers, avatar, camera and audio mixer groups), reachable
 * through a static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SDKObjectsManager : MonoBehaviour
{
    public static SDKObjectsManager instance;
    public GameObject avatar;
	public MonoBehaviour menuManagerDesktop;
    public MonoBehaviour videoStreamingManager;
    public MonoBehaviour swarmManager;
	public MonoBehaviour avatarSpawner;
    public MonoBehaviour boothsystem;
    public MonoBehaviour networkManager;
    public Camera sceneCamera;

    public MonoBehaviour RoomInfoInterface;

    public AudioMixerGroup musicMixer;
    public AudioMixerGroup soundEffectMixer;
    public AudioMixerGroup voiceChatMixer;

    void Awake()
    {
        // If several of these exist, the last one to run Awake wins.
        instance = this;
    }
}
