/*
 * Plays a spoken cue through one shared AudioSource telling the subject to open or close their
 * eyes. It picks the French clip when the localization language is exactly "French" and the
 * English clip for any other language; SequenceManager reaches it through the static instance.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource VoiceAudioSource = null; 
    public AudioClip FR_EyesOpenAudioClip = null;
    public AudioClip FR_EyesCloseAudioClip = null;
    public AudioClip EN_EyesOpenAudioClip = null;
    public AudioClip EN_EyesCloseAudioClip = null;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            // Keeps the first instance; a later one removes only this component, and its
            // GameObject stays alive.
            Destroy(this);
        }
    }

    public void PlayOpenEyes()
    {
        if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
        {
            VoiceAudioSource.PlayOneShot(FR_EyesOpenAudioClip);

        }
        else
        {
            VoiceAudioSource.PlayOneShot(EN_EyesOpenAudioClip);

        }
    }
    public void PlayCloseEyes()
    {
        if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
        {
            VoiceAudioSource.PlayOneShot(FR_EyesCloseAudioClip);

        }
        else
        {
            VoiceAudioSource.PlayOneShot(EN_EyesCloseAudioClip);

        }
    }
}
