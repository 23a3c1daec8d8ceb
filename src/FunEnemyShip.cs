/*
 * Enemy ship in the fun level: SetTarget randomizes its size and launches it, and a hit from a
 * bullet or fur destroys it. Each hit tells HappyLogic, removes the ship from
 * HappyLogic.EnemyShips, vibrates, plays a sound and spawns an explosion.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FunEnemyShip : MonoBehaviour
{

    public Rigidbody2D Rigidbody2D;

    public HappyLogic HappyLogic;

    public AudioClip ShipExplodeAudioClip;

    public Transform ShipExplodeEffect;
    
    public void SetTarget(Transform target) {

        // Scale is multiplied by 0.8 to 1.3, so repeated calls compound the size.
        transform.localScale = transform.localScale * Random.Range(0.8f, 1.3f);
        // Speed 10 along the ship's own up direction.
        Rigidbody2D.velocity = transform.up * 10;
    }

    /// <summary>
    /// Bullets hit through a trigger and are destroyed along with the ship.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Bullet") {

            HappyLogic.ShipGetDestroyed();
            HappyLogic.EnemyShips.Remove(this);
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
            AudioManager.Instance.PlaySoundEffect(ShipExplodeAudioClip);
            Instantiate(ShipExplodeEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
            Destroy(col.gameObject);
        }
    }

    /// <summary>
    /// Fur hits through a physics collision, and only the ship is destroyed.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "Fur") {

            HappyLogic.ShipGetDestroyed();
            HappyLogic.EnemyShips.Remove(this);
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
            AudioManager.Instance.PlaySoundEffect(ShipExplodeAudioClip);
            Instantiate(ShipExplodeEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

}
