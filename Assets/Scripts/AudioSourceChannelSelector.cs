/*
 * Routes the sibling AudioSource to the music, sound effect or voice chat mixer group held by
 * SDKObjectsManager.instance, chosen by the inspector enum.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceChannelSelector : MonoBehaviour
{
    [Tooltip("Assign to a GameObject with AudioSource to allow user to adjust volume levels with FenlaRio main menu. Music defaults to a high of -36, Sound Effect to 0, Voice Chat to 20.")]
    public SelectedChannel selectedChannel;

    public enum SelectedChannel { Music, SoundEffect, VoiceChat };

    void Start()
    {
        // Runs once in Start, so SDKObjectsManager.instance must already exist by then; changing
        // selectedChannel afterwards has no effect.
        switch (selectedChannel)
        {
            case SelectedChannel.Music:
                this.GetComponent<AudioSource>().outputAudioMixerGroup = SDKObjectsManager.instance.musicMixer;
                break;
            case SelectedChannel.SoundEffect:
                this.GetComponent<AudioSource>().outputAudioMixerGroup = SDKObjectsManager.instance.soundEffectMixer;
                break;
            case SelectedChannel.VoiceChat:
                this.GetComponent<AudioSource>().outputAudioMixerGroup = SDKObjectsManager.instance.voiceChatMixer;
                break;
        }
    }
}
