/*
 * Plays the like sound effect through AudioManager on request.
 */
using UnityEngine;

public class LonelyLikeAnimation : MonoBehaviour {
    public AudioClip LikeAudioClip;

    public void PlayLikeAudio() {
        AudioManager.Instance.PlaySoundEffect(LikeAudioClip);
    }
}
