using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource SoundEffectAudioSource;

    public AudioSource HairPullingAudioSource;

    public AudioClip GenericPullingAudioClip;

    public AudioClip GenericBreakRootAudioClip;

    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            // Found lazily and cached, like GameplayManager.Instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// One-shots overlap each other; a null clip plays nothing.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1f)
    {
        if (clip != null)
        {
            SoundEffectAudioSource.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Replaces the current dialogue; a null clip leaves it playing.
    /// </summary>
    public void PlayDialogue(AudioClip clip)
    {
        GameplayManager.Instance.PlayDialoguAudio(clip);
    }

    /// <summary>
    /// The clip of this key for the chosen voice-over, or null when there is none.
    /// </summary>
    public AudioClip GetLocalizedAudioClip(string key)
    {
        return Resources.Load<AudioClip>("VoiceOver/" + GameplayManager.Instance.VoiceOver + "/" + key);
    }
}
