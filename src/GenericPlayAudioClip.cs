using UnityEngine;

public class GenericPlayAudioClip : MonoBehaviour
    {
        public AudioClip AudioClip;

        public void PlayAudioClip()
        {
            // Forwards the Inspector-assigned clip and the value 1f to AudioManager.Instance.
            AudioManager.Instance.PlaySoundEffect(AudioClip, 1f);
        }
    }
