/*
 * Gift that ends the level when it lands: the first ground contact screenshots, vibrates, plays
 * audio and calls FinishLevel.
 */
using UnityEngine;

public class FunGift : MonoBehaviour
{
    public GameObject ClickEffect;
    public AudioClip GiftClickAudioClip; 
    
    public Collider2D GiftCollider;
    
    bool _funGiftClicked;

    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "Ground") {
            // Later bounces return early, so FinishLevel runs only once.
            if (_funGiftClicked)
                return;

            GameplayManager.Instance.CaptureSharingSreenShoot(0.3f);
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceMedium();
            AudioManager.Instance.PlaySoundEffect(GiftClickAudioClip);
            ClickEffect.SetActive(true);
            _funGiftClicked = true;
            
            GameplayManager.Instance.CurrentGameLevel.FinishLevel();
        }
    }
}
