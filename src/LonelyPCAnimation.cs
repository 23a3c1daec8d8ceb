/*
 * Plays the email notification sound through AudioManager on request.
 */
using UnityEngine;

public class LonelyPCAnimation : MonoBehaviour {
    public AudioClip NotificationAudioClip;

    public void PlayEmailAudio() {
        AudioManager.Instance.PlaySoundEffect(NotificationAudioClip);
    }
}
