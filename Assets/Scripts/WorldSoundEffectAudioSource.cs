/*
 * Start routes this object's AudioSource to the first mixer group matching SoundEffects in the
 * MasterMixer asset from Resources.
 */
using UnityEngine;
using UnityEngine.Audio;

public class WorldSoundEffectAudioSource : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        HookUpAudioSourceToAgoraSoundEffectMixer();
    }

    void HookUpAudioSourceToAgoraSoundEffectMixer()
    {
        string MasterMixerName = "MasterMixer";
        string SoundEffectsName = "SoundEffects";
        AudioMixer AgorMasterMixer = Resources.Load<AudioMixer>(MasterMixerName);
        // Requires an AudioSource here and at least one matching group.
        GetComponent<AudioSource>().outputAudioMixerGroup = AgorMasterMixer.FindMatchingGroups(SoundEffectsName)[0];
    }


}
