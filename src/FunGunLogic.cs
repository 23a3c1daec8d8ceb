/*
 * Gun that plays a sound and spawns a moving bullet each time ShootBullet is called.
 */
using UnityEngine;

public class FunGunLogic : MonoBehaviour
{
    public Transform BulletSpawnPosition;
    public Rigidbody2D FunBulletPrefab;
    public AudioClip ShootAudioClip;

    public void ShootBullet() {
        AudioManager.Instance.PlaySoundEffect(ShootAudioClip);
        
        Rigidbody2D bullet = Instantiate(FunBulletPrefab, BulletSpawnPosition.position, Quaternion.identity);
        bullet.transform.parent = transform;
        bullet.transform.up = transform.up;
        // The bullet's up matches the gun's, but it flies along -up at speed 50.
        bullet.velocity = -transform.up * 50;
    }

}
