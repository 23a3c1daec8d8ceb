/*
 * Turns a face on the fur into a free physics body when it is released, and on each touch with an
 * object tagged Ground gives it a random kick, a light vibration and a sound.
 */
using UnityEngine;

public class HappyNodeLogic : MonoBehaviour
{
    public CircleCollider2D CircleCollider2D;
    public Rigidbody2D Rigidbody2D;
    public SpriteRenderer FaceSpriteRenderer;
    public Animator Animator;
    public AudioClip BounceAudioClip;

    /// <summary>
    /// Fur Break后，Happy Node移到当前关卡下，并开启碰撞体、物理模拟、重力和动画
    /// </summary>
    public void StartHappyNode()
    {
        transform.parent = GameplayManager.Instance.CurrentGameLevel.transform;
        CircleCollider2D.enabled = true;
        Rigidbody2D.simulated = true;
        Rigidbody2D.gravityScale = 3;
        Animator.enabled = true;
    }

    /// <summary>
    /// Happy Node接触地面时随机弹起，同时震动并触发音效
    /// </summary>
    /// <param name="coll"></param>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ground")
        {
            // The kick is 400 to 599 sideways in a random direction and 5000 to 6000 upward, so
            // successive bounces differ.
            Rigidbody2D.AddForce(new Vector2(GameConstant.RandomNegativeOrPositiveOne() * Random.Range(400, 600),
                Random.Range(5000f, 6000f)));
            GameplayManager.Instance.CurrentGameLevel.VibrateDeviceLight();
            AudioManager.Instance.PlaySoundEffect(BounceAudioClip, 1f);
        }
    }
}
