/*
 * Passes this object's 2D collisions to LonelyWinPowerButton and, when asked, plays the press
 * sound. It also starts the button's Loading sequence as a coroutine owned by this component, so
 * the coroutine stops if this object is disabled.
 */
using UnityEngine;

public class LonelyWinPowerAudio : MonoBehaviour {
    public AudioClip ButtonPressedAudioClip;

    public LonelyWinPowerButton LonelyWinPowerButton;

    public void PlayButtonPressedAudioClip() {
        AudioManager.Instance.PlaySoundEffect(ButtonPressedAudioClip);
        StartCoroutine(LonelyWinPowerButton.Loading());
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        LonelyWinPowerButton.OnClipEnter(coll);
    }

    private void OnCollisionExit2D(Collision2D coll) {
        LonelyWinPowerButton.OnClipExit(coll);
    }
}
